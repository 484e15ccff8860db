/*
 * Defines two scene singletons holding runtime state. TourCtx holds a stage id to jump to (-1
 * after reset) and the latest end-shooting, skip-shooting and treasure-box responses; all four are
 * cleared together by f_Reset, and each is replaced only by its own setter. UserData holds app
 * version information and the account credentials. On Awake it derives the account file path,
 * loads any saved credentials and reads version data from the Android side. On Start it subscribes
 * to the user-entry and transfer responses to pick up new credentials, and f_SaveAccount writes
 * them back, encrypted with a fresh random key.
 */
using UnityEngine;

public class TourCtx : Singleton<TourCtx>
{
    /// <summary>
    /// -1 is the value after f_Reset; f_SetJump stores any int without checking it.
    /// </summary>
    int jumpStage = -1;
    ProtocolQuest.RecvEndShooting recvEndShooting;
    ProtocolQuest.RecvSkipShooting recvSkipShooting;
    ProtocolItem.RecvGetTreasureBox recvGetTreasureBox;

    public static int jumpStageID
    {
        get { return Instance.jumpStage; }
    }

    public static ProtocolQuest.RecvEndShooting endShooting
    {
        get { return Instance.recvEndShooting; }
    }

    public static ProtocolQuest.RecvSkipShooting skipShooting
    {
        get { return Instance.recvSkipShooting; }
    }

    public static ProtocolItem.RecvGetTreasureBox getTreasureBox
    {
        get { return Instance.recvGetTreasureBox; }
    }

    /// <summary>
    /// Starts each instance from the reset state.
    /// </summary>
    void Awake()
    {
        f_Reset();
    }

    /// <summary>
    /// Static and routed through Instance, so any caller clears the singleton's state whichever
    /// object makes the call.
    /// </summary>
    public static void f_Reset()
    {
        Instance.jumpStage = -1;
        Instance.recvEndShooting = null;
        Instance.recvSkipShooting = null;
        Instance.recvGetTreasureBox = null;
    }

    public static void f_SetEndShooting(ProtocolQuest.RecvEndShooting _recvEndShooting)
    {
        Instance.recvEndShooting = _recvEndShooting;
    }

    public static void f_SetJump(int _stageID)
    {
        Instance.jumpStage = _stageID;
        Debug.Log(string.Format("Set Jump Stage ID : {0}", Instance.jumpStage));
    }

    public static void f_SetSkipShooting(ProtocolQuest.RecvSkipShooting _recvSkipShooting)
    {
        Instance.recvSkipShooting = _recvSkipShooting;
    }

    public static void f_SetGetTreasureBox(ProtocolItem.RecvGetTreasureBox _recvGetTreasureBox)
    {
        Instance.recvGetTreasureBox = _recvGetTreasureBox;
    }
}

public class UserData : Singleton<UserData>
{
    /// <summary>
    /// Only the MD5 of this name is used, passed to f_GetLocalSavePath to form the file path.
    /// </summary>
    const string AccountFile = ".uuid.bradelin.a1";

    // Applicationバージョン
    public string appVersion = "0.01";

    // Applicationビルドバージョン
    public string buildVersion = "1";

    // BundleID
    public string bundleIdentifier = "com.example.tamaneko";

    // iOSのアプリケーション番号
    public string iOSAppNumber = "YOUR_IOS_APP_NUMBER";

    // ビルド時刻
    string buildTime = string.Empty;

    /// <summary>
    /// Static views of instance fields. appVersion, buildVersion, bundleIdentifier and buildTime
    /// are overwritten during Awake, so values set in the inspector are seen only before that.
    /// </summary>
    public static string localAppVersion { get { return Instance.appVersion; } }
    public static string localBuildVersion { get { return Instance.buildVersion; } }
    public static string serviceID { get { return Instance.bundleIdentifier; } }
    public static string appTime { get { return Instance.buildTime; } }
    public static string appNumber { get { return Instance.iOSAppNumber; } }

    /// <summary>
    /// Credentials live in static auto-properties rather than on the instance. They are set by
    /// loading the file, by the network callbacks, or by any caller, and they outlive a recreated
    /// instance.
    /// </summary>
    public static string accountID { get; set; }
    public static string accountPassword { get; set; }
    public static string encryptKey { get; set; }
    public static string deviceUniqueID { get; set; }

    private string uuidFile { get; set; }

    /// <summary>
    /// Both fields must be non-empty: an id of "abc" with an empty password gives false. encryptKey
    /// is not checked.
    /// </summary>
    public static bool f_ExistAccount()
    {
        return !(string.IsNullOrEmpty(accountID) || string.IsNullOrEmpty(accountPassword));
    }

    public static bool f_SaveAccount(bool _force = false)
    {
        return Instance.f_SaveAccountFile(_force);
    }

    void Awake()
    {
        f_Initialize();
    }
    void Start()
    {
        NetworkManager.f_RegisterCallback( ProtocolLogin.MsgType_UserEntry, this.f_RecvCallback_Register );
        NetworkManager.f_RegisterCallback( ProtocolLogin.MsgType_Transfer, this.f_RecvCallback_Transfer );
    }

