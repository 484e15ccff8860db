using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Protocol;

/// <summary>
/// 通信管理: every server request goes through here, one at a time and in order. Replies are
/// parsed into the class registered for the route and handed to every listener of the route.
/// </summary>
public class NetworkManager : Singleton<NetworkManager>
{
	// 受信コールバック
	public delegate void RecvCallback(NetworkRecvData _recv);

	// 圧縮方式(saved requests keep it as int, so the values stay fixed)
	public enum CompressType
	{
		None	= 0,
		LZF		= 1,
		LZ4		= 2,
	}

	// 暗号方式
	public enum ProtectionType
	{
		None	= 0,
		CBC		= 1,
	}

	// Header names; a reply tells its compression with the same names, upper-case as the reply
	// headers are read.
	public const string HeaderSession = "SESSION-KEY";
	public const string HeaderCompressF = "COMPRESS-LZF";
	public const string HeaderCompress4 = "COMPRESS-LZ4";
	public const string HeaderMsgPack = "MSGPACK";
	public const string HeaderStatus = "STATUS";

	// 通信シーケンス番号のキー
	public const string SequenceKey = "sequence_no";

	// HTTP 正常終了
	public const int SuccessCode = 200;

	// A failed connection that f_CheckRetry allows is sent again at most this many times.
	public const int RetryCount = 3;

	private const string KeyRemained = "Network.Remained";
	private const string KeyStaffUser = "Login.StaffUser";

	// 接続先(settings, each ending in "/"): get_domain replaces api, patch and web
	public static string domainConnectURL = string.Empty;
	public static string versionConnectURL = string.Empty;
	public static string apiConnectURL = string.Empty;
	public static string patchConnectURL = string.Empty;
	public static string webConnectURL = string.Empty;
	public static string metaConnectURL = string.Empty;

	// サーバの代わりに各プロトコルのデバッグデータ(f_SetDebugData)で応答する
	public bool useMockServer = false;

	public static string accessToken { get; private set; } = string.Empty;
	// The platform header: the same codes as the requests' os_type (1: iOS, 2: Android)
	public static string market { get { return (Application.platform == RuntimePlatform.IPhonePlayer) ? "1" : "2"; } }

	// Off while the caller shows its own loading display
	public static bool enablePerform { get; set; } = true;
	public static bool isConnect { get; private set; }
	public static bool isMaintenance { get; private set; }
	public static string maintenanceInfo { get; private set; }
	public static string serverAgreementVersion { get; private set; }
	public static DateTime sessionTime { get; private set; }

	private class RequestInfo
	{
		public NetworkSendData send;
		public NetworkRecvData recv;
		// NetworkManager's own flows; their replies go to the listeners first
		public Action<NetworkRecvData> callback;
		// Key of the saved copy, cleared once the server has answered
		public string remainedKey;
	}

	private static Dictionary<string, Type> dicMessageType = new Dictionary<string, Type>();
	private static Dictionary<string, List<RecvCallback>> dicCallback = new Dictionary<string, List<RecvCallback>>();
	private static int remainedNo = 0;

	private Queue<RequestInfo> queueRequest = new Queue<RequestInfo>();
	private bool nowRequest = false;

	#region 登録

	public static void f_RegisterMessageType(string _msgType, Type _recvType)
	{
		dicMessageType[_msgType] = _recvType;
	}

	public static void f_RegisterCallback(string _msgType, RecvCallback _callback)
	{
		List<RecvCallback> _list;
		if (!dicCallback.TryGetValue(_msgType, out _list))
		{
			_list = new List<RecvCallback>();
			dicCallback[_msgType] = _list;
		}
		if (!_list.Contains(_callback))
			_list.Add(_callback);
	}

	// A new delegate over the same method compares equal to the registered one.
	public static void f_ReleaseCallback(string _msgType, RecvCallback _callback)
	{
		List<RecvCallback> _list;
		if (dicCallback.TryGetValue(_msgType, out _list))
			_list.Remove(_callback);
	}

	#endregion

	#region 通信要求

	public static void f_Request(NetworkSendData _send)
	{
		Instance.f_PushRequest(new RequestInfo() { send = _send });
	}

	// ロード表示なし
	public static void f_RequestBackground(NetworkSendData _send)
	{
		_send.backGround = true;
		f_Request(_send);
	}

