using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start as the host plays it, the scene changes, the title gate, save data and the login chain.
public class StartTests
{
	// An address on this machine where nothing listens.
	public static string DeadServer()
	{
		var _port = new TcpListener(IPAddress.Loopback, 0);
		_port.Start();
		string _url = "http://127.0.0.1:" + ((IPEndPoint)_port.LocalEndpoint).Port + "/";
		_port.Stop();
		return _url;
	}

	// A server on 127.0.0.1 answering each path with answer(path) (null: 404) until stopped.
	public static HttpListener Serve(Func<string, byte[]> _answer, out string _url)
	{
		_url = DeadServer();
		var _http = new HttpListener();
		_http.Prefixes.Add(_url);
		_http.Start();
		Task.Run(() =>
		{
			while (_http.IsListening)
			{
				HttpListenerContext _ctx;
				try { _ctx = _http.GetContext(); } catch (Exception) { return; }
				byte[] _body = _answer(_ctx.Request.Url.AbsolutePath);
				_ctx.Response.StatusCode = _body == null ? 404 : 200;
				if (_body != null) _ctx.Response.OutputStream.Write(_body, 0, _body.Length);
				_ctx.Response.Close();
			}
		});
		return _http;
	}

	[Fact]
	public void BootRegistersTheGeneralScenesWritesDefaultOptionsAndReachesTheTitle()
	{
		Assert.True(GameWorld.Boot());
		Assert.Empty(GameWorld.Errors);
		Assert.False(SystemRoot.initializing);
		Assert.Equal("Initialize", GameWorld.Sequence.previousScene);
		Assert.Null(GameObject.Find("/SceneInitialize"));
		Assert.NotNull(GameObject.Find("/SceneTitle"));
		Assert.Equal(new[] { "GeneralChara", "GeneralEvents", "GeneralItem", "GeneralLogin", "GeneralMenu", "GeneralOption", "GeneralPayment",
			"GeneralProfile", "GeneralSetting", "GeneralShop", "GeneralStage", "GeneralTutorial", "GeneralWeb" }, GeneralRoot.scenes.Keys.OrderBy(_k => _k));
		Assert.All(GeneralRoot.scenes.Values, _s => Assert.Same(GeneralRoot.Instance.transform, _s.transform.parent));
		Assert.Equal(1f, SaveData.f_GetFloat("Option.SeVolume"));
		Assert.Equal(ShootingCtx.fingerOffsetDefalut, SaveData.f_GetFloat("Option.FingerOffset"));
		Assert.Equal(1, SaveData.f_GetInt("Option.PushingTimeSale"));
		Assert.Equal(1f, Extra.UI.UISystem.seVolume);
	}