    void f_Initialize()
    {
        // uuidFile must be set before f_LoadAccountFile runs, because that method reads it.
        uuidFile = SystemRoot.f_GetLocalSavePath( DataConverter.f_GetMD5( AccountFile ) );
        f_LoadAccountFile();
        // Replaces the inspector values with the player's build settings.
        buildVersion = UnityEngine.Application.version;
        bundleIdentifier = UnityEngine.Application.bundleIdentifier;
        f_AndroidInitialize();
    }


    /// <summary>
    /// Calls a Java helper with the current Android activity to fetch the app version and build
    /// time; language and country are only logged.
    /// </summary>
    void f_AndroidInitialize()
    {
        using( var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
        using ( var activity = player.GetStatic<AndroidJavaObject>("currentActivity") )
        using ( var appInfo = new AndroidJavaClass("jp.battleship.moriappinfo.AppInfo") )
        {
            appVersion = appInfo.CallStatic<string>("f_GetAppVersion", activity);
            Debug.Log("Application Version[" + appVersion + "]");
            buildTime = appInfo.CallStatic<string>("f_GetApplicationTime", activity);
            Debug.Log("Build Time[" + buildTime + "]");
            var localLanguage = appInfo.CallStatic<string>("f_GetLocaleLanguage");
            var countryIso = appInfo.CallStatic<string>("f_GetCountryIso", activity);
            Debug.Log("Language[" + localLanguage + "] ISO[" + countryIso + "]");
        }
    }


    bool f_SaveAccountFile(bool _force)
    {
        if (f_ExistAccount() == false)
        {
            Debug.LogWarning("not exist account. account[" + accountID + "]");
            return false;
        }

        // 乱数
        var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
        // Sixteen bytes each, an AES-128 key and one AES block for the IV. Both are new on every
        // save, so each write produces different ciphertext.
        byte[] key = new byte[16];
        byte[] iv = new byte[16];
        rng.GetBytes(key);
        rng.GetBytes(iv);

        // Without _force, an existing file blocks the save and returns false; with _force, the
        // file is overwritten.
        if (!_force && System.IO.File.Exists(uuidFile))
        {
            Debug.LogError("exist account!");
            return false;
        }

        // Five lines in a fixed order: the encrypted account id, password and encryptKey, then the
        // key and IV as hex. f_LoadAccountFile reads them back by these positions.
        var text = new string[]
        {
            DataConverter.f_ByteToHex(DataConverter.f_EncodeAesFromMemory(System.Text.Encoding.UTF8.GetBytes(accountID), key, iv), true),
            DataConverter.f_ByteToHex(DataConverter.f_EncodeAesFromMemory(System.Text.Encoding.UTF8.GetBytes(accountPassword), key, iv), true),
            DataConverter.f_ByteToHex(DataConverter.f_EncodeAesFromMemory(System.Text.Encoding.UTF8.GetBytes(encryptKey), key, iv), true),
            DataConverter.f_ByteToHex(key, true),
            DataConverter.f_ByteToHex(iv, true)
        };

        

        // Lines are joined with '\n' to match the Split('\n') in f_LoadAccountFile; the result of
        // the write is returned.
        return SaveData.f_WriteFile(uuidFile, string.Join("\n", text));
    }

    bool f_LoadAccountFile()
    {
        // Clears all three fields first, so a missing or short file leaves them empty and
        // f_ExistAccount false.
        accountID = accountPassword = encryptKey = string.Empty;
        if (System.IO.File.Exists(uuidFile) == false)
        {
            return false;
        }

        var text = SaveData.f_ReadFile(uuidFile);
        var texts = text.Split('\n');
        // Fewer than five lines cannot hold the layout written by f_SaveAccountFile, so the
        // credentials stay empty.
        if (texts.Length < 5)
        {
            return false;
        }
        // The key and IV are passed on as hex text, while the ciphertext lines go through
        // f_HexToByte first.
        var key = texts[3];
        var iv = texts[4];

        accountID = System.Text.Encoding.UTF8.GetString(DataConverter.f_DecodeAesFromMemory(DataConverter.f_HexToByte(texts[0]), key, iv));
        accountPassword = System.Text.Encoding.UTF8.GetString(DataConverter.f_DecodeAesFromMemory(DataConverter.f_HexToByte(texts[1]), key, iv));
        encryptKey = System.Text.Encoding.UTF8.GetString(DataConverter.f_DecodeAesFromMemory(DataConverter.f_HexToByte(texts[2]), key, iv));

        return true;
    }

    void f_RecvCallback_Register( Protocol.NetworkRecvData _recv )
    {
        var recv = _recv as ProtocolLogin.RecvUserEntry;

        // The credentials are held in memory only; they reach the file only when f_SaveAccount is
        // called.
        if ( recv.apiSuccess )
        {
            accountID = recv.accountID;
            accountPassword = recv.password;
        }
    }

    void f_RecvCallback_Transfer( Protocol.NetworkRecvData _recv )
    {
        var recv = _recv as ProtocolLogin.RecvTransfer;

        // A transfer needs both apiSuccess and a SUCCESS login status before the received
        // credentials replace the current ones.
        if ( recv.apiSuccess && recv.result == (int)ProtocolLogin.LoginStatus.SUCCESS )
        {
            accountID = recv.accountID;
            accountPassword = recv.password;
        }
    }
}
