// Stands in for the Adjust Unity SDK's AdjustUtils: the callback JSON keys and helpers the callback classes call.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public static class AdjustUtils
	{
		public const string KeyAdid = "adid";
		public const string KeyMessage = "message";
		public const string KeyTimestamp = "timestamp";
		public const string KeyEventToken = "eventToken";
		public const string KeyJsonResponse = "jsonResponse";
		public const string KeyWillRetry = "willRetry";

		// The text of node[key], or null when the key is absent or holds JSON null.
		public static string GetJsonString(JSONNode node, string key)
		{
			JSONNode value = node[key];
			return value == null ? null : value.Value;
		}

		// Copies an object's entries: objects become nested dictionaries, arrays lists, scalars their text.
		public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
		{
			foreach (KeyValuePair<string, JSONNode> pair in jsonObject)
				output[pair.Key] = ToObject(pair.Value);
		}

		// The dictionary as one line of JSON; null gives an empty string.
		public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
		{
			return dictionary == null ? "" : MiniJSON.Json.Serialize(dictionary);
		}

		static object ToObject(JSONNode node)
		{
			if (node == null)
				return null;
			if (node is JSONClass obj)
			{
				var dic = new Dictionary<string, object>();
				WriteJsonResponseDictionary(obj, dic);
				return dic;
			}
			if (node is JSONArray array)
			{
				var list = new List<object>();
				foreach (JSONNode item in array)
					list.Add(ToObject(item));
				return list;
			}
			return node.Value;
		}
	}
}
