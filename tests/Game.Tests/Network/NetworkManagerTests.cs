/*
 * These tests drive NetworkManager requests and then run engine frames until listeners fire or a
 * timeout passes. Boot gives each start its own engine host and data folder, or reuses an earlier
 * folder to act as the next app start. Mock mode answers requests locally. For the real HTTP path,
 * the API URL points either at a loopback port where nothing listens or at an HttpListener that
 * speaks LZ4-wrapped MessagePack. The callbacks and URL are set through NetworkManager's static
 * members, so most tests release their listeners when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// NetworkManager: requests in mock mode, login, saved requests and the real HTTP path.
public class NetworkManagerTests
{
	// A request that is saved until the server answers (as the shooting end requests are).
	class SendSaved : Protocol.BaseSendData
	{
		/// <summary>
		/// Setting saveRequest in the constructor keeps the request stored until a reply arrives,
		/// and the score field gives it a body.
		/// </summary>
		public SendSaved() : base("test/saved") { saveRequest = true; f_AddData("score", 12345); }
	}
	class RecvSaved : Protocol.BaseRecvData
	{
		public RecvSaved() : base("test/saved") { }
		/// <summary>
		/// The debug reply is marked Success before the base fills it in, so the mock answer to a
		/// resent request passes the isSuccess check.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(ApiStatus.Success);
			base.f_SetDebugData(_send);
		}
	}

	/// <summary>
	/// A null folder gets a fresh temp directory, so no account or saved request exists. Passing
	/// back a returned folder keeps its saved data across the reset.
	/// </summary>
	static string Boot(string _dir = null, bool _mock = true)
	{
		_dir = _dir ?? Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N"));
		EngineHost.Reset(_dir);
		Application.platform = RuntimePlatform.Android;
		EngineHost.CreateObject("System", typeof(SaveData), typeof(UserData), typeof(PlayerData), typeof(NetworkManager),
			typeof(ProtocolSystem), typeof(ProtocolLogin));
		// The singleton exists only after CreateObject, so the mock switch is set here and not
		// earlier.
		Singleton<NetworkManager>.Instance.useMockServer = _mock;
		// Replies to "test/saved" are built as RecvSaved, which the listener in the saved-request
		// test casts them to.
		NetworkManager.f_RegisterMessageType("test/saved", typeof(RecvSaved));
		NetworkManager.enablePerform = false;
		// Two frames run before returning, so requests start after the created objects have been
		// updated.
		EngineHost.RunFrames(2);
		return _dir;
	}

	/// <summary>
	/// Entries are added in call order, so the expected arrays check both the values and that A is
	/// called before B.
	/// </summary>
	List<string> got = new List<string>();
	void OnCodeA(Protocol.NetworkRecvData _recv) { got.Add("a:" + ((ProtocolLogin.RecvGetTransferCode)_recv).transfer_code); }
	void OnCodeB(Protocol.NetworkRecvData _recv) { got.Add("b:" + ((Protocol.NetworkRecvDataHttp)_recv).httpSuccess); }

	[Fact]
	public void MockRequestReachesEveryListenerUntilReleased()
	{
		Boot();
		NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_GetTransferCode, OnCodeA);
		NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_GetTransferCode, OnCodeB);

		NetworkManager.f_Request(new ProtocolLogin.SendGetTransferCode());
		Assert.Empty(got);	// never answered inside f_Request
		Assert.True(EngineHost.RunUntil(() => got.Count == 2, 5f));
		Assert.Equal(new[] { "a:ABCDEFGHIJKLMN", "b:True" }, got);

		// Released by a new delegate over the same method, as the popups do.
		NetworkManager.f_ReleaseCallback(ProtocolLogin.MsgType_GetTransferCode, new NetworkManager.RecvCallback(this.OnCodeA));
		NetworkManager.f_Request(new ProtocolLogin.SendGetTransferCode());
		Assert.True(EngineHost.RunUntil(() => got.Count == 3, 5f));
		// The extra frames after the count reaches three show that no late reply reaches the
		// released listener.
		EngineHost.RunFrames(5);
		Assert.Equal(new[] { "a:ABCDEFGHIJKLMN", "b:True", "b:True" }, got);
		NetworkManager.f_ReleaseCallback(ProtocolLogin.MsgType_GetTransferCode, OnCodeB);
	}

	[Fact]
	public void LoginMakesAnAccountOnceThenReusesIt()
	{
		int _entries = 0;
		// The counter is registered before the first Boot and survives the reboot. One entry after
		// both starts shows the second login reused the account.
		NetworkManager.RecvCallback _count = (r) => _entries++;
		NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_UserEntry, _count);
		try
		{
			string _dir = Boot();
			for (int _start = 1; _start <= 2; _start++)
			{
				if (_start == 2)
					Boot(_dir);
				// The first start has no account, and the second start, in the same folder, finds
				// the one the first made.
				Assert.Equal(_start == 2, UserData.f_ExistAccount());
				bool? _result = null;
				NetworkManager.f_StartLogin((_ok, _detail) => _result = _ok);
				Assert.True(EngineHost.RunUntil(() => _result != null, 5f));
				Assert.True(_result.Value);
				Assert.True(NetworkManager.isConnect);
				Assert.Equal("session_key_dayo", NetworkManager.accessToken);
				Assert.Equal("hash_key_dayo", UserData.accountID);
				Assert.Equal(1, SaveData.f_GetInt("Login.StaffUser", 0));
				Assert.Equal(1, _entries);
			}
		}
		finally { NetworkManager.f_ReleaseCallback(ProtocolLogin.MsgType_UserEntry, _count); }
	}

	[Fact]
	public void UnansweredSavedRequestIsResentAtTheNextStart()
	{
		// No server listens on this port: the request fails after its retries and stays saved.
		var _closed = new TcpListener(IPAddress.Loopback, 0);
		_closed.Start();
		int _port = ((IPEndPoint)_closed.LocalEndpoint).Port;
		_closed.Stop();
		NetworkManager.apiConnectURL = "http://127.0.0.1:" + _port + "/";
		string _dir = Boot(null, false);
		var _recv = new List<RecvSaved>();
		NetworkManager.RecvCallback _listen = (r) => _recv.Add((RecvSaved)r);
		NetworkManager.f_RegisterCallback("test/saved", _listen);
		try
		{
			NetworkManager.f_Request(new SendSaved());
			// The long wait covers the request's retries before the failed reply comes.
			Assert.True(EngineHost.RunUntil(() => _recv.Count == 1, 30f));
			Assert.False(_recv[0].httpSuccess);

			// The reboot keeps the folder, so the saved request is still there, and the mock
			// server answers its resend.
			Boot(_dir, true);
			bool? _result = null;
			NetworkManager.f_CheckRemainedMsg((_ok) => _result = _ok);
			Assert.True(EngineHost.RunUntil(() => _result != null, 5f));
			Assert.True(_result.Value);
			Assert.Equal(2, _recv.Count);
			Assert.True(_recv[1].isSuccess);

			// Answered once, it is not sent again.
			_result = null;
			// With nothing left saved, the callback runs at once, without frames, and nothing is
			// sent.
			NetworkManager.f_CheckRemainedMsg((_ok) => _result = _ok);
			Assert.True(_result.Value);
			Assert.Equal(2, _recv.Count);
		}
		finally { NetworkManager.f_ReleaseCallback("test/saved", _listen); }
	}

	// A run's end that no server answered is sent again at the next start, in mock mode (its offline reply reads the run's
	// log through the base send type that the resend makes), and the login goes on to the World.
	[Fact]
	public void ASavedEndShootingIsResentAtTheNextStartAndTheLoginGoesOn()
	{
		Assert.True(GameWorld.Login());
		Singleton<NetworkManager>.Instance.useMockServer = false;
		NetworkManager.apiConnectURL = StartTests.DeadServer();
		var _recv = new List<ProtocolQuest.RecvEndShooting>();
		NetworkManager.f_Request(new ProtocolQuest.SendEndShooting("key", 1000, 0, 0, 0, 10, 8, 0, 0, 0, new ProtocolQuest.ElementData[0],
			new ProtocolQuest.TargetData[0], new ProtocolQuest.MatonekoData[0], new ProtocolQuest.TimelineData[0], new ProtocolQuest.ShootingDropData[0]));
		// The listener is registered after the request; this works because the reply is only
		// delivered while frames run.
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndShooting, _r => _recv.Add((ProtocolQuest.RecvEndShooting)_r));
		Assert.True(GameWorld.Run(() => _recv.Count == 1) && !_recv[0].httpSuccess);

		Assert.True(GameWorld.Boot(GameWorld.RunFolder) && GameWorld.ShowTitle());
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndShooting, _r => _recv.Add((ProtocolQuest.RecvEndShooting)_r));
		GameWorld.Title.f_OnClick_StartButton();
		Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World"), 120f));
		// The second reply is the resend, and its score matches the one sent before the failure.
		Assert.Equal(1000, _recv[1].score);
		Assert.Empty(GameWorld.Errors);
	}

	[Fact]
	public void RealPathSendsAndReadsMessagePackLz4()
	{
		var _listener = new TcpListener(IPAddress.Loopback, 0);
		_listener.Start();
		int _port = ((IPEndPoint)_listener.LocalEndpoint).Port;
		_listener.Stop();
		var _http = new HttpListener();
		_http.Prefixes.Add("http://127.0.0.1:" + _port + "/");
		_http.Start();
		IDictionary<string, object> _body = null;
		string _path = null, _compress = null;
		// The server task handles exactly one request. It checks the path, compress header and
		// body, then replies in the same LZ4 MessagePack form.
		Task _server = Task.Run(() =>
		{
			var _ctx = _http.GetContext();
			_path = _ctx.Request.Url.AbsolutePath;
			_compress = _ctx.Request.Headers[NetworkManager.HeaderCompress4];
			var _in = new MemoryStream();
			_ctx.Request.InputStream.CopyTo(_in);
			var _packer = new MiniMessagePack.MiniMessagePacker();
			_body = _packer.Unpack(DataConverter.f_DecompressLz4FromMemory_ForBradelinServer(_in.ToArray())) as IDictionary<string, object>;
			var _reply = new Dictionary<string, object>
			{
				{ "info", new Dictionary<string, object> { { "error", "0" }, { "time", "1700000000" }, { "maintenance", "0" } } },
				{ "transfer_code", "FROM-SERVER" },
			};
			byte[] _out = DataConverter.f_CompressLz4FromMemory_ForBradelinServer(_packer.Pack(_reply));
			_ctx.Response.Headers[NetworkManager.HeaderCompress4] = "1";
			_ctx.Response.OutputStream.Write(_out, 0, _out.Length);
			_ctx.Response.Close();
		});
		try
		{
			NetworkManager.apiConnectURL = "http://127.0.0.1:" + _port + "/";
			Boot(null, false);
			ProtocolLogin.RecvGetTransferCode _recv = null;
			NetworkManager.RecvCallback _listen = (r) => _recv = (ProtocolLogin.RecvGetTransferCode)r;
			NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_GetTransferCode, _listen);
			NetworkManager.f_Request(new ProtocolLogin.SendGetTransferCode());
			bool _done = EngineHost.RunUntil(() => _recv != null, 10f);
			// The listener is released before the asserts, so a failing assert leaves no listener
			// behind.
			NetworkManager.f_ReleaseCallback(ProtocolLogin.MsgType_GetTransferCode, _listen);
			Assert.True(_done);
			// The task has completed without an exception, so the server decoded the body and
			// wrote its reply.
			Assert.True(_server.IsCompletedSuccessfully);
			Assert.Equal("/user/get-transfer-code", _path);
			Assert.Equal("1", _compress);
			// The packed body carries the sequence key alongside the request's own fields.
			Assert.True(_body.ContainsKey(NetworkManager.SequenceKey));
			Assert.True(_recv.httpSuccess && _recv.apiSuccess);
			Assert.Equal("FROM-SERVER", _recv.transfer_code);
		}
		finally { _http.Stop(); }
	}
}
