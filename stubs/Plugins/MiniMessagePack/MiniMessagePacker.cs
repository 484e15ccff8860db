// Stands in for MiniMessagePack (MiniMessagePacker.Pack / Unpack of plain object trees), over the MessagePack package's reader and writer.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MessagePack;

namespace MiniMessagePack
{
	public class MiniMessagePacker
	{
		// IDictionary -> map, IList -> array, string -> str, byte[] -> bin, bool, integers, enums (as numbers),
		// float/double, char (as a one-letter string), null -> nil.
		public byte[] Pack(object o)
		{
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			Write(ref writer, o);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		// map -> Dictionary<string,object> (keys as text), array -> List<object>, integers -> long
		// (ulong above long's range), float/double -> double, str -> string, bin -> byte[].
		// Bytes that are not MessagePack give null.
		public object Unpack(byte[] buf)
		{
			try
			{
				var reader = new MessagePackReader(new ReadOnlyMemory<byte>(buf));
				return Read(ref reader);
			}
			catch (Exception e) when (e is MessagePackSerializationException || e is EndOfStreamException)
			{
				return null;
			}
		}

		static void Write(ref MessagePackWriter w, object o)
		{
			switch (o)
			{
				case null: w.WriteNil(); return;
				case string s: w.Write(s); return;
				case byte[] bytes: w.Write(bytes); return;
				case bool b: w.Write(b); return;
				case char c: w.Write(c.ToString()); return;
				case Enum e: w.Write(Convert.ToInt64(e)); return;
				case float f: w.Write(f); return;
				case double d: w.Write(d); return;
				case ulong ul: w.Write(ul); return;
				case sbyte or byte or short or ushort or int or uint or long: w.Write(Convert.ToInt64(o)); return;
				case IDictionary dic:
					w.WriteMapHeader(dic.Count);
					foreach (DictionaryEntry entry in dic)
					{
						Write(ref w, entry.Key);
						Write(ref w, entry.Value);
					}
					return;
				case IList list:
					w.WriteArrayHeader(list.Count);
					foreach (object item in list)
						Write(ref w, item);
					return;
			}
			throw new ArgumentException("MiniMessagePacker cannot pack " + o.GetType());
		}

		static object Read(ref MessagePackReader r)
		{
			switch (r.NextMessagePackType)
			{
				case MessagePackType.Nil: r.ReadNil(); return null;
				case MessagePackType.Boolean: return r.ReadBoolean();
				case MessagePackType.Integer:
					if (r.NextCode == MessagePackCode.UInt64)
					{
						ulong ul = r.ReadUInt64();
						return ul <= long.MaxValue ? (object)(long)ul : ul;
					}
					return r.ReadInt64();
				case MessagePackType.Float: return r.ReadDouble();
				case MessagePackType.String: return r.ReadString();
				case MessagePackType.Binary: return r.ReadBytes()?.ToArray();
				case MessagePackType.Array:
				{
					int n = r.ReadArrayHeader();
					var list = new List<object>(n);
					for (int i = 0; i < n; i++)
						list.Add(Read(ref r));
					return list;
				}
				case MessagePackType.Map:
				{
					int n = r.ReadMapHeader();
					var dic = new Dictionary<string, object>(n);
					for (int i = 0; i < n; i++)
					{
						object key = Read(ref r);
						dic[key is byte[] raw ? System.Text.Encoding.UTF8.GetString(raw) : Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture)] = Read(ref r);
					}
					return dic;
				}
			}
			throw new MessagePackSerializationException("MiniMessagePacker cannot unpack type " + r.NextMessagePackType);
		}
	}
}
