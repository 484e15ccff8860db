/*
 * Sends dicData as a MessagePack POST body built by one packer kept per instance.
 * f_GetDataPostBinary packs dicData through f_GetMsgPackBinary, runs the result through
 * f_EncodeData and sends only the hashHeader entries as headers.
 */
namespace Protocol
{
    // Http, Message Pack
    public class NetworkSendDataMsgPack : NetworkSendDataMini
    {
        MiniMessagePack.MiniMessagePacker packer = new MiniMessagePack.MiniMessagePacker();

        public NetworkSendDataMsgPack(string _api) : base(_api)
        { method = MethodType.Post; }

        public NetworkSendDataMsgPack(string _url, string _api) : base(_url, _api)
        { method = MethodType.Post; }

        // dictionary => messagepack binary
        public virtual byte[] f_GetMsgPackBinary()
        {
            // An empty dictionary gets an "empty" key with Time.time; this changes dicData itself,
            // so the packed map is never empty.
            if (dicData.Count == 0)
                dicData["empty"] = UnityEngine.Time.time.ToString();
                
            if (networkLog)
            {
                UnityEngine.Debug.Log("(Send)Check Json[" + MiniJSON.Json.Serialize(dicData) + "]");
                // With logging on, dicData is packed a second time just for the hex dump.
                UnityEngine.Debug.Log("(Send)MessagePack[" + DataConverter.f_ByteToHex(packer.Pack(dicData), true) + "]");
            }

            return packer.Pack(dicData);
        }

        // MessagePack Post
        public override void f_GetDataPostBinary(out byte[] _postData, out System.Collections.Generic.Dictionary<string, string> _dicHeader)
        {
            _postData = f_EncodeData(f_GetMsgPackBinary());
            
            _dicHeader = new System.Collections.Generic.Dictionary<string, string>();

            if (hashHeader != null)
                foreach (string key in hashHeader.Keys)
                    _dicHeader[key] = hashHeader[key].ToString();
        }
    }
}