	// get_domain then get_version: the callback gets the server's app and agreement versions.
	// A server that cannot be reached (or a version reply that does not parse) counts as
	// maintenance, so the title's maintenance dialog checks again when it closes.
	public static void f_CheckVersion(Action<string, string> _callback)
	{
		Instance.f_PushRequest(new RequestInfo() { send = new ProtocolSystem.SendConnectURL(), recv = new ProtocolSystem.RecvConnectURL(), callback = (_recv) =>
		{
			ProtocolSystem.RecvConnectURL _url = _recv as ProtocolSystem.RecvConnectURL;
			if (!_url.apiSuccess)
			{
				f_SetMaintenance(null);
				_callback(null, null);
				return;
			}
			if (!string.IsNullOrEmpty(_url.ApiDomain))
				apiConnectURL = _url.ApiDomain;
			if (!string.IsNullOrEmpty(_url.PatchDomain))
				patchConnectURL = _url.PatchDomain;
			if (!string.IsNullOrEmpty(_url.WebDomain))
				webConnectURL = _url.WebDomain;

			Instance.f_PushRequest(new RequestInfo() { send = new ProtocolSystem.SendCheckVersion(), recv = new ProtocolSystem.RecvCheckVersion(), callback = (_recvVersion) =>
			{
				ProtocolSystem.RecvCheckVersion _version = _recvVersion as ProtocolSystem.RecvCheckVersion;
				if ((!_version.apiSuccess || !_version.recvResult) && _version.apiStatus != NetworkRecvDataHttp.ApiStatus.Maintenance)
				{
					f_SetMaintenance(null);
					_callback(null, null);
					return;
				}
				isMaintenance = _version.ServerMaintenance || _version.apiStatus == NetworkRecvDataHttp.ApiStatus.Maintenance;
				maintenanceInfo = _version.MaintenanceInfo;
				serverAgreementVersion = _version.AgreementVersion;
				_callback(_version.AppVersion, _version.AgreementVersion);
			} });
		} });
	}

	// user/entry when this device has no account yet (UserData takes it in its own callback),
	// then user/get-session-data. The callback gets (true, user status) or (false, detail);
	// detail 2 is a banned account.
	public static void f_StartLogin(Action<bool, int> _callback)
	{
		if (UserData.f_ExistAccount())
		{
			Instance.f_Login(_callback);
			return;
		}

		Instance.f_PushRequest(new RequestInfo() { send = new ProtocolLogin.SendUserEntry(), callback = (_recv) =>
		{
			ProtocolLogin.RecvUserEntry _entry = _recv as ProtocolLogin.RecvUserEntry;
			if (!_entry.apiSuccess || _entry.result != (int)ProtocolLogin.LoginStatus.SUCCESS || !UserData.f_ExistAccount())
			{
				_callback(false, (_entry.result != (int)ProtocolLogin.LoginStatus.SUCCESS) ? _entry.result : f_GetErrorDetail(_entry));
				return;
			}
			UserData.f_SaveAccount();
			Instance.f_Login(_callback);
		} });
	}

	// 引継ぎ: the account from the code replaces this device's one; its session starts at the next
	// login.
	public static void f_TransferAccount(string _code, Action<bool, int> _callback)
	{
		Instance.f_PushRequest(new RequestInfo() { send = new ProtocolLogin.SendTransfer(_code), callback = (_recv) =>
		{
			ProtocolLogin.RecvTransfer _transfer = _recv as ProtocolLogin.RecvTransfer;
			if (!_transfer.apiSuccess || _transfer.result != (int)ProtocolLogin.LoginStatus.SUCCESS || !UserData.f_ExistAccount())
			{
				_callback(false, (_transfer.result != (int)ProtocolLogin.LoginStatus.SUCCESS) ? _transfer.result : f_GetErrorDetail(_transfer));
				return;
			}
			UserData.f_SaveAccount(true);
			isConnect = false;
			accessToken = string.Empty;
			_callback(true, (int)ProtocolLogin.LoginStatus.SUCCESS);
		} });
	}

