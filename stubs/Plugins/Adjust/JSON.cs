// Stands in for the JSON node parser bundled with the Adjust Unity SDK (JSON.Parse -> JSONNode / JSONClass).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace com.adjust.sdk
{
	public static class JSON
	{
		// Text that is not JSON gives null.
		public static JSONNode Parse(string aJSON)
		{
			object root = MiniJSON.Json.Deserialize(aJSON);
			return root == null ? null : JSONNode.From(root);
		}
	}

	// A value of a JSON tree; a missing key reads as null and scalars keep their text in Value.
	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } }

		public virtual string Value { get; set; }

		public JSONClass AsObject { get { return this as JSONClass; } }

		internal static JSONNode From(object value)
		{
			if (value is IDictionary dic)
			{
				var node = new JSONClass();
				foreach (DictionaryEntry e in dic)
					node.Add((string)e.Key, e.Value == null ? null : From(e.Value));
				return node;
			}
			if (value is IList list)
			{
				var node = new JSONArray();
				foreach (object item in list)
					node.Add(item == null ? null : From(item));
				return node;
			}
			if (value is bool b)
				return new JSONNode { Value = b ? "true" : "false" };
			// A double is written back in round-trip form, so a number's Value may differ from its
			// JSON text, unlike the Adjust SDK's parser, which keeps each scalar's text as
			// written.
			if (value is double d)
				return new JSONNode { Value = d.ToString("R", CultureInfo.InvariantCulture) };
			return new JSONNode { Value = System.Convert.ToString(value, CultureInfo.InvariantCulture) };
		}
	}

	public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode node; return items.TryGetValue(aKey, out node) ? node : null; }
		}

		public void Add(string aKey, JSONNode aItem) { items[aKey] = aItem; }

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return items.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public void Add(JSONNode aItem) { items.Add(aItem); }

		public IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
