namespace Protocol
{
    public class NetworkSendDataJson : NetworkSendDataMini
    {
        public NetworkSendDataJson(string _api) : base(_api)
        { method = MethodType.Post; }

        public NetworkSendDataJson(string _url, string _api) : base(_url, _api)
        { method = MethodType.Post; }

        // dictionary => json 문자열
        public virtual string f_GetJsonText()
        {
            return MiniJSON.Json.Serialize(dicData);
        }

        // json 문자열 => byte 배열
        public virtual byte[] f_GetJsonBinary()
        {
            string _jsonData = f_GetJsonText();
            return System.Text.Encoding.UTF8.GetBytes(_jsonData);
        }

        // Json Post
        public override void f_GetDataPostBinary(out byte[] _postData, out System.Collections.Generic.Dictionary<string, string> _dicHeader)
        {
            // An empty dictionary gets an "empty" key holding Time.time; this changes dicData
            // itself, so the key stays for later sends.
            if (dicData.Count == 0)
                dicData["empty"] = UnityEngine.Time.time.ToString();

            string _sendJson = f_GetJsonText();
            if (networkLog)
                DeviceLog.f_Log("(Send)" + accessUrl + "\n" + _sendJson);

            _postData = f_EncodeData(System.Text.Encoding.UTF8.GetBytes(_sendJson));

            // Only hashHeader entries are sent, each value as its ToString text; with no custom
            // headers the dictionary is empty rather than null.
            _dicHeader = new System.Collections.Generic.Dictionary<string, string>();

            if (hashHeader != null)
                foreach (string key in hashHeader.Keys)
                {
                    _dicHeader[key] = hashHeader[key].ToString();

                    if (networkLog)
                        UnityEngine.Debug.Log("(Send)[" + key + "][" + _dicHeader[key] + "]");
                }
        }
    }
}