	// Sends again the saved requests that no server answered; the callback is false while one of
	// them is still unanswered.
	public static void f_CheckRemainedMsg(Action<bool> _callback)
	{
		Dictionary<string, object> _dicRemained = f_LoadRemained();
		List<RequestInfo> _listInfo = new List<RequestInfo>();
		foreach (KeyValuePair<string, object> _pair in _dicRemained)
		{
			List<object> _remained = _pair.Value as List<object>;
			string _type = (_remained != null && _remained.Count == 2) ? _remained[0] as string : null;
			if (_type == null || !dicMessageType.ContainsKey(_type))
			{
				Debug.LogWarning("remained message drop. type[" + _type + "]");
				f_DeleteRemained(_pair.Key);
				continue;
			}
			BaseSendData _send = new BaseSendData(_type);
			_send.f_SetRemainedText(_remained[1] as string);
			_listInfo.Add(new RequestInfo() { send = _send, remainedKey = _pair.Key });
		}

		if (_listInfo.Count == 0)
		{
			_callback(true);
			return;
		}

		int _count = _listInfo.Count;
		bool _result = true;
		foreach (RequestInfo _info in _listInfo)
		{
			_info.callback = (_recv) =>
			{
				NetworkRecvDataHttp _http = _recv as NetworkRecvDataHttp;
				if (_http == null || !_http.httpSuccess)
					_result = false;
				if (--_count == 0)
					_callback(_result);
			};
			Instance.f_PushRequest(_info);
		}
	}

	// 復帰時の日付チェック: a session from an earlier day goes back to the title.
	public static bool f_CheckSessionDate()
	{
		if (!isConnect || PlayerData.f_CheckSessionDate())
			return true;

		Debug.LogWarning("session date changed.");
		isConnect = false;
		f_ReturnTitle(SceneTitle.SceneMode.ChangeDay);
		return false;
	}

	#endregion

	#region 通信処理

	private void f_PushRequest(RequestInfo _info)
	{
		if (_info.recv == null)
		{
			Type _recvType;
			if (!dicMessageType.TryGetValue(_info.send.sendType, out _recvType))
			{
				Debug.LogError("not registered message type[" + _info.send.sendType + "]");
				return;
			}
			_info.recv = (NetworkRecvData)Activator.CreateInstance(_recvType);
		}

		// Saved before sending, so a request that gets no answer is sent again at the next start.
		NetworkSendDataHttp _http = _info.send as NetworkSendDataHttp;
		if (_info.remainedKey == null && _http != null && _http.saveRemained)
			_info.remainedKey = f_SaveRemained(_http);

		queueRequest.Enqueue(_info);
		if (!nowRequest)
		{
			nowRequest = true;
			StartCoroutine(f_RequestProc());
		}
	}

	private IEnumerator f_RequestProc()
	{
		try
		{
			while (queueRequest.Count > 0)
			{
				// A reply never comes back inside the caller's own f_Request.
				yield return null;

				RequestInfo _info = queueRequest.Dequeue();
				NetworkSendData _send = _info.send;
				NetworkRecvData _recv = _info.recv;

				// A request after the day has changed is not sent; the title takes over.
				BaseSendData _base = _send as BaseSendData;
				if (_base != null && _base.isCheckDate && _info.callback == null && !f_CheckSessionDate())
					continue;

				bool _perform = enablePerform && !_send.backGround;
				if (_perform)
					GeneralRoot.foreground.f_NowLoading(true, 0f, 0f);

				if (useMockServer || _send.useDebug)
				{
					if (_send.delayTime > 0f)
						yield return new WaitForSeconds(_send.delayTime);

					// The request body is built first: some mocks read it back.
					_send.f_DebugConnect();
					if (_send.mockError)
						_recv.f_SetErrorData(_send);
					else
						_recv.f_SetDebugData(_send);
				}
				else
				{
					for (int _retry = 0; ; ++_retry)
					{
						yield return StartCoroutine(_send.f_Connect());
						if (_send.sendSuccess)
						{
							_recv.f_SetData(_send);
							break;
						}
						if (_retry >= RetryCount || !_send.f_CheckRetry())
						{
							_recv.f_SetErrorData(_send);
							break;
						}
						_send.f_Terminate();
					}
					_send.f_Terminate();
				}

				if (_perform)
					GeneralRoot.foreground.f_NowLoading(false, 250f, -550f);

				f_Receive(_info);
			}
		}
		finally
		{
			nowRequest = false;
		}
	}

