/*
 * Holds one received network reply and turns it into a dictionary that callers query.
 * NetworkRecvData keeps the result flags and virtual hooks, NetworkRecvDataMini reads dicData
 * through MiniAccessor and gathers mock values in dicDebugData, and NetworkRecvDataMsgPack unpacks
 * MessagePack bodies. A real reply goes through the headers, then f_DecodeData, then unpacking,
 * then f_ParseContent. The debug setters pack a dictionary and enter at the unpack step.
 */
using UnityEngine;
using MiniJSON;

namespace Protocol
{
	/// <summary>
	/// 受信データ
	/// </summary>
	 public class NetworkRecvData
	{
		public NetworkRecvData()
		{
			// f_InitProperty is virtual, so the override of the runtime type runs here, before any
			// derived constructor body.
			f_InitProperty();
		}

		/// <summary>
		/// recvType is set only by this constructor; the parameterless one leaves it null.
		/// </summary>
		public NetworkRecvData(string _type)
		{
			recvType = _type;
			f_InitProperty();
		}

		public string recvType { get; private set; }
		public bool recvResult { get; protected set; }
		public byte[] recvByteData { get; protected set; }
		public string recvTextData { get; protected set; }
		public bool isDisconnect { get; protected set; }
		public bool isMaintenance { get; protected set; }
		public bool networkLog { get; set; }


		/// <summary>
		/// コンテンツパース
		/// </summary>
		public virtual void f_ParseContent()
		{
		}


		/// <summary>
		/// 受信データ格納
		/// </summary>
		/// <param name="_send"></param>
		public virtual void f_SetData(NetworkSendData _send)
		{
		}


		/// <summary>
		/// エラーデータ格納
		/// </summary>
		/// <param name="_send"></param>
		public virtual void f_SetErrorData(NetworkSendData _send)
		{
		}


		/// <summary>
		/// デバッグデータ格納
		/// </summary>
		/// <param name="_send"></param>
		public virtual void f_SetDebugData(NetworkSendData _send)
		{
			Debug.LogWarning("f_SetDebugData(RecvData)");
		}
		
		/// <summary>
		/// サーバ時間取得
		/// </summary>
		public virtual long f_GetServerTime() {
			// -1 is the value returned when no subclass override supplies a server time.
			return -1;
		}


		/// <summary>
		/// プロパティ初期化
		/// </summary>
		protected virtual void f_InitProperty()
		{
			// An override that skips this base call leaves these properties at their type
			// defaults, which are the same values.
			recvResult = false;
			recvByteData = null;
			recvTextData = null;
			isDisconnect = false;
			isMaintenance = false;

			// networkLog is cleared here too, so logging has to be switched on after construction.
			networkLog = false;
		}
	}

    // Http, Json(Mini)
    public class NetworkRecvDataMini : NetworkRecvDataHttp
    {
        public NetworkRecvDataMini(string _type) : base(_type) { }

        // debug 데이터
        public System.Collections.IDictionary dicDebugData
        { get; set; }

        // 데이터 가져오기
        public bool f_IsExist(string _key)
        { return MiniAccessor.f_IsExist(dicData, _key); }

        /// <summary>
        /// Each reader delegates to MiniAccessor against dicData, which stays null until a parse
        /// method stores a dictionary; the string[] overloads pass an array of keys instead of one.
        /// </summary>
        public bool f_IsExist(string[] _keys)
        { return MiniAccessor.f_IsExist(dicData, _keys); }

        public T f_GetValue<T>(string _key, T _default = default(T))
        { return MiniAccessor.f_GetValue(dicData, _key, _default); }

        public T f_GetValue<T>(string[] _keys, T _default = default(T))
        { return MiniAccessor.f_GetValue(dicData, _keys, _default); }

        public T[] f_GetValueArray<T>(string _key)
        { return MiniAccessor.f_GetValueArray<T>(dicData, _key); }

        public T[] f_GetValueArray<T>(string[] _keys)
        { return MiniAccessor.f_GetValueArray<T>(dicData, _keys); }

        public T f_GetClass<T>(string _key = "") where T : class, new()
        { return MiniAccessor.f_GetClass<T>(dicData, _key); }

        public T f_GetClass<T>(string[] _keys) where T : class, new()
        { return MiniAccessor.f_GetClass<T>(dicData, _keys); }

        public T[] f_GetClassArray<T>(string _key) where T : class, new()
        { return MiniAccessor.f_GetClassArray<T>(dicData, _key); }

        public T[] f_GetClassArray<T>(string[] _keys) where T : class, new()
        { return MiniAccessor.f_GetClassArray<T>(dicData, _keys); }