	[Fact]
	public void SceneChangesParkAndReenableRootsAndAForcedLoadStartsAfresh()
	{
		Assert.True(GameWorld.Boot());
		SceneTitle _title = GameWorld.Title;
		Assert.True(SceneSequence.f_ChangeScene("Library", 7));
		Assert.False(SceneSequence.f_ChangeScene("Achieve"));	// refused while a change runs
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("Library")));
		// The title is parked under the sequence, inactive; going back re-enables that same root and parks the library.
		Assert.Same(GameWorld.Sequence.transform, _title.transform.parent);
		Assert.False(_title.gameObject.activeSelf);
		SceneLibrary _library = UnityEngine.Object.FindObjectOfType<SceneLibrary>();
		Assert.True(SceneSequence.f_ChangeScene("Title"));
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("Title")));
		Assert.Same(_title, GameWorld.Title);
		Assert.Null(_title.transform.parent);
		Assert.False(_library.gameObject.activeSelf);
		Assert.Same(GameWorld.Sequence.transform, _library.transform.parent);

		// A forced change destroys every root and loads the scene anew; its argument reaches it (the maintenance mode).
		Assert.True(SceneSequence.f_ChangeSceneForce("Title", (int)SceneTitle.SceneMode.Maintenance));
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("Title") && GameWorld.Title != _title));
		Assert.Empty(GameWorld.Sequence.GetComponentsInChildren<SceneMain>(true));
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMaintenance.dialog.window.isOpened));
		Assert.False(GameWorld.Title.objectButtons.activeSelf);
		Assert.Equal(new[] { "fail ChangeScene: changeing flag true" }, GameWorld.Errors);
	}

	[Fact]
	public void TitleAsksForTheTermsUntilAcceptedThenShowsItsStartButton()
	{
		Assert.True(GameWorld.Boot());
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogAgreement.dialog.window.isOpened));
		Assert.False(GameWorld.Title.objectButtons.activeSelf);
		// Their No: a warning, whose OK shows the terms again.
		GameWorld.Title.dialogAgreement.OnClickNo();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMessageOk.dialog.window.isOpened));
		Assert.Equal("Agreement_NoTitle", GameWorld.Title.dialogMessageOk.widgets.GetComponent<Text>("Title").text);
		GameWorld.Title.dialogMessageOk.OnClickOk();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogAgreement.dialog.window.isOpened));
		Assert.False(GameWorld.Title.objectButtons.activeSelf);
		// A first start: the terms' Yes leads into the first-play shooting, which hands back to the title and its start button.
		GameWorld.Title.dialogAgreement.OnClickYes();
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("Shooting")));
		Assert.Equal(ShootingCtx.ShootingMode.Tutorial1, ShootingCtx.shootingMode);
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("Title") && GameWorld.Title.objectButtons.activeSelf, 90f));
		Assert.Equal(NetworkManager.serverAgreementVersion, SaveData.f_GetString("KeyAgreementVersion"));
		Assert.True(SaveData.f_ExistKey("KeyFirstPlay"));
		// The title's texts come from LocalizeDB: the transfer dialog's Yes confirms the code typed.
		GameWorld.Title.f_OnClick_AccountTransfer();
		GameWorld.Title.dialogAccountTransfer.GetComponent<WidgetAccessor>().GetComponent<InputField>("Input1").text = " AB-12 ";
		GameWorld.Title.dialogAccountTransfer.OnClickYes();
		Assert.Equal("Transfer_ConfirmIDFormat AB-12", GameWorld.Title.dialogMessageYesNo.widgets.GetComponent<Text>("Message").text);
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogAccountTransfer.window.isClosed));
		Assert.Empty(GameWorld.Errors);

		// The next start on this device passes the gate: the opening movie behind the title's backdrop, then the start button, and no
		// backdrop stays shown.
		Assert.True(GameWorld.Boot(GameWorld.RunFolder));
		Assert.True(GameWorld.Run(() => GameWorld.Title.backdrop.panel.gameObject.activeSelf));
		Assert.True(GameWorld.Run(() => GameWorld.Title.objectButtons.activeSelf && UnityEngine.Object.FindObjectsOfType<DialogBackdrop>().All(_b => !_b.panel.gameObject.activeSelf)));
		Assert.False(GameWorld.Title.dialogAgreement.dialog.window.isOpened);
		Assert.Empty(GameWorld.Errors);
	}

	[Fact]
	public void TitleGateShowsMaintenanceWhenNoServerAnswersAndUpdateForAnotherVersion()
	{
		Action _real = () => { Singleton<NetworkManager>.Instance.useMockServer = false; NetworkManager.domainConnectURL = NetworkManager.versionConnectURL = DeadServer(); };
		Assert.True(GameWorld.Boot(null, _real));
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMaintenance.dialog.window.isOpened));
		Assert.True(NetworkManager.isMaintenance);

		// A reply of 200 that is not JSON (an error page) is no answer either.
		string _url;
		using (HttpListener _page = Serve(_path => Encoding.UTF8.GetBytes("<html>Service Unavailable</html>"), out _url))
		{
			Assert.True(GameWorld.Boot(null, () => { _real(); NetworkManager.domainConnectURL = NetworkManager.versionConnectURL = _url; }));
			Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMaintenance.dialog.window.isOpened));
		}

		using (HttpListener _server = Serve(_path => Encoding.UTF8.GetBytes(_path.EndsWith("get_version") ? "{\"app_version\":\"9.9.9\",\"agreement_version\":\"1.0.0\",\"maintenance_flg\":0}" : "{}"), out _url))
		{
			Assert.True(GameWorld.Boot(null, () => { _real(); NetworkManager.domainConnectURL = NetworkManager.versionConnectURL = _url; }));
			Assert.True(GameWorld.Run(() => GameWorld.Title.dialogAppUpdate.window.isOpened));
			Assert.False(NetworkManager.isMaintenance);
			Assert.False(GameWorld.Title.dialogAgreement.dialog.window.isOpened || GameWorld.Title.objectButtons.activeSelf);
			// Its OK opens the app's page in the store.
			string _opened = null;
			Action<LogType, string> _log = (_type, _message) => _opened = _message.StartsWith("Application.OpenURL: ") ? _message.Substring(21) : _opened;
			EngineHost.logged += _log;
			GameWorld.Title.dialogAppUpdate.OnClickOk();
			EngineHost.logged -= _log;
			Assert.Equal("market://details?id=" + UserData.serviceID, _opened);
		}
	}

	[Fact]
	public void SaveDataKeepsItsValuesEncryptedAcrossStartsAndOptionsAreNotOverwritten()
	{
		Assert.True(GameWorld.Boot());
		SaveData.f_SetString("Test.Name", "ねこ");
		SaveData.f_SetInt("Test.Count", 7);
		SaveData.f_SetFloat("Option.BgmVolume", 0.25f);
		Assert.True(SaveData.f_ExistKey("Test.Count"));
		SaveData.f_DeleteKey("Test.Count");
		Assert.False(SaveData.f_ExistKey("Test.Count"));
		Assert.Equal(3, SaveData.f_GetInt("Test.Count", 3));
		PlayerPrefs.Save();
		Assert.DoesNotContain("Test.Name", string.Concat(Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories).Select(File.ReadAllText)));

		Assert.True(GameWorld.Boot(GameWorld.RunFolder));
		Assert.Equal("ねこ", SaveData.f_GetString("Test.Name"));
		Assert.Equal(0.25f, AudioManager.bgmVolume);
		SaveData.f_ClearData();
		Assert.False(SaveData.f_ExistKey("Test.Name"));
		Assert.Empty(GameWorld.Errors);
	}

	[Fact]
	public void LoginChainLoadsThePlayerAndItsDerivedValuesThenGoesOn()
	{
		Assert.True(GameWorld.Login());
		Assert.Equal("World", GameWorld.Sequence.nowScene);
		Assert.True(NetworkManager.isConnect);
		PlayerData.PlayerInfo _player = PlayerData.player;
		Assert.Equal(new object[] { 25, 3350, 50, 275, "A", 3 }, new object[] { _player.level, _player.experience, _player.now_exp, _player.next_exp, _player.rank, _player.vip });
		Assert.Equal(90, PlayerData.dicCharacter.Count);
		Assert.All(PlayerData.dicCharacter.Values, _c => Assert.True(_c.next_exp > 0 && _c.shooting.attack > 0));
		Assert.Equal(21, PlayerData.dicStage.Count);
		Assert.Equal(18, PlayerData.dicStage.Values.Count(_s => _s.territory_grade == 3));
		Assert.Equal(3, PlayerData.dicLoginBonus.Count);
		Assert.Empty(GameWorld.Errors);
	}

	// On the next start the title's data recovery (its Yes, then its OK) clears the player data's and the patch's caches; the next
	// login makes them anew.
	[Fact]
	public void DataRecoveryOnTheTitleClearsTheCachesForTheNextLogin()
	{
		Assert.True(GameWorld.Login());
		string _patchCache = Path.Combine(PatchManager.PatchFolder, ".cache.dat");
		Assert.True(GameWorld.Boot(GameWorld.RunFolder) && GameWorld.ShowTitle());
		Assert.True(SaveData.f_ExistKey("KeyPlayerDataCacheAdmin") && File.Exists(_patchCache));
		GameWorld.Title.f_OnClick_DataRecovery();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMessageYesNo.dialog.window.isOpened));
		GameWorld.Title.dialogMessageYesNo.OnClickOk();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMessageOk.dialog.window.isOpened));
		Assert.False(SaveData.f_ExistKey("KeyPlayerDataCacheAdmin") || File.Exists(_patchCache));
		GameWorld.Title.dialogMessageOk.OnClickOk();
		GameWorld.Title.f_OnClick_StartButton();
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("World"), 120f));
		Assert.True(SaveData.f_ExistKey("KeyPlayerDataCacheAdmin") && File.Exists(_patchCache));
		Assert.Empty(GameWorld.Errors);
	}

	// The server's answer to a code that it refuses: the call goes through, its result is not success, and it holds no account.
	class RecvTransferRefused : ProtocolLogin.RecvTransfer
	{
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(ApiStatus.Success);
			f_SetDebugDictionary(new System.Collections.Generic.Dictionary<string, object> { { "result", (int)ProtocolLogin.LoginStatus.ClIENT_ERROR } });
		}
	}

	// A refused transfer code leaves this device's account in place; the next start tap logs in with it.
	[Fact]
	public void ARefusedTransferCodeKeepsTheAccountForTheNextStart()
	{
		Assert.True(GameWorld.Login());
		string _account = UserData.accountID;
		Assert.True(GameWorld.Boot(GameWorld.RunFolder) && GameWorld.ShowTitle());
		NetworkManager.f_RegisterMessageType(ProtocolLogin.MsgType_Transfer, typeof(RecvTransferRefused));
		GameWorld.Title.f_OnClick_AccountTransfer();
		GameWorld.Title.dialogAccountTransfer.GetComponent<WidgetAccessor>().GetComponent<InputField>("Input1").text = "WRONG-CODE";
		GameWorld.Title.dialogAccountTransfer.OnClickYes();
		GameWorld.Title.dialogMessageYesNo.OnClickOk();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMessageOk.dialog.window.isOpened));
		Assert.Equal(LocalizeDB.f_GetLocalize("title", "Transfer_Error"), GameWorld.Title.dialogMessageOk.widgets.GetComponent<Text>("Message").text);
		Assert.Equal(_account, UserData.accountID);
		GameWorld.Title.dialogMessageOk.OnClickOk();
		// The error's OK gives the transfer dialog back; its No closes it.
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogAccountTransfer.window.isOpened));
		GameWorld.Title.dialogAccountTransfer.OnClickNo();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogAccountTransfer.window.isClosed));
		GameWorld.Title.f_OnClick_StartButton();
		Assert.True(GameWorld.Run(() => Boot.SceneStarted("World"), 120f));
		Assert.Empty(GameWorld.Errors);
	}

	[Fact]
	public void AFailingStepEndsTheLoginChainWithTheTitlesError()
	{
		Assert.True(GameWorld.Boot());
		Assert.True(GameWorld.ShowTitle());
		// The server goes away once the login bonus has answered: the next request of the chain fails.
		NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_LoginBonus, _recv => { Singleton<NetworkManager>.Instance.useMockServer = false; NetworkManager.apiConnectURL = DeadServer(); });
		GameWorld.Title.f_OnClick_StartButton();
		Assert.True(GameWorld.Run(() => GameWorld.Title.dialogMessageOk.dialog.window.isOpened, 60f));
		Assert.Equal(LocalizeDB.f_GetLocalize("title", "Error_PlayerData"), GameWorld.Title.dialogMessageOk.widgets.GetComponent<Text>("Message").text);
		Assert.True(NetworkManager.enablePerform);
		GameWorld.Run(() => false, 2f);
		Assert.Equal("Title", GameWorld.Sequence.nowScene);
		// Its OK: the title again, with its start button.
		GameWorld.Title.dialogMessageOk.OnClickOk();
		Assert.True(GameWorld.Run(() => GameWorld.Title.objectButtons.activeSelf));
	}
}