	private void f_Receive(RequestInfo _info)
	{
		NetworkRecvDataHttp _http = _info.recv as NetworkRecvDataHttp;
		if (_info.remainedKey != null && _http != null && _http.httpSuccess)
			f_DeleteRemained(_info.remainedKey);

		List<RecvCallback> _list;
		if (dicCallback.TryGetValue(_info.send.sendType, out _list))
		{
			// A listener may release itself or others while it runs.
			foreach (RecvCallback _callback in _list.ToArray())
			{
				try
				{
					_callback(_info.recv);
				}
				catch (Exception _e)
				{
					Debug.LogError("recv callback error[" + _info.send.sendType + "]\n" + _e);
				}
			}
		}

		if (_info.callback != null)
		{
			_info.callback(_info.recv);
			return;
		}

		// セッション切れ、メンテナンス: back to the title, which logs in again or shows the
		// maintenance dialog.
		if (_http != null && _http.apiStatus == NetworkRecvDataHttp.ApiStatus.LostSession)
		{
			Debug.LogWarning("lost session[" + _info.send.sendType + "]");
			isConnect = false;
			accessToken = string.Empty;
			f_ReturnTitle(SceneTitle.SceneMode.SessionLost);
		}
		else if (_http != null && _http.apiStatus == NetworkRecvDataHttp.ApiStatus.Maintenance)
		{
			Debug.LogWarning("maintenance[" + _info.send.sendType + "]");
			f_SetMaintenance(null);
			f_ReturnTitle(SceneTitle.SceneMode.Maintenance);
		}
	}

	private static void f_SetMaintenance(string _info)
	{
		isConnect = false;
		isMaintenance = true;
		maintenanceInfo = _info;
	}

	private static void f_ReturnTitle(SceneTitle.SceneMode _mode)
	{
		string _nowScene = Singleton<SceneSequence>.Instance.nowScene;
		if (_nowScene == "Initialize" || _nowScene == "Title")
			return;

		SceneSequence.f_CancelChangeScene();
		SceneSequence.f_ChangeSceneForce("Title", (int)_mode, _nowScene, false);
	}

	private static int f_GetErrorDetail(NetworkRecvDataHttp _recv)
	{
		return _recv.httpSuccess ? (int)ProtocolLogin.LoginStatus.ClIENT_ERROR : _recv.httpStatusCode;
	}

	private void f_Login(Action<bool, int> _callback)
	{
		f_PushRequest(new RequestInfo() { send = new ProtocolLogin.SendLogin(UserData.accountID, UserData.accountPassword), callback = (_recv) =>
		{
			ProtocolLogin.RecvLogin _login = _recv as ProtocolLogin.RecvLogin;
			if (!_login.apiSuccess)
			{
				isConnect = false;
				_callback(false, f_GetErrorDetail(_login));
				return;
			}

			SaveData.f_SetInt(KeyStaffUser, _login.userStatus);
			if (_login.userStatus == (int)ProtocolLogin.UserStatus.Ban)
			{
				isConnect = false;
				_callback(false, (int)ProtocolLogin.LoginStatus.ACCOUNT_BAN);
				return;
			}

			accessToken = _login.sessionKey;
			sessionTime = PlayerData.f_ConvertDateTime(_login.serverTime);
			isConnect = true;
			_callback(true, _login.userStatus);
		} });
	}

	#endregion

	#region 未送信データ

	// Saved requests: SaveData[KeyRemained] = { key: [sendType, f_GetRemainedText()] } (JSON)
	private static Dictionary<string, object> f_LoadRemained()
	{
		string _text = SaveData.f_GetString(KeyRemained, null);
		Dictionary<string, object> _dic = string.IsNullOrEmpty(_text) ? null : MiniJSON.Json.Deserialize(_text) as Dictionary<string, object>;
		return (_dic != null) ? _dic : new Dictionary<string, object>();
	}

	private static void f_WriteRemained(Dictionary<string, object> _dic)
	{
		if (_dic.Count == 0)
			SaveData.f_DeleteKey(KeyRemained);
		else
			SaveData.f_SetString(KeyRemained, MiniJSON.Json.Serialize(_dic));
	}

	private static string f_SaveRemained(NetworkSendDataHttp _send)
	{
		Dictionary<string, object> _dic = f_LoadRemained();
		string _key = string.Format("{0}.{1}", DateTime.UtcNow.Ticks, ++remainedNo);
		_dic[_key] = new List<object>() { _send.sendType, _send.f_GetRemainedText() };
		f_WriteRemained(_dic);
		return _key;
	}

	private static void f_DeleteRemained(string _key)
	{
		Dictionary<string, object> _dic = f_LoadRemained();
		if (_dic.Remove(_key))
			f_WriteRemained(_dic);
	}

	#endregion
}