        // Debug Data 설정 함수
        public virtual void f_Debug_AddData<T>(string _key, T _val)
        {
            // dicDebugData is created on first use, so the f_Debug_ calls can be made in any order
            // before a debug parse.
            if (dicDebugData == null)
                dicDebugData = new System.Collections.Generic.Dictionary<string, object>();
            MiniAccessor.f_SetValue<T>(dicDebugData, _key, _val);
        }

        public virtual void f_Debug_AddData<T>(string[] _keys, T _val)
        {
            if (dicDebugData == null)
                dicDebugData = new System.Collections.Generic.Dictionary<string, object>();
            MiniAccessor.f_SetValue<T>(dicDebugData, _keys, _val);
        }

        public virtual void f_Debug_AddClass<T>(string _key, T _class)
        {
            if (dicDebugData == null)
                dicDebugData = new System.Collections.Generic.Dictionary<string, object>();

            // An empty or null key replaces dicDebugData with the class converted to a dictionary,
            // discarding values added earlier and the one just created; a non-empty key adds the
            // class under that key.
            if (!string.IsNullOrEmpty(_key))
                MiniAccessor.f_SetClass<T>(dicDebugData, _key, _class);
            else
                dicDebugData = MiniAccessor.f_ClassToDictionary(_class);
        }

        public virtual void f_Debug_AddClass<T>(string[] _keys, T _class)
        {
            if (dicDebugData == null)
                dicDebugData = new System.Collections.Generic.Dictionary<string, object>();
            MiniAccessor.f_SetClass<T>(dicDebugData, _keys, _class);
        }

        public virtual void f_Debug_AddClassArray<T>(string _key, T[] _classes)
        {
            if (dicDebugData == null)
                dicDebugData = new System.Collections.Generic.Dictionary<string, object>();
            MiniAccessor.f_SetClassArray<T>(dicDebugData, _key, _classes);
        }

        public virtual void f_Debug_AddClassArray<T>(string[] _keys, T[] _classes)
        {
            if (dicDebugData == null)
                dicDebugData = new System.Collections.Generic.Dictionary<string, object>();
            MiniAccessor.f_SetClassArray<T>(dicDebugData, _keys, _classes);
        }

    }

    // Http, MsgPack
    public class NetworkRecvDataMsgPack : NetworkRecvDataMini
    {
        /// <summary>
        /// One packer per instance both unpacks replies and packs debug dictionaries.
        /// </summary>
        MiniMessagePack.MiniMessagePacker packer = new MiniMessagePack.MiniMessagePacker();

        public NetworkRecvDataMsgPack(string _type) : base(_type) { }
        
        public override void f_ParseResult(UnityEngine.WWW _www)
        {
            // Header analysis must come first: it picks the decompression f_DecodeData applies,
            // and it reads dicHeader, which f_SetData stores before calling this.
            f_AnalisysHeader();
            // Decoding is done here because this class's f_ParseResultBinary, unlike the HTTP one,
            // does not decode, so debug binaries passed to it are taken as plain MessagePack.
            f_ParseResultBinary(f_DecodeData(_www.bytes));
        }

        public override void f_ParseResultBinary(byte[] _binary)
        {
            if (networkLog)
                UnityEngine.Debug.Log("(Recv)MessagePack[" + DataConverter.f_ByteToHex(_binary, true) + "]");
            
            // A reply whose top level is not a map leaves dicData null through the as cast.
            dicData = packer.Unpack(_binary) as System.Collections.IDictionary;
            if (dicData != null)
            {
                recvResult = true;

                if (networkLog)
                    UnityEngine.Debug.Log("(Recv)Check Json[" + MiniJSON.Json.Serialize(dicData) + "]");
            }
            else
            {
                // recvResult is not changed on this path.
                UnityEngine.Debug.LogWarning("Message Pack Unpack Error!!\n" + DataConverter.f_ByteToHex(_binary, true));
            }
        }

        public override void f_SetDebugData(NetworkSendData _send)
        {
            // Packs the mock values gathered in dicDebugData and runs them through the same unpack
            // path as a server reply, then lets subclasses read them in f_ParseContent.
            f_ParseResultBinary(packer.Pack(dicDebugData));
            f_ParseContent();
        }

        public virtual void f_SetDebugDictionary(System.Collections.IDictionary _dicData)
        {
            f_ParseResultBinary(packer.Pack(_dicData));
            f_ParseContent();
        }

        /// <summary>
        /// Takes already encoded MessagePack bytes; no decompression is applied.
        /// </summary>
        public virtual void f_SetDebugMsgPackBinary(byte[] _binary)
        {
            f_ParseResultBinary(_binary);
            f_ParseContent();
        }
    }
}
