/*
 * Queues asset-bundle, metadata and system jobs and runs them one at a time from Update. Each job
 * runs as a coroutine that sets nowLoading back to null when it ends. The static f_Load and
 * f_LoadMetaData replace Auto with the targets that f_Initialize picks from the platform and the
 * inspector fields. Bundles come from the patch folder, after PatchManager is asked for the file,
 * or from streaming assets, and are cached by location and unloaded when idle. Metadata comes from
 * patch, editor, streaming, a web URL or Google Sheets/Drive; the Google targets depend on a
 * stored OAuth token and on a queued init job that fills the sheet key table before the first
 * sheet request runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;
using System.Linq;

/// <summary>
/// Static entry points reach the single scene instance through Singleton's Instance, so requests
/// and the queue share one object.
/// </summary>
public class AssetLoader : Singleton<AssetLoader>
{
	/// <summary>
	/// Matched exactly against "Prefabs/" plus the directory of a requested path. A match gives
	/// each prefab its own bundle named after the file; any other directory shares one bundle named
	/// after its last folder. Subfolders of a listed entry do not match.
	/// </summary>
	public static string[] IndividualDir = new string[]
	{
		"Prefabs/Tamaneko",
		"Prefabs/MatoBoss",
		"Prefabs/Maruneko",
		"Prefabs/Matoneko",
		"Prefabs/Shooting/Cutin",
		"Prefabs/Shooting/Fields",
		"Prefabs/Shooting/Effects/Skills",
		"Prefabs/World/Areas",
		"Prefabs/Event",
		"Prefabs/Gacha/Banner",
		"Prefabs/Gacha/Player"
	};

	/// <summary>
	/// f_Load replaces Auto with loadTarget, which f_Initialize never leaves on Auto, so the switch
	/// in f_StartLoad_Asset sees only the concrete values.
	/// </summary>
	public enum Target
	{
		Auto = -1,
		Patch = 1,
		EditorFolder = 2,
		Streaming = 3,
	};

	/// <summary>
	/// Only Patch and Streaming metadata go through AES decoding and LZ4 decompression in
	/// f_GetMetaData; the Debug values fetch raw bytes over the network.
	/// </summary>
	public enum MetaTarget
	{
		Auto = -1,
		Patch = 1,
		EditorFolder = 2,
		Streaming = 3,
		DebugWeb = 4,
		DebugGoogleSpread = 5,
		DebugGoogleCsv = 6,
	};

	/// <summary>
	/// Base of every queued job; path is the caller's request string, and LoadSystem jobs leave it
	/// null.
	/// </summary>
	private class LoadInfo
	{
		public string path;
	}

	private class LoadAsset : LoadInfo
	{
		public Action<UnityEngine.Object> callback;
		public Type type;
		public Target target;
	};

	private class LoadMeta : LoadInfo
	{
        public Action<byte[]> metaCallback;
        public MetaTarget metaTarget;
        /// <summary>
        /// Counts Google "busy" responses for this request; f_GetMetaData re-enqueues the same
        /// object, so the count survives across attempts.
        /// </summary>
        public int retryCount;
	};

    private enum LoadSystemType
    {
        InitGoogleDrive,
    };

	private class LoadSystem : LoadInfo
	{
		public LoadSystemType loadType;
	};

	/// <summary>
	/// Describes where one asset lives: fileName is the full location and also the cache key in
	/// dicAssetCache, while patchName is the relative file handed to PatchManager.
	/// </summary>
	private class AssetSetting
	{
        public string fileName;
        public string fileURL
        {
            // Escaped except when androidStreaming is set, which f_StartLoad_Asset does only for
            // Streaming loads on Android.
            get { return androidStreaming ? fileName : Uri.EscapeUriString(fileName); }
        }
		public string assetName;
        public string patchName;
        public bool androidStreaming; 
	};

	/// <summary>
	/// Only lastAccess drives eviction; f_ClearAssetCache compares it to the idle limit, and every
	/// cache hit refreshes it.
	/// </summary>
	private class AssetCache
	{
		public int useCount;
		public float lastAccess;
		public AssetBundle assetBundle;
		public AssetCache(AssetBundle _assetBundle)
		{
			useCount = 1;
			lastAccess = Time.fixedTime;
			assetBundle = _assetBundle;
		}

		public AssetBundle GetAssetBundle()
		{
			useCount += 1;
			lastAccess = Time.fixedTime;
			return assetBundle;
		}
	}

	/// <summary>
	/// Eviction runs at most every 30 seconds of fixed time and unloads bundles idle for more than
	/// 180 seconds.
	/// </summary>
	private const float cacheCheckSpan = 30f;
	private const float cacheClearTime = 180f;

	/// <summary>
	/// Non-null while a job runs; Update starts the next job only when it is null, which keeps jobs
	/// strictly one at a time.
	/// </summary>
	private LoadInfo nowLoading = null;

	public enum MasterDataBranch
	{
		MasterDB_Playable,
		MasterDB_1st_Release,
        MasterDB_20160722,
	};
	/// <summary>
	/// The version string is resolved in f_Initialize_Setting: a saved player choice, else
	/// masterDataDirect, else this enum's name.
	/// </summary>
	[Header("Master Data Version")]
	public MasterDataBranch masterDataBranch;
	public string masterDataDirect;
	private string masterDataVersion;
	
	/// <summary>
	/// When true, Patch and Streaming metadata are AES-decoded and then LZ4-decompressed before the
	/// callback; other targets pass bytes through unchanged.
	/// </summary>
	public bool dataCompressEncrypt = true;

	/// <summary>
	/// Auto here means the platform default chosen in f_Initialize: Patch on phones, EditorFolder
	/// elsewhere.
	/// </summary>
	public Target editorLoadTarget = Target.Auto;
	public Target phoneLoadTarget = Target.Auto;
	public MetaTarget metaEditorLoadTarget = MetaTarget.Auto;
	public MetaTarget metaPhoneLoadTarget = MetaTarget.Auto;
	private Target loadTarget = Target.Auto;
	private MetaTarget metaLoadTarget = MetaTarget.Auto;

	private Queue<LoadInfo> queueLoad = new Queue<LoadInfo>();
	private Dictionary<string, AssetCache> dicAssetCache = new Dictionary<string, AssetCache>();

	/// <summary>
	/// Starts at -1 so the first idle Update runs a cache check at once.
	/// </summary>
	private float checkCacheTime = -1f;

	private string spreadGoogleDriveKey;

    private string googleAuthToken;
    /// <summary>
    /// Unix time in seconds at which googleAuthToken expires; -1 when nothing is stored.
    /// </summary>
    private int googleAuthExpire = -1;

	/// <summary>
	/// Ensures the InitGoogleDrive job is queued once, whether from f_Initialize or from the first
	/// Google metadata request.
	/// </summary>
	private bool initGoogleDrive = false;

    /// <summary>
    /// One row of the master branch list; sheetlist_id names the spreadsheet that lists the
    /// per-table sheets.
    /// </summary>
    public class GoogleBranch
    {
        public string version;
        public string sheetlist_id;
        public string comment;

        public string Key
        {
			// Normalised the same way as masterDataVersion so the two compare equal, e.g. "1st
			// Release-2" becomes "1st_Release_2".
			get { return version.Replace(" ", "_").Replace("-", "_"); }
        }
    }

    private Dictionary<string, GoogleBranch> dicGoogleBranch = new Dictionary<string, GoogleBranch>();

	/// <summary>
	/// One row of the sheet list, keyed by csv name in dicGoogleDriveKey; key and gid address a
	/// spreadsheet tab for DebugGoogleSpread.
	/// </summary>
	public class GoogleKey
	{
		public string csv;
		public string key;
		public string gid;
        public string hash;
        public string csvkey;
		public string csvkey_client;
		public string name { get { return csv; } }
		/// <summary>
		/// Prefers csvkey_client and falls back to csvkey; DebugGoogleCsv uses the result as the
		/// Drive file id.
		/// </summary>
		public string csvAccessKey { get { return string.IsNullOrEmpty(csvkey_client) ? csvkey : csvkey_client; } }
	}

    private Dictionary<string, GoogleKey> dicGoogleDriveKey = new Dictionary<string, GoogleKey>();

	/// <summary>
	/// Other platforms get an empty folder, so their streaming bundle URLs end in "AssetBundles//".
	/// </summary>
	public static string PlatformFolder
	{
		get
		{
			switch (Application.platform)
			{
			case RuntimePlatform.Android: return PlatformFolder_Android;
            case RuntimePlatform.IPhonePlayer: return PlatformFolder_iOS;
			case RuntimePlatform.OSXEditor: return PlatformFolder_Mac;
			case RuntimePlatform.WindowsEditor: return PlatformFolder_Windows;
			default: return String.Empty;
			}
		}
	}

	private static string PlatformFolder_Android { get { return "Android"; } }
	private static string PlatformFolder_iOS { get { return "iOS"; } }
	private static string PlatformFolder_Mac { get { return "Mac"; } }
	private static string PlatformFolder_Windows { get { return "Windows"; } }

	public static string AssetBundleExt { get { return "abf"; } }
	public static string EditorAssetBundleFolder { get { return "Assets/AssetBundles/Prefabs/"; } }
    public static string PatchAssetFolder { get { return "AssetBundles/"; } }
	public static string StreamingAssetFolder { get { return "AssetBundles/"; } }

	public static string EditorMetaFolder { get { return "AssetBundles/_Meta/"; } }
	public static string PatchMetaFolder { get { return "Meta/"; } }
	public static string StreamingMetaFolder { get { return "Meta/"; } }

    public static string SpreadGoogleMasterKey { get { return "YOUR_MASTER_SPREADSHEET_ID"; } }
    public static string SpreadGoogleMasterGID { get { return "724062100"; } } // 固定

    public static string SpreadGoogleDriveKey { get { return "YOUR_SHEET_LIST_SPREADSHEET_ID"; } }

	public static string GoogleAuthClientID { get { return "YOUR_GOOGLE_OAUTH_CLIENT_ID"; } }

	public static string GoogleAuthSecret { get { return "YOUR_GOOGLE_OAUTH_CLIENT_SECRET"; } }

    /// <summary>
    /// PlayerPrefs keys that keep the access token, its expiry and the refresh token between
    /// sessions.
    /// </summary>
    public static string KeyGoogleToken { get { return "DebugGoogleToken"; } }

    public static string KeyGoogleExpire { get { return "DebugGoogleExpire"; } }

    public static string KeyGoogleRefresh { get { return "DebugGoogleRefresh"; } }

	public static string MetaAesPassword { get { return "YOUR_META_AES_PASSWORD"; } }
	

	/// <summary>
	/// An empty path is answered synchronously with null; every other request is queued and
	/// answered later from a coroutine. A null type means any UnityEngine.Object.
	/// </summary>
	public static void f_Load(string _path, Action<UnityEngine.Object> _callback, Type _type = null, Target _target = Target.Auto)
	{
		if (string.IsNullOrEmpty(_path))
		{
			Debug.LogWarning("asset load path empty.");
			_callback(null);
			return;
		}

		if (_type == null)
		{
			_type = typeof(UnityEngine.Object);
		}

		if (_target == Target.Auto)
		{
			_target = Instance.loadTarget;
		}

		Instance.f_PushLoadInfo(_path, _type, _callback, _target);
	}

	/// <summary>
	/// Unlike f_Load there is no empty-path check; the request is queued as given after Auto is
	/// resolved.
	/// </summary>
	public static void f_LoadMetaData(string _path, Action<byte[]> _callback, MetaTarget _target = MetaTarget.Auto)
	{
		if (_target == MetaTarget.Auto)
		{
			_target = Instance.metaLoadTarget;
		}
		
		Instance.f_PushLoadInfoMeta(_path, _callback, _target);
	}

	public static bool f_IsIndividualDir(string _path)
	{
		return IndividualDir.Contains(_path);
	}

    public static void f_OpenGoogleAuthWeb()
    {
		Instance.f_OpenGoogleAuth();
    }

    /// <summary>
    /// Takes the code the user copied from the page opened by f_OpenGoogleAuthWeb and reports
    /// through the callback whether the token exchange succeeded.
    /// </summary>
    public static void f_InitGoogleAuthToken(string _code, Action<bool> _callback)
    {
        Instance.StartCoroutine(Instance.f_GetGoogleAuthToken(_code, _callback));
    }

	/// <summary>
	/// Logs only whether a secret is present, never its value.
	/// </summary>
	private static string f_MaskSecret(string _value)
	{
		return string.IsNullOrEmpty(_value) ? String.Empty : "***";
	}

	private void Awake ()
	{
		f_Initialize();
	}

	/// <summary>
	/// Eviction runs only when nothing is loading and the queue is empty, so a bundle cannot be
	/// unloaded while a job may be reading it.
	/// </summary>
	private void Update ()
	{
		if (nowLoading == null && queueLoad.Any())
        {
            f_StartLoad();
        }
		else if (nowLoading == null)
        {
            f_ClearAssetCache();
        }
    }

    /// <summary>
    /// Runs from Awake, so the targets are resolved before any queued job starts; a request made
    /// before that would keep Auto.
    /// </summary>
    private void f_Initialize()
    {
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			loadTarget = phoneLoadTarget == Target.Auto ? Target.Patch : phoneLoadTarget;
			metaLoadTarget = metaPhoneLoadTarget == MetaTarget.Auto ? MetaTarget.Patch : metaPhoneLoadTarget;
			break;
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.WindowsEditor:
		default:
			// Any other platform takes the editor targets, so no load is left on Auto.
			loadTarget = editorLoadTarget == Target.Auto ? Target.EditorFolder : editorLoadTarget;
			metaLoadTarget = metaEditorLoadTarget == MetaTarget.Auto ? MetaTarget.EditorFolder : metaEditorLoadTarget;
			break;
        }

		// Fixes masterDataVersion, which the Google init job later searches for in the branch
		// list.
		f_Initialize_Setting();

        // Debug、スプレッドシートの場合は、Google認証の初期化
		if (metaLoadTarget == MetaTarget.DebugGoogleSpread || metaLoadTarget == MetaTarget.DebugGoogleCsv)
		{
			// Queued first, so it runs before any metadata request that needs dicGoogleDriveKey.
			Instance.f_PushLoadInfoSystem(LoadSystemType.InitGoogleDrive);
			initGoogleDrive = true;
        }
	}


    /// <summary>
    /// Returns the first row whose normalised Key equals _version, or null when no row matches,
    /// which the caller reports to the user.
    /// </summary>
    private GoogleBranch f_GetGoogleBranch(string _text, string _version)
    {
		Debug.Log(_text);
		
		List<object> tableList = MasterUtility.CsvToTableDict(_text);
		
		Debug.Log("search version[" + _version + "] count:" + tableList.Count);
		for (int idx = 0; idx < tableList.Count; idx++)
		{
			Dictionary<string, object> value = tableList[idx] as Dictionary<string, object>;

			var branch = MiniAccessor.f_GetClass<GoogleBranch>(value);
			
			if (_version.Equals(branch.Key))
			{
                return branch;
			}
		}
		return null;
	}

    /// <summary>
    /// Rows lacking a csv name, key or gid are skipped; a later row with the same name replaces an
    /// earlier one.
    /// </summary>
    private void f_ParseGoogleCSV(string _text, ref Dictionary<string, GoogleKey> _dicKey)
    {
		Debug.Log(_text);
		
		List<object> tableList = MasterUtility.CsvToTableDict(_text);
		
		Debug.Log("count:" + tableList.Count);
		for (int idx = 0; idx < tableList.Count; idx++)
		{
			Dictionary<string, object> value = tableList[idx] as Dictionary<string, object>;

			var info = MiniAccessor.f_GetClass<GoogleKey>(value);
			
			if (!string.IsNullOrEmpty(info.name) && !string.IsNullOrEmpty(info.key) && !string.IsNullOrEmpty(info.gid))
			{
                _dicKey[info.name] = info;
            }
		}
	}

	/// <summary>
	/// Loads the stored token, refreshes it when near expiry, downloads the master list, picks the
	/// branch for masterDataVersion, then downloads that branch's sheet list into
	/// dicGoogleDriveKey. Any failure stops here, leaving the table empty, so later Google metadata
	/// requests miss their lookup and get null.
	/// </summary>
	private IEnumerator f_InitializeGoogleSpread()
	{
		googleAuthToken = PlayerPrefs.GetString(KeyGoogleToken, String.Empty);
		
        googleAuthExpire = PlayerPrefs.GetInt(KeyGoogleExpire, -1);
		Debug.Log("f_InitializeGoogleSpread token[" + f_MaskSecret(googleAuthToken) + "] expire[" + PlayerData.f_ConvertDateTime(googleAuthExpire) + "](" + (googleAuthExpire - PlayerData.f_LocalUnixTime()) + ") refresh[" + f_MaskSecret(PlayerPrefs.GetString(KeyGoogleRefresh)) + "]");

        if (string.IsNullOrEmpty(googleAuthToken))
        {
            Debug.LogError("can't read token. please create new token.");
            
            GeneralRoot.systemMessage.OpenOk("認証エラー", "Spreadsheet読込が\n指定されていますが、\nGoogle認証が未設定です。\n\nタイトル左下の肉球から\n設定をお願いします。");
            yield break;
        }

        // Refreshes when the token expires within 300 seconds, e.g. expire 1000 and now 750: 1000
        // <= 1050, so it refreshes.
        if (googleAuthExpire <= PlayerData.f_LocalUnixTime() + 300)
        {
            yield return StartCoroutine(f_RefreshGoogleAuthToken());

            // Read back from PlayerPrefs; if the refresh failed, the previously stored token is
            // used and loading continues.
            googleAuthToken = PlayerPrefs.GetString(KeyGoogleToken, String.Empty);
        }

        dicGoogleBranch.Clear();

    	Debug.Log("********** f_InitializeGoogleDrive(Master List) **********");
        // Exports the master list tab as CSV, authorised by the access token in the query string.
        var _download = new WWW(Uri.EscapeUriString(string.Format("https://docs.google.com/feeds/download/spreadsheets/Export?key={0}&gid={1}&exportFormat=csv&access_token={2}", SpreadGoogleMasterKey, SpreadGoogleMasterGID, googleAuthToken)));

        while (!_download.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!String.IsNullOrEmpty(_download.error))
        {
            Debug.LogWarning("Google Key Error.\n" + _download.error);
            yield break;
        }

        var _branch = f_GetGoogleBranch(_download.text, masterDataVersion);
        if (_branch == null)
        {
            GeneralRoot.systemMessage.OpenOk("MasterDBエラー", "指定されたバージョン\n『" + masterDataVersion + "』\nが見つかりません。\n\n設定をご確認ください。");
            yield break;
        }

		spreadGoogleDriveKey = _branch.sheetlist_id;

        dicGoogleDriveKey.Clear();

        Debug.Log("********** f_InitializeGoogleDrive(Auth) **********");
        // Exports the branch's sheet list without a gid.
        _download = new WWW(Uri.EscapeUriString(string.Format("https://docs.google.com/feeds/download/spreadsheets/Export?key={0}&exportFormat=csv&access_token={1}", spreadGoogleDriveKey, googleAuthToken)));

        while (!_download.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!String.IsNullOrEmpty(_download.error))
        {
            Debug.LogWarning("Google Key Error.\n" + _download.error);
            yield break;
        }

        f_ParseGoogleCSV(_download.text, ref dicGoogleDriveKey);
    }

    /// <summary>
    /// Opens the browser consent page with the out-of-band redirect, so the user copies the shown
    /// code back into the game for f_InitGoogleAuthToken.
    /// </summary>
    private void f_OpenGoogleAuth()
    {
        var url = "https://accounts.google.com/o/oauth2/auth?";
        var optionList = new List<string>();

        optionList.Add("response_type=code");
        optionList.Add(string.Format("client_id={0}", GoogleAuthClientID));
        optionList.Add("redirect_uri=urn:ietf:wg:oauth:2.0:oob");
        optionList.Add("scope=https://www.googleapis.com/auth/drive");

        url += string.Join("&", optionList.ToArray());
        Debug.Log(Uri.EscapeUriString(url));
        Application.OpenURL(Uri.EscapeUriString(url));
    }

    /// <summary>
    /// Posts the authorization code to the token endpoint; on success the response is stored by
    /// f_SaveAuthToken before the callback gets true.
    /// </summary>
    private IEnumerator f_GetGoogleAuthToken(string _code, Action<bool> _callback)
    {
        Debug.Log("!!!!!!!!!!  Get Google Token  !!!!!!!!!!!!");
        
        WWWForm _form = new WWWForm();

        _form.AddField("code", _code);
        _form.AddField("client_id", GoogleAuthClientID);
        _form.AddField("client_secret", GoogleAuthSecret);
        _form.AddField("grant_type", "authorization_code");
        _form.AddField("redirect_uri", "urn:ietf:wg:oauth:2.0:oob");

        Dictionary<string, string> _header = new Dictionary<string, string>();
        _header["Content-Type"] = "application/x-www-form-urlencoded";

        WWW w = new WWW("https://accounts.google.com/o/oauth2/token", _form.data, _header);

        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!String.IsNullOrEmpty(w.error))
        {
            Debug.LogError(w.error);
			_callback(false);
            yield break;
        }

        f_SaveAuthToken(w.text);

		_callback(true);
	}

    /// <summary>
    /// Exchanges the stored refresh token for a new access token; on error the user is shown a
    /// dialog and PlayerPrefs keep their old values.
    /// </summary>
    private IEnumerator f_RefreshGoogleAuthToken()
    {
        var _refreshToken = PlayerPrefs.GetString(KeyGoogleRefresh, String.Empty);

        Debug.Log("!!!!!!!!!!  Refresh Google Token  !!!!!!!!!!!! refresh[" + f_MaskSecret(_refreshToken) + "]");

        WWWForm _form = new WWWForm();

        _form.AddField("client_id", GoogleAuthClientID);
        _form.AddField("client_secret", GoogleAuthSecret);
        _form.AddField("refresh_token", _refreshToken);
        _form.AddField("grant_type", "refresh_token");

        Dictionary<string, string> _header = new Dictionary<string, string>();
        _header["Content-Type"] = "application/x-www-form-urlencoded";
        
        WWW w = new WWW("https://accounts.google.com/o/oauth2/token", _form.data, _header);

        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!String.IsNullOrEmpty(w.error))
        {
            GeneralRoot.systemMessage.OpenOk("認証エラー", "Google認証の更新に\n失敗しました。\n\nタイトル左下の肉球から\n再設定をお願いします。", null);
            Debug.LogError(w.error);
            yield break;
        }

        f_SaveAuthToken(w.text);
    }

    /// <summary>
    /// Stores the token and its absolute expiry, e.g. expires_in 3600 at local time 1,000,000 gives
    /// 1,003,600.
    /// </summary>
    private void f_SaveAuthToken(string _json)
    {
        Debug.Log("f_SaveAuthToken");

        IDictionary param = MiniJSON.Json.Deserialize(_json) as IDictionary;

        googleAuthToken = MiniAccessor.f_GetValue<string>(param, "access_token");
        googleAuthExpire = (int)(MiniAccessor.f_GetValue<int>(param, "expires_in") + PlayerData.f_LocalUnixTime());
        
		PlayerPrefs.SetString(KeyGoogleToken, googleAuthToken);
        PlayerPrefs.SetInt(KeyGoogleExpire, googleAuthExpire);

        // refresh_tokenが返ってくるのは最初の１回だけなんだけど、失敗した場合とかに返ってくるらしく、キーが入っていたら上書きしてしまうデータ上にnullが格納されてしまうので
        if (MiniAccessor.f_IsExist(param, "refresh_token"))
        {
            PlayerPrefs.SetString(KeyGoogleRefresh, MiniAccessor.f_GetValue<string>(param, "refresh_token"));
        }
        Debug.Log("token[" + f_MaskSecret(googleAuthToken) + "] expire[" + googleAuthExpire + "] refresh[" + f_MaskSecret(PlayerPrefs.GetString(KeyGoogleRefresh)) + "]");
    }

	/// <summary>
	/// Takes the next job and picks its coroutine by runtime type; anything that is neither asset
	/// nor meta is treated as a system job.
	/// </summary>
	private void f_StartLoad ()
	{
		nowLoading = f_PopLoadInfo();
		if (nowLoading == null)
		{
			return ;
		}

		if (nowLoading is LoadAsset)
		{
			StartCoroutine(f_StartLoad_Asset());
		}
		else if (nowLoading is LoadMeta)
		{
			StartCoroutine(f_StartLoad_Meta());
		}
		else // if is LoadSystem
		{
			StartCoroutine(f_StartLoad_System());
		}
	}

	/// <summary>
	/// Patch first asks PatchManager for the bundle file and then reads it; EditorFolder answers
	/// synchronously; Streaming reads bundled files. nowLoading is cleared only after the chosen
	/// branch finishes.
	/// </summary>
	private IEnumerator f_StartLoad_Asset()
	{
		LoadAsset _assetLoading = nowLoading as LoadAsset;
		
		switch (_assetLoading.target)
		{
			case Target.Patch:
				AssetSetting _setting = f_GetAssetSetting(_assetLoading.target, nowLoading.path);
                yield return StartCoroutine(f_CheckAndDownloadPatch(_setting.patchName));
                yield return StartCoroutine(f_GetAsset_AssetBundles(_assetLoading, _setting));
			break;
			case Target.EditorFolder:
				f_GetAsset_Local(_assetLoading);
			break;
			case Target.Streaming:
                var _streamingSetting = f_GetAssetSetting(_assetLoading.target, nowLoading.path);
                if (Application.platform == RuntimePlatform.Android)
                {
                    _streamingSetting.androidStreaming = true;
                }
                yield return StartCoroutine(f_GetAsset_AssetBundles(_assetLoading, _streamingSetting));
			break;
		}

		nowLoading = null;
	}

	private IEnumerator f_StartLoad_Meta()
	{
		LoadMeta _metaLoading = nowLoading as LoadMeta;

		// The work starts one frame after the job is taken.
		yield return null;

		switch (_metaLoading.metaTarget)
		{
            case MetaTarget.Patch:
                {
                    // PatchManager gets the relative name, while the read uses a file: URL inside
                    // PatchManager.PatchFolder.
                    var _patchFile = string.Format("{0}{1}", PatchMetaFolder, _metaLoading.path);
                    yield return StartCoroutine(f_CheckAndDownloadPatch(_patchFile));
					
                    var _path = string.Format("file:{0}{1}{2}", PatchManager.PatchFolder, PatchMetaFolder, _metaLoading.path);
                    yield return StartCoroutine(f_GetMetaData(_metaLoading, _path));
                }
				break;
            case MetaTarget.EditorFolder:
					var _editorPath = string.Format("file:{0}/{1}{2}", Application.dataPath, EditorMetaFolder, _metaLoading.path);
					yield return StartCoroutine(f_GetMetaData(_metaLoading, _editorPath));
				break;
			case MetaTarget.Streaming:
				string _streamingPath = String.Empty;
				if (Application.platform == RuntimePlatform.Android)
				{
					_streamingPath = string.Format("{0}/{1}{2}", Application.streamingAssetsPath, StreamingMetaFolder, _metaLoading.path);
				}
				else
				{
					_streamingPath = string.Format("file:{0}/{1}{2}", Application.streamingAssetsPath, StreamingMetaFolder, _metaLoading.path);
					_streamingPath = Uri.EscapeUriString(_streamingPath);
				}
				yield return StartCoroutine(f_GetMetaData(_metaLoading, _streamingPath));
				break;
			case MetaTarget.DebugWeb:
				// Only the file name is appended to the server URL, e.g. "Master/item.csv" becomes
				// metaConnectURL + "item.csv".
				string webURL = string.Format("{0}{1}", NetworkManager.metaConnectURL, System.IO.Path.GetFileName(_metaLoading.path));
				yield return StartCoroutine(f_GetMetaData(_metaLoading, Uri.EscapeUriString(webURL)));
				break;
			case MetaTarget.DebugGoogleSpread:
                Debug.LogWarning("load google spread:" + _metaLoading.path);
                {
					GoogleKey info;
                    // The request path is looked up as the sheet's csv name; a miss answers the
                    // callback with null without any download.
                    if (dicGoogleDriveKey.TryGetValue(_metaLoading.path, out info))
                    {
                        var _path = string.Format("https://docs.google.com/feeds/download/spreadsheets/Export?key={0}&gid={1}&exportFormat=csv&access_token={2}", info.key, info.gid, googleAuthToken);
                        _path = Uri.EscapeUriString(_path);

                        yield return StartCoroutine(f_GetMetaData(_metaLoading, _path));
                    }
                    else
                    {
                        f_Callback(_metaLoading.metaCallback, (byte[])null);
                    }
                }
                break;
			case MetaTarget.DebugGoogleCsv:
				GoogleKey key;
				if (dicGoogleDriveKey.TryGetValue(_metaLoading.path, out key))
				{
					Debug.Log("load google csv:" + _metaLoading.path);
					Dictionary<string, string> _dicHeader = new Dictionary<string, string>();
					// The Drive request is authorised by a Bearer header, and alt=media asks for
					// the file content rather than its metadata.
					_dicHeader["Authorization"] = string.Format("Bearer {0}", googleAuthToken);

					var _path = string.Format("https://www.googleapis.com/drive/v2/files/{0}?alt=media", key.csvAccessKey);
					yield return StartCoroutine(f_GetMetaData(_metaLoading, _path, _dicHeader));
				}
				else
				{
					f_Callback(_metaLoading.metaCallback, (byte[])null);
				}
				break;
        }
        nowLoading = null;
	}

	private IEnumerator f_StartLoad_System()
	{
		LoadSystem _systemLoading = nowLoading as LoadSystem;

		yield return null;

		switch (_systemLoading.loadType)
		{
		case LoadSystemType.InitGoogleDrive:
			yield return StartCoroutine(f_InitializeGoogleSpread());
			break;
		}

		nowLoading = null;
	}

    /// <summary>
    /// Bundles are cached by fileName, so several assets from one bundle share a single download.
    /// Download errors and unreadable bundles answer the callback with null and cache nothing.
    /// </summary>
    private IEnumerator f_GetAsset_AssetBundles(LoadAsset _info, AssetSetting _setting)
	{
		AssetBundle _assetBundle = null;

		if (!dicAssetCache.ContainsKey(_setting.fileName))
		{
			Debug.Log("load asset[" + _setting.fileName + "]");
			WWW _download = new WWW(_setting.fileURL);
	
			while (!_download.isDone)
			{
				yield return new WaitForEndOfFrame();
			}
	
			if (!String.IsNullOrEmpty(_download.error))
			{
				Debug.Log("f_GetAsset_AssetBundles error\n" + _download.error);
				_download.Dispose();
				f_Callback(_info.callback, (UnityEngine.Object)null);
				yield break;
			}
	
			_assetBundle = _download.assetBundle;
			if (_assetBundle == null)
			{
				_download.Dispose();
				f_Callback(_info.callback, (UnityEngine.Object)null);
				yield break;
			}
	
			dicAssetCache[_setting.fileName] = new AssetCache(_assetBundle);
			_download.Dispose();
		}
		else
		{
			AssetCache _cache = dicAssetCache[_setting.fileName];
			_assetBundle = _cache.GetAssetBundle();
		}
		UnityEngine.Object _object = null;
		// An empty asset name takes the bundle's main asset; otherwise the named asset of the
		// requested type is loaded.
		if (string.IsNullOrEmpty(_setting.assetName))
		{
			_object = _assetBundle.mainAsset;
		}
		else
		{
			_object = _assetBundle.LoadAsset(_setting.assetName, _info.type);
		}
		
		f_Callback(_info.callback, _object);
	}

	private bool f_GetAsset_Local(LoadAsset _info)
	{
		// The editor folder is read only through the editor's asset database, so outside it the
		// caller is answered with null, as for a missing bundle.
		f_Callback(_info.callback, (UnityEngine.Object)null);
		return (true);
	}

	/// <summary>
	/// Downloads one metadata file, optionally with headers, and hands its bytes to the request's
	/// callback; errors give null except for the Google busy case.
	/// </summary>
	private IEnumerator f_GetMetaData(LoadMeta _info, string _path, Dictionary<string, string> _dicHeader = null)
	{
		float _start = Time.fixedTime;

		Debug.Log("Load Meta[" + _info.path + "]");

		WWW _download = null;
		if (_dicHeader == null)
		{
			_download = new WWW(_path);
		}
		else
		{
			_download = new WWW(_path, null, _dicHeader);
		}

		while (!_download.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

        bool _retrySpread = false;
		if (!String.IsNullOrEmpty(_download.error))
		{
			Debug.LogError("f_GetMetaData error\n" + _download.error);
            if (_info.metaTarget == MetaTarget.DebugGoogleSpread)
            {
                string _contentType = String.Empty;
                // A DebugGoogleSpread error counts as Google being busy only when a .csv path gets
                // an HTML page with no Content-Disposition header.
                if (_download.responseHeaders.TryGetValue("CONTENT-TYPE", out _contentType) && !_download.responseHeaders.ContainsKey("CONTENT-DISPOSITION") && _info.path.Contains(".csv") && _contentType.Equals("text/html; charset=utf-8"))
                {
                    _retrySpread = true;
                }
            }
            if (!_retrySpread)
            {
				_download.Dispose();
                f_Callback(_info.metaCallback, (byte[])null);
                yield break;
            }
        }

        // A busy request is re-enqueued up to five times, behind any jobs already waiting. On the
        // sixth busy response it falls through, and its bytes are passed on like a normal result.
        if (_info.metaTarget == MetaTarget.DebugGoogleSpread && _retrySpread)
        {
            Debug.Log(_download.text);
            _info.retryCount++;
            if (_info.retryCount <= 5)
            {
                Debug.LogError("Google busy error! path[" + _info.path + "] Retry(" + _info.retryCount + ") add last...");
				// From the third retry on it waits retryCount seconds first (3, 4, then 5) while
				// still holding nowLoading, so the whole queue pauses.
				if (_info.retryCount >= 3)
				{
					Debug.Log("Retry wait " + _info.retryCount + " sec..");
					yield return new WaitForSeconds(_info.retryCount);
				}

				queueLoad.Enqueue(_info);

				_download.Dispose();
                yield break;
            }
        }

		// Decryption comes before decompression, the reverse of how such data is packed.
		if (dataCompressEncrypt)
		{
			if (_info.metaTarget == MetaTarget.Streaming || _info.metaTarget == MetaTarget.Patch)
			{
				byte[] _decode = DataConverter.f_DecodeAesFromMemory(_download.bytes, MetaAesPassword);
				byte[] _decompress = DataConverter.f_DecompressLz4FromMemoryUnwrap(_decode);
				f_Callback(_info.metaCallback, _decompress);
			}
			else
			{
				Debug.Log(_download.text);
				f_Callback(_info.metaCallback, _download.bytes);
			}
		}
		else
		{
			Debug.Log(_download.text);
			f_Callback(_info.metaCallback, _download.bytes);
		}

		_download.Dispose();

		// The logged duration is measured in fixed time.
		float _end = Time.fixedTime;
		Debug.Log("End Load Meta time(" + (_end - _start) + ")");
	}

    /// <summary>
    /// Waits until PatchManager calls back; its bool result is ignored, so the read that follows
    /// runs either way and reports its own error.
    /// </summary>
    private IEnumerator f_CheckAndDownloadPatch(string _file)
    {
        bool _wait = true;

        PatchManager.f_StartPatchFile(new string[] { _file }, (_b) => { _wait = false; });

        while (_wait)
        {
            yield return new WaitForEndOfFrame();
        }
    }

	/// <summary>
	/// Drops directory and extension, e.g. "Cat01.prefab" gives "Cat01".
	/// </summary>
	private string f_GetAssetName(string _name)
	{
		return System.IO.Path.GetFileNameWithoutExtension(_name);
	}

	/// <summary>
	/// Builds bundle locations for Patch and Streaming and returns null for other targets.
	/// "Tamaneko/Cat01" is in IndividualDir, giving "Tamaneko/cat01.abf" and asset "Cat01".
	/// "Shooting/Enemy/Foo" is not listed, giving "Shooting/enemy.abf" and asset "Foo".
	/// </summary>
	private AssetSetting f_GetAssetSetting(Target _target, string _path)
	{
		string _baseURL = String.Empty;

		if (_target == Target.Patch)
		{
			_baseURL = string.Format("file:{0}{1}", PatchManager.PatchFolder, PatchAssetFolder);
		}
		else if (_target == Target.Streaming)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				_baseURL = string.Format("{0}/{1}{2}/", Application.streamingAssetsPath, StreamingAssetFolder, PlatformFolder);
			}
			else
			{
				_baseURL = string.Format("file:{0}/{1}{2}/", Application.streamingAssetsPath, StreamingAssetFolder, PlatformFolder);
			}
		}
		else
		{
			return (null);
		}

		string _dirname = System.IO.Path.GetDirectoryName(_path);
		string _basename = f_GetAssetName(System.IO.Path.GetFileName(_path));

		var _ret = new AssetSetting();

		if (f_IsIndividualDir("Prefabs/" + _dirname))
		{
			_ret.fileName = string.Format("{0}{1}/{2}.{3}", _baseURL, _dirname, _basename.ToLower(), AssetBundleExt);
			_ret.assetName = _basename;
            _ret.patchName = string.Format("{0}{1}/{2}.{3}", PatchAssetFolder, _dirname, _basename.ToLower(), AssetBundleExt);
		}
		else
		{
			string _pdn1 = System.IO.Path.GetDirectoryName(_dirname);
			string _pbn1 = System.IO.Path.GetFileName(_dirname);

			_ret.fileName = string.Format("{0}{1}/{2}.{3}", _baseURL, _pdn1, _pbn1.ToLower(), AssetBundleExt);
			_ret.assetName = _basename;
            _ret.patchName = string.Format("{0}{1}/{2}.{3}", PatchAssetFolder, _pdn1, _pbn1.ToLower(), AssetBundleExt);
		}
		Debug.Log("Target["+_target+"] Path["+_path+"] Settig["+_ret.fileName+"] ["+_ret.assetName+"]");
		return (_ret);
	}

	/// <summary>
	/// A null callback is dropped, so callers may queue fire-and-forget loads.
	/// </summary>
	private void f_Callback<T>(Action<T> _callback, T _obj)
	{
		if (_callback == null)
		{
			return ;
		}

		_callback(_obj);
	}
	
	private void f_PushLoadInfo(string _path, Type _type, Action<UnityEngine.Object> _callback, Target _target)
	{
		LoadAsset _info = new LoadAsset();
		_info.path = _path;
		_info.type = _type;
		_info.callback = _callback;
		_info.target = _target; 
		queueLoad.Enqueue(_info);
	}

	private void f_PushLoadInfoMeta(string _path, Action<byte[]> _callback, MetaTarget _target)
	{
		// The first Google metadata request queues the init job ahead of itself when f_Initialize
		// did not.
		if (_target == MetaTarget.DebugGoogleSpread || _target == MetaTarget.DebugGoogleCsv)
		{
			if (!Instance.initGoogleDrive)
			{
				Instance.f_PushLoadInfoSystem(LoadSystemType.InitGoogleDrive);
				Instance.initGoogleDrive = true;
			}
		}

		LoadMeta _info = new LoadMeta();
		_info.path = _path;
		_info.metaCallback = _callback;
		_info.metaTarget = _target;
        _info.retryCount = 0;
        
        queueLoad.Enqueue(_info);
	}

	private void f_PushLoadInfoSystem(LoadSystemType _type)
	{
		var _info = new LoadSystem();
		_info.loadType = _type;
		queueLoad.Enqueue(_info);
	}

	/// <summary>
	/// Returns null on an empty queue, which f_StartLoad treats as nothing to do.
	/// </summary>
	private LoadInfo f_PopLoadInfo()
	{
		if (queueLoad.Any())
		{
			return queueLoad.Dequeue();
		}
		return null;
	}

	/// <summary>
	/// At fixed time 400 the threshold is 220, and bundles last accessed before 220 are unloaded.
	/// Unload(false) keeps objects already loaded from them. Keys are copied first because removing
	/// entries while enumerating the dictionary would throw.
	/// </summary>
	private void f_ClearAssetCache()
	{
		if (checkCacheTime > Time.fixedTime)
		{
			return;
		}

		float _checkTime = Time.fixedTime - cacheClearTime;
		
		var _removeList = new List<string>(dicAssetCache.Keys);
		
        foreach (string _go in _removeList)
		{
			AssetCache _cache = dicAssetCache[_go];
			if (_cache.lastAccess < _checkTime)
			{
				Debug.Log("Remove Cache[" + _go + "]");
				_cache.assetBundle.Unload(false);
				dicAssetCache.Remove(_go);
            }
		}
        
		checkCacheTime = Time.fixedTime + cacheCheckSpan;
	}

	/// <summary>
	/// Returns the normalised version that the branch lookup searched for.
	/// </summary>
	public string f_GetGoogleSpreadVersion()
	{
		return masterDataVersion;
	}

	/// <summary>
	/// Resolves the master data version in priority order, so a saved player selection overrides
	/// both inspector fields.
	/// </summary>
	private void f_Initialize_Setting()
	{
		string version = SaveData.f_GetString("PlayerSelectGoogleSpreadVersion", null);
		if (String.IsNullOrEmpty(version))
		{
			version = masterDataDirect; // Direct
		}

		if (String.IsNullOrEmpty(version))
		{
			version = masterDataBranch.ToString(); // Develop
		}

		// 半角スペースとハイフンは'_'に置き換え
		masterDataVersion = version.Replace(" ", "_").Replace("-", "_");
	}
}
