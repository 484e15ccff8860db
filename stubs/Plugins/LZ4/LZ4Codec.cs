// Stands in for lz4net's LZ4.LZ4Codec (raw blocks and the wrapped form), over the K4os.Compression.LZ4 package.
using System;
using System.Buffers.Binary;

namespace LZ4
{
	public static class LZ4Codec
	{
		// Wrapped form: original length (int32 LE), stored length (int32 LE), then the LZ4 block,
		// or the original bytes as they are when compressing does not make them smaller.
		const int WrapHeaderLength = 8;

		public static byte[] Encode(byte[] input, int inputOffset, int inputLength)
		{
			var buffer = new byte[K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(inputLength)];
			int length = K4os.Compression.LZ4.LZ4Codec.Encode(input, inputOffset, inputLength, buffer, 0, buffer.Length);
			if (length < 0)
				throw new InvalidOperationException("LZ4 encoding failed");
			Array.Resize(ref buffer, length);
			return buffer;
		}

		// Returns the decoded length. With knownOutputLength the block must fill outputLength exactly.
		// A corrupt block, or one that does not fit in outputLength, throws.
		public static int Decode(byte[] input, int inputOffset, int inputLength, byte[] output, int outputOffset, int outputLength, bool knownOutputLength)
		{
			int length = K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, outputOffset, outputLength);
			if (length < 0 || (knownOutputLength && length != outputLength))
				throw new ArgumentException("LZ4 block is corrupted, or invalid length has been given.");
			return length;
		}

		public static byte[] Decode(byte[] input, int inputOffset, int inputLength, int outputLength)
		{
			var output = new byte[outputLength];
			Decode(input, inputOffset, inputLength, output, 0, outputLength, true);
			return output;
		}

		// inputLength is clamped to what the array holds past inputOffset.
		public static byte[] Wrap(byte[] input, int inputOffset, int inputLength)
		{
			inputLength = Math.Min(inputLength, input.Length - inputOffset);
			byte[] block = Encode(input, inputOffset, inputLength);
			bool stored = block.Length >= inputLength;
			int storedLength = stored ? inputLength : block.Length;

			var result = new byte[WrapHeaderLength + storedLength];
			BinaryPrimitives.WriteInt32LittleEndian(result.AsSpan(0), inputLength);
			BinaryPrimitives.WriteInt32LittleEndian(result.AsSpan(4), storedLength);
			if (stored)
				Buffer.BlockCopy(input, inputOffset, result, WrapHeaderLength, inputLength);
			else
				Buffer.BlockCopy(block, 0, result, WrapHeaderLength, storedLength);
			return result;
		}

		public static byte[] Unwrap(byte[] input, int inputOffset)
		{
			int available = input.Length - inputOffset - WrapHeaderLength;
			if (available < 0)
				throw new ArgumentException("LZ4 wrapped data is too short.");
			int originalLength = BinaryPrimitives.ReadInt32LittleEndian(input.AsSpan(inputOffset));
			int storedLength = BinaryPrimitives.ReadInt32LittleEndian(input.AsSpan(inputOffset + 4));
			if (originalLength < 0 || storedLength < 0 || storedLength > available || storedLength > originalLength)
				throw new ArgumentException("LZ4 wrapped data is corrupted.");

			int start = inputOffset + WrapHeaderLength;
			if (storedLength == originalLength)
			{
				var raw = new byte[originalLength];
				Buffer.BlockCopy(input, start, raw, 0, originalLength);
				return raw;
			}
			return Decode(input, start, storedLength, originalLength);
		}
	}
}
