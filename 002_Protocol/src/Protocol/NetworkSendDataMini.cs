/*
 * Adds MiniAccessor-based helpers that put objects into dicData and read values back, plus a way
 * to save a request as JSON text and restore it. f_GetRemainedText writes dicData under
 * "SendJsonData" and the option flags under "RemainedOptions", and f_SetRemainedText reads both
 * back into the same fields.
 */
namespace Protocol
{
    // Http, Json(Mini)
    public class NetworkSendDataMini : NetworkSendDataHttp
    {
        public NetworkSendDataMini(string _api) : base(_api) { }

        public NetworkSendDataMini(string _url, string _api) : base(_url, _api) { }

        // 데이터 추가
        public void f_AddClass<T>(string _key, T _class)
        { MiniAccessor.f_SetClass<T>(dicData, _key, _class); }

        public void f_AddClassArray<T>(string _key, T[] _classes)
        { MiniAccessor.f_SetClassArray<T>(dicData, _key, _classes); }

        // 데이터 가져오기
        public virtual T f_DebugGetData<T>(string _key)
        {
            // A missing key returns default(T) without calling MiniAccessor.
            if (dicData.Contains(_key))
                return MiniAccessor.f_DataCast(dicData[_key], default(T));
            return default(T);
        }

        public virtual T[] f_DebugGetDataArray<T>(string _key)
        { return MiniAccessor.f_GetValueArray<T>(dicData, _key); }

        public virtual T[] f_DebugGetClassArray<T>(string _key) where T : class, new()
        { return MiniAccessor.f_GetClassArray<T>(dicData, _key); }

        public override string f_GetRemainedText()
        {
            System.Collections.Generic.Dictionary<string, object> _dicData = new System.Collections.Generic.Dictionary<string, object>();
            _dicData["SendJsonData"] = dicData;
            // The index order is fixed: background, session and platform as 1 or 0, then the
            // compression and protection enum values. f_SetRemainedText reads the same indices, so
            // both must change together.
            _dicData["RemainedOptions"] = new int[] { ((backGround) ? 1 : 0),
                                                      ((addSession) ? 1 : 0),
                                                      ((addPlatform) ? 1 : 0),
                                                      (int)dataCompress, (int)dataProtection };

            return MiniJSON.Json.Serialize(_dicData);
        }

        public override void f_SetRemainedText(string _remainedText)
        {
            System.Collections.Generic.Dictionary<string, object> _dicData = MiniJSON.Json.Deserialize(_remainedText) as System.Collections.Generic.Dictionary<string, object>;
            // Replaces dicData with the stored dictionary. Example: options [1, 0, 1, c, p]
            // restore backGround true, addSession false, addPlatform true, and compression c and
            // protection p.
            dicData = _dicData["SendJsonData"] as System.Collections.Generic.Dictionary<string, object>;

            int[] _intBools = MiniAccessor.f_GetValueArray<int>(_dicData, "RemainedOptions");

            backGround = (_intBools[0] == 1);
            addSession = (_intBools[1] == 1);
            addPlatform = (_intBools[2] == 1);
            dataCompress = (NetworkManager.CompressType)_intBools[3];
            dataProtection = (NetworkManager.ProtectionType)_intBools[4];
        }
    }
}
