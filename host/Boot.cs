// The boot scene as the engine would load it: its settings, its system objects with their inspector values, and the frames to the title.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Boot
{
	static string Here([CallerFilePath] string _file = "") { return Path.GetDirectoryName(_file); }
	public static string RepoFolder { get { return Path.GetFullPath(Path.Combine(Here(), "..")); } }
	public static string AssetsFolder { get { return Path.Combine(RepoFolder, "Assets"); } }
	// What the patch server serves (version.dat, patchlist.dat and the files it lists).
	public static string PatchServerFolder { get { return Path.Combine(Here(), "Patch"); } }
	public static string MasterFolder { get { return Path.Combine(AssetsFolder, "AssetBundles/_Meta/CSV/MasterDB"); } }

	// The system components of /System, in the scene's order.
	public static readonly Type[] SystemComponents = {
		typeof(SystemRoot), typeof(SceneSequence), typeof(SaveData), typeof(UserData), typeof(PlayerData), typeof(GameData),
		typeof(TourCtx), typeof(BattleCtx), typeof(ShootingCtx), typeof(AudioManager), typeof(NetworkManager),
		typeof(ProtocolSystem), typeof(ProtocolLogin), typeof(ProtocolPlayer), typeof(ProtocolChara), typeof(ProtocolItem),
		typeof(ProtocolQuest), typeof(ProtocolGacha), typeof(ProtocolShop), typeof(ProtocolPayment), typeof(ProtocolFriend),
		typeof(ProtocolRanking), typeof(ProtocolAchievement), typeof(ProtocolEvent), typeof(ProtocolBattle),
		typeof(PatchManager), typeof(AssetLoader), typeof(PushManager), typeof(TapJoyManager), typeof(CytedorBannerView) };
	// The master DBs of /System/Database. BingoDB, GrowthDB and ShootingDB load per event or stage (Connect), not at login.
	public static readonly Type[] MasterDBs = {
		typeof(TipsDB), typeof(GameDB), typeof(PlayerDB), typeof(VipDB), typeof(ItemDB), typeof(SkillDB), typeof(CharacterDB),
		typeof(NekoDB), typeof(TourDB), typeof(StageCommonDB), typeof(StageDropDB), typeof(AchievementDB), typeof(RankingDB),
		typeof(ShootingCommonDB), typeof(BattleDB), typeof(LocalizeDB), typeof(BingoDB), typeof(GrowthDB), typeof(ShootingDB) };
	// The sound objects AudioManager looks up: SE sources named "SE__<se>", BGM sources "__<slot>".
	public static readonly string[] SoundEffects = { "Cancel", "ChangeTamaneko", "Decide", "Expup", "Fever1", "Fever2", "Hit1", "Hiscore", "Iinyan",
		"ItemExpFail", "ItemExpup", "Jyamaboss", "KobanGet", "Levelup", "MarunekoGet", "MissionClear", "NekocanGet", "NekocanUse", "NewArea",
		"OyatsuGet", "PickupAll", "PopupOpen", "Rankup", "Scoreup", "Select", "SkillEnd", "SkillShiro", "SkillUse", "StageClear", "StageFail",
		"TamanekoRankup", "VipLevelup" };
	static readonly Type[] PerConnect = { typeof(BingoDB), typeof(GrowthDB), typeof(ShootingDB) };
	// The DBs that the title and the first-play shooting read before any login: imported as the boot scene wakes.
	static readonly Type[] AtBoot = { typeof(LocalizeDB), typeof(CharacterDB), typeof(SkillDB), typeof(ShootingCommonDB) };

	// The engine's settings: paths under the run folder, an Android device, every server address on this machine.
	public static void Settings(string _runFolder)
	{
		EngineHost.Reset(_runFolder);
		Application.dataPath = AssetsFolder;
		Application.platform = RuntimePlatform.Android;
		NetworkManager.domainConnectURL = NetworkManager.versionConnectURL = NetworkManager.apiConnectURL = "http://127.0.0.1:8080/";
		NetworkManager.webConnectURL = NetworkManager.metaConnectURL = "http://127.0.0.1:8080/";
		NetworkManager.patchConnectURL = new Uri(PatchServerFolder + "/").AbsoluteUri;
		// The friend-code key (AES-128, 32 hex digits): this machine's own, not the product's.
		PopupNyaCode.NyacodePassword = "0123456789abcdef0123456789abcdef";
	}

	// The sheets of a DB: its <DB>-*.csv files; for a DB loaded per event or stage, the tables of its <DB>_<id>-<Table>.csv files.
	public static System.Collections.Generic.List<string> SheetNames(Type _db)
	{
		if (!PerConnect.Contains(_db))
			return Directory.GetFiles(MasterFolder, _db.Name + "-*.csv").Select(Path.GetFileNameWithoutExtension).OrderBy(_n => _n).ToList();
		return Directory.GetFiles(Path.Combine(AssetsFolder, "AssetBundles/_Meta/CSV"), _db.Name + "_*-*.csv", SearchOption.AllDirectories)
			.Select(_f => _db.Name + "-" + Path.GetFileNameWithoutExtension(_f).Split('-')[1]).Distinct().OrderBy(_n => _n).ToList();
	}

	// Adds the DBs with their inspector values: read through AssetLoader, at login unless they load per event or stage, and at
	// boot where the title needs them.
	public static void Database()
	{
		foreach (Type _type in MasterDBs)
		{
			var _db = (MasterDB)EngineHost.CreateObject("System/Database", _type).GetComponent(_type);
			_db.importMode = MasterDB.ImportMode.AssetLoader;
			_db.importOnLogin = !PerConnect.Contains(_type);
			_db.importOnAwake = AtBoot.Contains(_type);
			_db.sheetNames = SheetNames(_type);
		}
	}

	// The boot scene "Initialize": /System, /System/Database, /General, /DebugRoot and /SceneInitialize, woken together.
	public static void Scene()
	{
		// The scenes it loads come with their content.
		Scenes.Load();
		EngineHost.SetActiveSceneName("Initialize");
		EngineHost.BuildScene(() =>
		{
			GameObject _system = EngineHost.CreateObject("System", SystemComponents);
			_system.GetComponent<NetworkManager>().useMockServer = true;
			// Meta data (the master CSV) from the project folder; asset bundles from the patch (the phone's default).
			_system.GetComponent<AssetLoader>().metaPhoneLoadTarget = AssetLoader.MetaTarget.EditorFolder;
			foreach (string _se in SoundEffects)
				EngineHost.CreateObject("System/Sounds/SE/SE__" + _se, typeof(AudioSource));
			EngineHost.CreateObject("System/Sounds/BGM/__BGM0", typeof(AudioSource)).GetComponent<AudioSource>().loop = true;
			// The billing plug-in answers the object of this name.
			EngineHost.CreateObject("System/PaymentManager", typeof(PaymentManager));
			Database();
			GeneralRoot _general = EngineHost.CreateObject("General", typeof(GeneralRoot)).GetComponent<GeneralRoot>();
			// The main layer camera carries the engine's MainCamera tag (the world scene finds it so).
			_general.layerCameraMain.tag = "MainCamera";
			// The UI layer camera carries its tag (the gacha's player finds it so); the QR plug-in answers the friend code's object by name.
			_general.layerCameraUI3D.tag = "UI3DCamera";
			_general.generalNyaCode.name = "GeneralNyaCode";
			// The HUD's widgets sit in its panel, which display shows and hides, hidden until a scene shows the HUD.
			GeneralHud _hud = _general.generalHud;
			foreach (Transform _child in _hud.transform)
				if (_child.GetComponent<MonoBehaviour>() != null && _child.GetComponent<MonoBehaviour>().GetType().Name.StartsWith("GeneralHud"))
					_child.SetParent(_hud.panel.transform, false);
			_hud.panel.gameObject.SetActive(false);
			// Its wiring, as the scenes' (Scenes.cs).
			Scenes.Apply(_general.gameObject);
			EngineHost.CreateObject("DebugRoot", typeof(DebugRoot));
			EngineHost.CreateObject("SceneInitialize", typeof(SceneInitialize));
		});
	}

	public static SceneSequence Sequence { get { return UnityEngine.Object.FindObjectOfType<SceneSequence>(); } }
	// The scene has started: its start sequence has ended and no change is under way.
	public static bool SceneStarted(string _scene)
	{
		SceneSequence _seq = Sequence;
		return _seq != null && _seq.nowScene == _scene && !_seq.sceneChanging;
	}
}
