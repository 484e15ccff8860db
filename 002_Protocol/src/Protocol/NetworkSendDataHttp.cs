namespace Protocol
{
    // Http 설정
    public class NetworkSendDataHttp : NetworkSendData
    {
        // 메소드
        public enum MethodType
        {
            /// <summary>
            /// Any method other than Get takes the POST branch in f_Connect and f_DebugConnect.
            /// </summary>
            Post, // post 혹은 filesave으로 보냄
            Get,
        }

        // 기본 time out 시간
        const float LimitTimeOut = 10.0f;

        // Save request and retry
        protected bool saveRequest;

        // Protection 종류
        protected NetworkManager.ProtectionType dataProtection;

        // Compress 종류
        protected NetworkManager.CompressType dataCompress = NetworkManager.CompressType.LZ4;

        /// <summary>
        /// Not read by this class; the Mini subclass writes these flags into its remained text and
        /// reads them back from it.
        /// </summary>
        protected bool addSession = true;
        protected bool addPlatform = true;

        /// <summary>
        /// An empty url makes useBaseUrl true, so accessUrl starts with
        /// NetworkManager.apiConnectURL; the base constructor has already called f_InitProperty
        /// before these assignments run.
        /// </summary>
        public NetworkSendDataHttp(string _api)
            : base(_api)
        {
            url = string.Empty;
            api = _api;
        }

        public NetworkSendDataHttp(string _url, string _api)
            : base(_api)
        {
            url = _url;
            api = _api;
        }

        // Method( get, post )
        public MethodType method
        { get; protected set; }

        // URI
        public string url
        { get; protected set; }

        // API
        public string api
        { get; protected set; }
        
        // 인증키
        public string key
        { get; protected set; }
        
        // 기본 url 사용 
        public bool useBaseUrl
        { get { return string.IsNullOrEmpty(url); } }

        // 보낼 데이터
        public System.Collections.IDictionary dicData
        { get; set; }

        // Header 옵션들
        public System.Collections.Hashtable hashHeader
        { get; set; } // Json(MiniDictionary) 데이터로 가공(key:value, key:value ...)
        public bool customHeader
        { get { return (hashHeader != null); } }

        public bool saveRemained
        { get { return saveRequest; } }

        #region Recv 정보
        // 결과 데이터
        UnityEngine.WWW wwwConnect = null;
        public UnityEngine.WWW www
        { get { return wwwConnect; } }

        // 응답 코드
        public int httpStatusCode
        { get; protected set; }
        #endregion

        // send url
        public string accessUrl
        { get { return System.Uri.EscapeUriString(string.Format("{0}{1}", (useBaseUrl) ? NetworkManager.apiConnectURL : url, api)); } }

        #region 추가 및 형변환 함수

        // Header 에 데이터 추가(개발자만 추가 가능)
        public virtual void f_AddHeader(string _key, string _val)
        {
            // The table is created on first use, so customHeader stays false until a header is
            // added; a repeated key overwrites its earlier value.
            if (hashHeader == null)
                hashHeader = new System.Collections.Hashtable();
            hashHeader[_key] = _val;
        }

        // Data 추가
        public virtual void f_AddData<T>(string _key, T _val) { dicData[_key] = _val; }

        #endregion

        #region 데이터 반환

        // 송수신 헤더
        public virtual void f_GetHeader(out System.Collections.Generic.Dictionary<string, string> _dicHeader) { _dicHeader = null; }

        // 송수신 바이너리 형태 정리
        public virtual string f_GetUrlGetText()
        {
            // Null or empty data gives an empty string, so the URL is sent without a '?'. Example:
            // {id: 7, q: "a b"} gives "?id=7&q=a%20b", in the dictionary's key order.
            if (dicData == null || dicData.Count == 0)
                return string.Empty;

            System.Collections.Generic.List<string> listData = new System.Collections.Generic.List<string>();

            // Each key and value is escaped on its own, so '&' and '=' inside a value stay in it.
            foreach (string key in dicData.Keys)
                listData.Add(string.Format("{0}={1}", System.Uri.EscapeDataString(key), System.Uri.EscapeDataString(string.Format("{0}", dicData[key]))));

            return "?" + string.Join("&", listData.ToArray());
        }

        public virtual void f_GetDataPostBinary(out byte[] _postData, out System.Collections.Generic.Dictionary<string, string> _dicHeader)
        {
            _postData = null;
            _dicHeader = null;

            UnityEngine.WWWForm form = new UnityEngine.WWWForm();

            // Byte arrays go in as binary parts and every other value as its ToString text.
            if (dicData.Count != 0)
            {
                foreach (string key in dicData.Keys)
                {
                    if (dicData[key] is System.Byte[])
                        form.AddBinaryData(key, dicData[key] as byte[]);
                    else
                        form.AddField(key, dicData[key].ToString());
                }
            }
            else
            {
                // With no data, a single "empty" field holding the current Time.time is sent, so
                // the form body is never empty.
                form.AddField("empty", UnityEngine.Time.time.ToString());
            }

            // form.headers carries the content type that matches the form data.
            _postData = f_EncodeData(form.data);
            _dicHeader = form.headers;
        }

        public virtual string f_GetRemainedText() { return string.Empty; }

        public virtual void f_SetRemainedText(string _remainedText) { }

        public virtual bool f_CheckRetryStatus(int _status) { return false; }

        #endregion

        #region 네트워크 처리

        // 접속 요청
        public override System.Collections.IEnumerator f_Connect()
        {
            if (method == MethodType.Get)
            {
                System.Collections.Generic.Dictionary<string, string> _dicHeaders = null;
                // The base f_GetHeader gives null, so a GET carries no extra headers unless a
                // subclass overrides it.
                f_GetHeader(out _dicHeaders);

                // accessUrl and the query text are each escaped already.
                string _sendURL = accessUrl + f_GetUrlGetText();

                if (networkLog)
                    UnityEngine.Debug.Log(_sendURL);

                // A null body makes WWW issue a GET.
                wwwConnect = new UnityEngine.WWW(_sendURL, null, _dicHeaders);
            }
            else
            {
                byte[] _bytes = null;
                System.Collections.Generic.Dictionary<string, string> _dicHeaders = null;
                f_GetDataPostBinary(out _bytes, out _dicHeaders);

                if (networkLog)
                    UnityEngine.Debug.Log(accessUrl + "\n" + DataConverter.f_ByteToHex(_bytes, true));

                // Passing a body makes WWW issue a POST.
                wwwConnect = new UnityEngine.WWW(accessUrl, _bytes, _dicHeaders);
            }

            // Polls once per frame; the coroutine's owner must keep iterating it to the end, or
            // neither httpStatusCode nor sendSuccess is updated.
            while (wwwConnect.isDone == false)
                yield return new UnityEngine.WaitForEndOfFrame();

            // Parsed before the error check, so a failed request still leaves a status for
            // f_CheckRetry; it is -1 when no status line is found.
            httpStatusCode = f_GetHeaderStatus(wwwConnect.responseHeaders);
            
            // http 연결 체크
            if (string.IsNullOrEmpty(wwwConnect.error) == false)
            {
                UnityEngine.Debug.LogWarning("f_Connect(" + accessUrl + ") Status[" + httpStatusCode + "] Error[" + wwwConnect.error + "]");

                //http 연결 에러시 retry 딜레이 필요
                yield return new UnityEngine.WaitForSeconds(1.0f);

                // sendSuccess turns false only after the one-second wait, so a caller that retries
                // at once is already spaced out between attempts.
                sendSuccess = false;
                yield break;
            }

            sendSuccess = true;
        }

        // Debug 접속 요청
        public override void f_DebugConnect()
        {
            // Logs what would be sent without making a request; for POST this still runs
            // f_GetDataPostBinary, which in subclasses may add an "empty" key to dicData.
            if (method == MethodType.Get)
            {
                UnityEngine.Debug.Log("(mock)" + accessUrl + f_GetUrlGetText());
            }
            else
            {
                byte[] _bytes = null;
                System.Collections.Generic.Dictionary<string, string> _dicHeaders = null;
                f_GetDataPostBinary(out _bytes, out _dicHeaders);

                UnityEngine.Debug.Log("(mock)" + accessUrl + "\n" + DataConverter.f_ByteToHex(_bytes, true));
            }
        }

        // 접속 종료
        public override void f_Terminate()
        {
            // Disposes and clears the WWW, so a second call does nothing more.
            if (wwwConnect != null)
                wwwConnect.Dispose();
            wwwConnect = null;
        }

        public override bool f_CheckRetry()
        {
            // Example: a connection error with no parsable status leaves -1, which falls through
            // to return true, while 404 returns false.
            switch ((int)httpStatusCode)
            {
                case 200: // OK
                    return false;

                case 400: // Bad Request
                case 403: // Forbidden
                case 404: // Not Found
                case 500: // Internal Server Error
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Runs inside the base constructor, before this class's constructor bodies assign url and
        /// api; field initializers such as dataCompress = LZ4 have already run by then. dicData is
        /// created here so f_AddData works right after construction.
        /// </summary>
        protected override void f_InitProperty() // 초기화가 필요한 데이터 process( virtual 함수는 파생 클래스에서 base 생성 후 호출 )
        {
            base.f_InitProperty();

            method = MethodType.Post;
            dicData = new System.Collections.Generic.Dictionary<string, object>();
            hashHeader = null;
        }
        #endregion

        // Http Status
        protected int f_GetHeaderStatus(System.Collections.Generic.Dictionary<string, string> _dicHeaders)
        {
            string _header = string.Empty;
            // First an exact key lookup, then a scan comparing each upper-cased key with
            // HeaderStatus, then a scan for a value containing "HTTP/" stored under a key named
            // null or "NULL".
            if (_dicHeaders.TryGetValue(NetworkManager.HeaderStatus, out _header) == false)
            {
                //전부다 대문자로 변환하여 HTTP status를 비교함.
                //http/1.1 404 Not Found 의 경우 header[STATUS] 값을 못가져옴.
                foreach (string _key in _dicHeaders.Keys)
                {
                    if (_key.ToUpper().Equals(NetworkManager.HeaderStatus))
                    {
                        _header = _dicHeaders[_key];
                        break;
                    }
                }

                //header[STATUS] 값을 못가져온 경우
                //echttp/1.1 404 Not Found로 찍혀서 Headers에 들어옴.
                if (string.IsNullOrEmpty(_header))
                {
                    foreach (string _key in _dicHeaders.Keys)
                    {
                        //키 또는 값에 “http”를 포함한 경우를 체크.
                        if (_key == null || _key.ToUpper().Equals("NULL"))
                        {
                            string _val = _dicHeaders[_key];
                            if (_val.ToUpper().Contains("HTTP/"))
                            {
                                _header = _val;
                                break;
                            }
                        }
                    }
                }
            }

            //SendRequest()에서 호출하면서 failStop 처리하지만
            //Unity에서는 failstop 전에 컨넥션 에러가 발생함.
            //실제 수신사이즈는 0으로 Empty Body가 넘어옴.
            //"HTTP/1.1 404 Not Found" 포멧으로 따로 들어오기때문에 아래처럼 가공해서 사용함.
            if (string.IsNullOrEmpty(_header) == false)
            {
                // Example: "HTTP/1.1 404 Not Found" splits on spaces into four parts, and the
                // second, "404", parses to 404; a value with no numeric second part gives -1.
                string[] _arrHeader = _header.Split(' ');
                int _iStatus = -1;

                if (_arrHeader.Length > 1 && int.TryParse(_arrHeader[1], out _iStatus))
                    return _iStatus;
            }

            return -1;
        }

        // 압축과 보호를 수행함
        protected byte[] f_EncodeData(byte[] _bytes)
        {
            // Bytes pass through unchanged when both types are None; otherwise LZF or LZ4 picks
            // the compressor, and any other compression type returns the input bytes.
            if (dataCompress == NetworkManager.CompressType.None && dataProtection == NetworkManager.ProtectionType.None)
                return _bytes;
            else if (dataCompress == NetworkManager.CompressType.LZF)
                return DataConverter.f_CompressLzfFromMemory(_bytes);
            else if (dataCompress == NetworkManager.CompressType.LZ4)
                return DataConverter.f_CompressLz4FromMemory_ForBradelinServer(_bytes);

            return _bytes;
        }
    }
}
