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
			// The constructor calls the virtual f_InitProperty, so a subclass override runs before
			// that subclass's own field initializers and constructor body.
			f_InitProperty();
		}

		public NetworkRecvData(string _type)
		{
			recvType = _type;
			f_InitProperty();
		}

		/// <summary>
		/// Only the constructor taking a type sets this; the parameterless constructor leaves it
		/// null.
		/// </summary>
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
			// -1 means no server time is available; subclasses that read one from the reply
			// override this.
			return -1;
		}


		/// <summary>
		/// プロパティ初期化
		/// </summary>
		protected virtual void f_InitProperty()
		{
			recvResult = false;
			recvByteData = null;
			recvTextData = null;
			isDisconnect = false;
			isMaintenance = false;

			// Logging is reset to off on every construction, so callers must enable it after
			// creating the object.
			networkLog = false;
		}
	}
}
