/*
 * Runs the title scene. A version check picks a processing mode, which shows a maintenance, update
 * or agreement dialog or plays the opening movie and then the title. Pressing start sets nowStatus
 * to Login. Update then walks a per-frame chain through login, patch, master data, player data,
 * payment, notices and a scenario check, then changes to the Tutorial or World scene. Each step
 * sets Waiting while its asynchronous call runs. Its callback either advances the status or calls
 * f_LoginError, which resets to None and shows the title again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// タイトルシーン.
public class SceneTitle : SceneMain
{
    /// <summary>
    /// Save-data key for the agreement version last accepted. f_Callback_CheckVersion compares the
    /// server's value against it. It is written on agreement Yes and after a successful account
    /// transfer.
    /// </summary>
    private const string KeyAgreementVersion = "KeyAgreementVersion";
    /// <summary>
    /// Only the presence of this key is tested, in f_CallbackAgreement. Its value is the local Unix
    /// time when it was written, cast to int.
    /// </summary>
    private const string KeyFirstPlay = "KeyFirstPlay";

    // シーンモード.
    public enum SceneMode
    {
        /// <summary>
        /// Compared against SceneMain.integer in f_OnStartScene. Only Maintenance gets its own
        /// branch; every other value takes the normal version-check path.
        /// </summary>
        Normal = 1,							// 正常時.
        ChangeDay = 3,                      // 日が変わった.
        SessionLost = -10,					// セッションロスト.
        Maintenance = -11,					// エラー返し用のメンテナンスモード.
    }

    // 処理状態.
    private enum ProcMode
    {
        /// <summary>
        /// Set from the version check result, or forced to Maintenance by the scene mode.
        /// f_InitTitle switches on it to pick a dialog or the opening movie.
        /// </summary>
        Normal,								// 正常時.
        Maintenance,						// メンテナンス中.
        AppUpdate,							// アップデート必要.
        Agreement,							// 規約変更.
    }

    // タイトルシーンモード
    private enum TitleStatus
    {
        /// <summary>
        /// f_TitleProc dispatches only Login through ChangeScene, and None and Waiting leave it
        /// idle. None is the resting state in which f_StartLogin accepts the start button.
        /// </summary>
        CheckVersion,
        Agreement,
        Title,
        Login,                  // ログイン
        Patch,                  // パッチ
        MasterDB,               // マスターデータ取得
        PlayerData,             // プレイヤーデータ取得
        Payment,                // 課金初期化
        Remained,               // お知らせ取得
        Other,                  // その他。シナリオチェック等
        Tutorial,               // シナリオ再生チェック
        ChangeScene,            // シーン移動チェック
        None,
        Waiting,                // 処理待機
    }

    [SerializeField, Header("Debug")]
    public bool useDebug = true;

    //================================================================================
    // 変数(SerializeField)
    //================================================================================
    // タイトル.
    [SerializeField]
    public GameObject objectTitle = null;
    [SerializeField]
    public GameObject objectProgress = null;
    [SerializeField]
    public GameObject objectButtons = null;
    [SerializeField]
    public GameObject objectLogo = null;
    [SerializeField]
    public Text textVersion = null;
    [SerializeField]
    public Text textLoginProgress = null;
    
    [SerializeField,Header("Popup")]
    public PopupBase popupRoot = null;
    [SerializeField,Header("Dialog")]
    public DialogBackdrop backdrop = null;
    [SerializeField]
    public DialogAgreementWeb dialogAgreement = null;
    [SerializeField]
    public DialogOk dialogAppUpdate = null;
    [SerializeField]
    public DialogYesNo dialogAccountTransfer = null;
    [SerializeField]
    public DialogMaintenanceInfo dialogMaintenance = null;
    [SerializeField]
    public DialogMessage dialogMessageYesNo = null;
    [SerializeField]
    public DialogMessage dialogMessageOk = null;
    
    [SerializeField]
    public TitleDebugMenu debugMenu = null;

    //================================================================================
    // 変数(Private)
    //================================================================================
    // ステータス
    private TitleStatus nowStatus = TitleStatus.None;
    private ProcMode procMode;

    /// <summary>
    /// While false, each f_PatchProgress call shows the progress object and looks its widgets up
    /// again.
    /// </summary>
    private bool dispProgress;
    private Slider sliderProgress;
    private Extra.UI.ImageValue valueProgressNow;
    private Extra.UI.ImageValue valueProgressMax;
    /// <summary>
    /// Makes f_ShowTitle start the title BGM only once per title display. f_PlayOpeningMovie clears
    /// it when it stops the BGM, so the title restarts it afterwards.
    /// </summary>
    private bool playBGM;
    private bool initScene;

    //================================================================================
    // 関数(virtual)
    //================================================================================

    // 初期化・開始.
    public override void f_OnInitializeScene()
    {
        // Reset so that the first f_ShowTitle starts the BGM.
        this.playBGM = false;
        GeneralRoot.hud.display = false;

        this.textVersion.text = string.Empty;
        this.textLoginProgress.text = string.Empty;

        // Any running scenario is aborted and this scene's popup root is registered before
        // anything here opens popups. f_OnDestroyScene unregisters the same root.
        GeneralRoot.tutorial.AbortScenario();
        GeneralRoot.popup.Register(this.popupRoot);
        GeneralRoot.popup.Root("TitleRoot");

        this.debugMenu.gameObject.SetActive(false);

        // Cleared by the load-wait callback below once TipsDB, GameDB and the DBs imported on awake
        // report they are no longer loading.
        this.initializing = true;

        // Only TipsDB and GameDB are imported here. The importOnAwake databases are added to the
        // wait list but not imported, so the wait covers loads they already started.
        List<MasterDB> listLoadDB = new List<MasterDB>();
        {
            // チップデータはここで読み込み
            TipsDB.Instance.Import();
            listLoadDB.Add(TipsDB.Instance);

            // ゲームデータ読み込み
            GameDB.Instance.Import();
            listLoadDB.Add(GameDB.Instance);

            // 起動時に読み込むデータ(importOnAwake)も待つ
            foreach(MasterDB db in FindObjectsOfType<MasterDB>())
            {
                if(db.importOnAwake)
                {
                    listLoadDB.Add(db);
                }
            }
        }

        //ロード終了待機
        StartCoroutine(this.f_WaitMasterDBLoading(listLoadDB, () =>
            {
                this.initializing = false;
            }));
    }

    // 開始時処理.
    public override void f_OnReadyScene()
    {
        GeneralRoot.foreground.f_Tips(false);
        AudioManager.f_StopBGM("BGM0", 1.0f);
    }
    
    // 開始時処理.
    public override void f_OnStartScene()
    {
        // SceneMode.Maintenance arrives when this scene is entered as an error fallback. The
        // version check is then skipped, and f_InitTitle shows the maintenance dialog straight
        // away.
        switch(SceneMain.integer)
        {
        // エラー時のメンテナンスモード.(自動で検出).
        case (int)SceneMode.Maintenance:
            GeneralRoot.foreground.f_NowLoading(false, 250, -550);
            procMode = ProcMode.Maintenance;

            GeneralRoot.background.display = true;
            this.objectButtons.SetActive(false);
            this.objectTitle.SetActive(false);

            f_InitTitle();
            break;

        default:
            procMode = ProcMode.Normal;
            //通常起動
            f_CheckVersion(true);
            break;
        }
    }

    // 終了時処理.
    public override void f_OnDestroyScene()
    {
        GeneralRoot.popup.Clear();
        GeneralRoot.popup.Unregister(this.popupRoot);
    }

    // 更新(見ているGameObjectがActive状態でないと使われない)
    void Update()
    {
        f_TitleProc();

        float random = Random.value;
    }

    // バージョンチェック
    private void f_CheckVersion(bool _init)
    {
        // Remembered so f_InitTitle knows whether this is the first check (delayed start, the
        // screen is still black) or a retry after the maintenance page (fade before the movie).
        initScene = _init;
        // When the saved Login.StaffUser value is 5, the server version check is skipped and the
        // title starts in normal mode. The default 0 takes the network path.
        int _staffUser = SaveData.f_GetInt("Login.StaffUser", 0);
        if(_staffUser != 5)
        {
            NetworkManager.f_CheckVersion(f_Callback_CheckVersion);
        }
        else
        {
            Debug.LogWarning("------ Staff User(Version Check) -----");
            procMode = ProcMode.Normal;
            f_InitTitle();
        }
    }

    /// <summary>
    /// Maintenance wins over an app version mismatch, which wins over an agreement mismatch, so
    /// exactly one mode is chosen. Example: a differing app version while maintenance is flagged
    /// still gives Maintenance. f_InitTitle runs in every case.
    /// </summary>
    private void f_Callback_CheckVersion(string _appVersion, string _agreementVersion)
    {
        if(NetworkManager.isMaintenance)
        {
            procMode = ProcMode.Maintenance;
        }
        else if(_appVersion != UserData.localAppVersion)
        {
            procMode = ProcMode.AppUpdate;
        }
        else if(_agreementVersion != SaveData.f_GetString(KeyAgreementVersion, string.Empty))
        {
            procMode = ProcMode.Agreement;
        }
        else
        {
            procMode = ProcMode.Normal;
        }

        f_InitTitle();
    }

    /// <summary>
    /// Called from f_Callback_InitMovie, so it runs each time the opening movie finishes.
    /// </summary>
    private void f_InitPlugins()
    {
        TapJoyManager.Initialize();
        AdjustManager.Initialize();
    }

    private void f_InitTitle()
    {
        switch(procMode)
        {
            case ProcMode.Maintenance:
                // The server's maintenance text is used when present, with the localized default
                // as fallback. Closing the dialog opens the News page. Closing that page calls
                // f_Callback_MaintenanceWeb, which reruns the version check with _init false.
                string _maintenanceMessage = NetworkManager.maintenanceInfo;
                if(string.IsNullOrEmpty(_maintenanceMessage))
                {
                    _maintenanceMessage = this.TextMaintenanceDefaultMessage;
                }
                this.dialogMaintenance.OpenMaintenanceInfo(_maintenanceMessage, () =>
                {
                    GeneralRoot.web.dialogWeb.OpenWebByKey("News", null, f_Callback_MaintenanceWeb);
                });
                break;
            case ProcMode.AppUpdate:
                this.dialogAppUpdate.Open();
                break;
            case ProcMode.Agreement:
                this.dialogAgreement.OpenWeb();
                break;
            case ProcMode.Normal:
            default:
                // initScene true means first launch, so the delayed path is taken; a retry from
                // maintenance uses the fade path.
                f_PlayOpeningMovie(!this.initScene);
                break;
        }

        // Every non-normal mode hides the title and buttons behind the background and wipes in, so
        // the chosen dialog appears over it. The normal path leaves the screen to the opening
        // movie.
        if(procMode != ProcMode.Normal)
        {
            GeneralRoot.foreground.f_NowLoading(false, 250, -550);
            GeneralRoot.background.display = true;
            this.objectButtons.SetActive(false);
            this.objectTitle.SetActive(false);
            GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, 0.5f);
        }
    }

    /// <summary>
    /// Returns the title to idle: nowStatus None lets the start button begin a login again, and the
    /// Android back exit turned off by f_StartLogin is re-enabled. It is also reached from the OK
    /// of a login error dialog.
    /// </summary>
    private void f_ShowTitle()
    {
        if(!playBGM)
        {
            AudioManager.f_PlayBGM("BGM0", "0002Map", 1);
            playBGM = true;
        }
        nowStatus = TitleStatus.None;

        GeneralRoot.background.display = false;
        this.objectButtons.SetActive(true);
        this.objectTitle.SetActive(true);
        this.objectLogo.SetActive(true);

        this.textVersion.text = string.Format("Ver.{0}", UserData.localAppVersion);

        this.textLoginProgress.text = string.Empty;

        GeneralRoot.enableAndroidBackExit = true;
    }

    private void f_CallbackAgreement()
    {
        // A device without KeyFirstPlay goes straight into the tutorial shooting run instead of
        // the opening movie. Otherwise the movie plays on the fade path.
        if(!SaveData.f_ExistKey(KeyFirstPlay))
        {
            f_StartTutorialShoiting();
        }
        else
        {
            f_PlayOpeningMovie(true);
        }
    }

    private void f_StartTutorialShoiting()
    {
        ShootingCtx.StartTutorialShooting(101000001);
        // Writing the key here means the next accepted agreement plays the movie instead of the
        // shooting run.
        SaveData.f_SetInt(KeyFirstPlay, (int)PlayerData.f_LocalUnixTime());
        GeneralRoot.background.display = false;
    }

    /// <summary>
    /// _fade true fades to black and waits for the fade to end before playing. False waits a fixed
    /// 0.5 s and hides the loading indicator just before playing. Both finish in
    /// f_Callback_InitMovie. The BGM stops at once and playBGM is cleared so the title restarts it.
    /// </summary>
    private void f_PlayOpeningMovie(bool _fade)
    {
        playBGM = false;
        AudioManager.f_StopBGM("BGM0", 0);

        this.backdrop.Open(false);

        if(_fade)
        {
            GeneralRoot.foreground.f_NowLoading(false, 250, -550);
            StartCoroutine(WaitFadeOut(0.5f, () =>
            {
                PlayMetaMovie.Play_StreamingAssets("title.mp4", f_Callback_InitMovie);
            }));
        }
        else
        {
            StartCoroutine(f_DelayCallback(0.5f, () =>
                {
                    GeneralRoot.foreground.f_NowLoading(false, 250, -550);
                    PlayMetaMovie.Play_StreamingAssets("title.mp4", f_Callback_InitMovie);
                }));
        }
    }

    private IEnumerator f_DelayCallback(float _delay, System.Action _callback)
    {
        yield return new WaitForSeconds(_delay);
        _callback();
    }

    /// <summary>
    /// The backdrop closes and the fade-in starts first. Then plugins initialize and the title is
    /// shown, with a wipe-in on top.
    /// </summary>
    private void f_Callback_InitMovie()
    {
        this.backdrop.Close(false);

        //大体出来上がってからBGMとかをスタートさせる
        GeneralRoot.foreground.f_FadeBlackIn(0.5f, false);

        f_InitPlugins();

        f_ShowTitle();

        GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, 0.5f);
    }

    // フェードアウト
    IEnumerator WaitFadeOut(float _duration, System.Action _callback)
    {
        // After starting the fade, isFadeNow is polled once per frame, so the callback runs on the
        // first frame the fade reports finished, about _duration seconds later.
        GeneralRoot.foreground.f_FadeBlackOut(_duration, false);

        while(GeneralRoot.foreground.isFadeNow)
        {
            yield return new WaitForEndOfFrame();
        }

        _callback();
    }

    /// <summary>
    /// ログイン処理開始
    /// </summary>
    private void f_StartLogin()
    {
        // Only accepted from None, so repeated taps while a login runs are ignored. The next
        // Update picks up Login and starts the chain.
        if(this.nowStatus == TitleStatus.None)
        {
            AudioManager.f_PlaySE("Decide", 1.0f);

            GeneralRoot.foreground.f_NowLoading(true, 250, -550);
            this.nowStatus = TitleStatus.Login;

            this.objectButtons.SetActive(false);

            // Back exit stays off during login. f_ShowTitle, f_TitleProc_Tutorial and
            // f_TitleProc_ChangeScene turn it back on.
            GeneralRoot.enableAndroidBackExit = false;
        }
    }

    private void f_TitleProc()
    {
        // Called every frame by Update. Each step rechecks nowStatus and sets Waiting around
        // starting its asynchronous work, so the step is not started again on the next frame.
        switch(this.nowStatus)
        {
            case TitleStatus.Login:
                f_TitleProc_Login();
                break;

            case TitleStatus.Patch:
                f_TitleProc_Patch();
                break;

            case TitleStatus.MasterDB:
                f_TitleProc_LoadMasterDB();
                break;            

            case TitleStatus.PlayerData:
                f_TitleProc_GetPlayerData();
                break;

            case TitleStatus.Payment:
                f_TitleProc_InitPayment();
                break;

            case TitleStatus.Remained:
                f_TitleProc_NetworkRemained();
                break;

            case TitleStatus.Other:
                f_TitleProc_Other();
                break;

            case TitleStatus.Tutorial:
                f_TitleProc_Tutorial();
                break;

            case TitleStatus.ChangeScene:
                f_TitleProc_ChangeScene();
                break;
        }
    }

    /// <summary>
    /// Restores the idle title: network performing is re-enabled, the loading indicator and tips
    /// are hidden, nowStatus returns to None, and the title is shown again after OK. Callers also
    /// set None before calling.
    /// </summary>
    private void f_LoginError(string _title, string _message)
    {
        this.dialogMessageOk.OpenOk(_title, _message, () =>
        {
            f_ShowTitle();
        });

        NetworkManager.enablePerform = true;

        GeneralRoot.foreground.f_NowLoading(false, 250, -550);
        this.nowStatus = TitleStatus.None;

        this.textVersion.text = string.Empty;
        this.textLoginProgress.text = string.Empty;

        GeneralRoot.foreground.f_Tips(false);
    }

    /// <summary>
    /// ログインアプリケーション処理
    /// </summary>
    private void f_TitleProc_Login()
    {
        // enablePerform stays false through the login chain. f_TitleProc_ChangeScene or
        // f_LoginError sets it back to true.
        if(this.nowStatus == TitleStatus.Login)
        {
            // ページング等を禁止
            NetworkManager.enablePerform = false;

            // PlayerDataの読み込み
            NetworkManager.f_StartLogin(f_CallbackTitleProc_Login);
            this.nowStatus = TitleStatus.Waiting;
        }
    }

    /// <summary>
    /// A _detail of 2 shows the ban texts. Any other failure shows the generic login error with
    /// _detail formatted into the message, e.g. detail 7 fills the format's placeholder with 7.
    /// </summary>
    private void f_CallbackTitleProc_Login(bool _result, int _detail)
    {
        if(_result)
        {
            Debug.Log("Game Server Login. Success.");
            nowStatus = TitleStatus.Patch;
        }
        else
        {
            if(_detail == 2)
            {
                Debug.LogWarning("Ban account.");
                nowStatus = TitleStatus.None;
                f_LoginError(this.TextBanTitle, this.TextBanDefaultMessage);
            }
            else
            {
                Debug.LogWarning("Error! Game Server Login. Status[" + _detail + "]");
                nowStatus = TitleStatus.None;
                f_LoginError(this.TextLoginErrorTitle, string.Format(this.TextLoginErrorMessageFormat, _detail));
            }
        }
    }

    // パッチ
    private void f_TitleProc_Patch()
    {
        // nowStatus becomes Waiting at once, while the patch starts inside the wipe callback about
        // half a second later, so Update does not launch the coroutine twice.
        if(this.nowStatus == TitleStatus.Patch)
        {
            // パッチ情報がキャッシュされていたり、
            // キャッシュを消した場合に進捗表示が出なかったら、
            // 表示が残ってしまわないようにwipeを挟み込む
            StartCoroutine(WipeOutIn(() =>
            {
                GeneralRoot.background.display = true;
                this.objectTitle.SetActive(false);
                this.textVersion.text = string.Empty;

                // スリープさせないようにする
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                // f_CallbackTitleProc_Patch removes this handler again and restores the sleep
                // timeout, whatever the result.
                PatchManager.f_AddEventProgress(f_PatchProgress);
                PatchManager.f_StartLoginPatch(f_CallbackTitleProc_Patch);

                GeneralRoot.foreground.f_Tips(true);
                this.textLoginProgress.text = this.TextLoginProgressPatch;
            }));

            this.nowStatus = TitleStatus.Waiting;
        }
    }

    private void f_CallbackTitleProc_Patch(bool _result)
    {
        this.objectProgress.SetActive(false);

        // スリープを解除。
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        PatchManager.f_DelEventProgress(f_PatchProgress);

        if(_result)
        {
            Debug.Log("load login patch. Success.");
            nowStatus = TitleStatus.MasterDB;
        }
        else
        {
            Debug.LogWarning("Error! load login patch.");
            nowStatus = TitleStatus.None;
            f_LoginError(this.TextLoginErrorTitle, this.TextLoginErrorMessagePatch);
        }
    }

    // パッチ処理中の進捗表示
    private void f_PatchProgress(int _nowFile, int _maxFile, int _nowByte, int _totalByte)
    {
        // Each update before dispProgress is set shows the progress object and looks up its slider
        // and both value widgets by child path.
        if(!this.dispProgress)
        {
            this.objectProgress.SetActive(true);
            this.sliderProgress = this.objectProgress.GetComponentInChildren<Slider>();
            this.valueProgressNow = this.objectProgress.transform.Find("UIGauge/Values/NowValue").GetComponent<Extra.UI.ImageValue>();
            this.valueProgressMax = this.objectProgress.transform.Find("UIGauge/Values/MaxValue").GetComponent<Extra.UI.ImageValue>();

            this.textLoginProgress.text = this.TextLoginProgressPatch;
        }

        // プログレス
        this.sliderProgress.value = (_maxFile > 0) ? (float)_nowFile / (float)_maxFile : 1.0f;
        // The slider above shows file progress: 3 of 12 files gives 0.25, and a zero file count
        // shows full. Byte counts are not used.
        this.valueProgressNow.SetValue(_nowFile);
        this.valueProgressMax.SetValue(_maxFile);
    }

    // マスターデータ読み込み
    private void f_TitleProc_LoadMasterDB()
    {
        if(this.nowStatus == TitleStatus.MasterDB)
        {
            // TipsDB is imported again here, and the loop skips it so it is not imported twice.
            // Each database under /System/Database marked importOnLogin is imported. If that
            // object is missing, only TipsDB is waited for.
            List<MasterDB> listLoadDB = new List<MasterDB>();
            {
                // チップデータはここで読み込み
                TipsDB.Instance.Import();
                listLoadDB.Add(TipsDB.Instance);

                GameObject objectDB = GameObject.Find("/System/Database");
                if(objectDB != null)
                {
                    foreach(var db in objectDB.GetComponentsInChildren<MasterDB>())
                    {
                        //既に開始時に読み込んでいる
                        if(TipsDB.Instance == db)
                            continue;

                        if(db.importOnLogin)
                        {
                            db.Import();
                            listLoadDB.Add(db);
                        }
                    }
                }
            }

            StartCoroutine(f_WaitMasterDBLoading(listLoadDB, () =>
            {
                // playerDataのロード開始
                this.nowStatus = TitleStatus.PlayerData;
            }));

            this.nowStatus = TitleStatus.Waiting;

            this.textLoginProgress.text = this.TextLoginProgressDB;
        }
    }

    /// <summary>
    /// Scanning from the end, finished databases are removed until one still loading is hit; then
    /// it waits 0.1 s and rescans. Example: [Tips done, Game loading, X done] removes X and stops
    /// at Game; later passes remove Game and Tips. The callback runs once the list is empty, and at
    /// once for an empty list. The caller's list ends up emptied.
    /// </summary>
    IEnumerator f_WaitMasterDBLoading(List<MasterDB> _listLoadDB, System.Action _callback)
    {
        while(_listLoadDB.Any())
        {
            for(int _idx = _listLoadDB.Count - 1; _idx >= 0; _idx--)
            {
                if(_listLoadDB[_idx].isLoading)
                    break;

                _listLoadDB.RemoveAt(_idx);
            }
            yield return new WaitForSeconds(0.1f);
        }

        _callback();
    }

    private void f_TitleProc_GetPlayerData()
    {
        if(this.nowStatus == TitleStatus.PlayerData)
        {
            PlayerData.f_LoadLoginData(f_CallbackTitleProc_PlayerData);
            this.nowStatus = TitleStatus.Waiting;
            this.textLoginProgress.text = this.TextLoginProgressPlayerData;
        }
    }
    
    private void f_CallbackTitleProc_PlayerData(bool _result)
    {
        if(_result)
        {
            Debug.Log("Get Player Data. Success.");
            nowStatus = TitleStatus.Payment;
        }
        else
        {
            Debug.LogWarning("Error! Get Player Data.");
            nowStatus = TitleStatus.None;
            f_LoginError(this.TextLoginErrorTitle, this.TextLoginErrorMessagePlayerData);
        }
    }

    private void f_TitleProc_InitPayment()
    {
        if(this.nowStatus == TitleStatus.Payment)
        {
            // Waiting is set before the call, so a result the callback delivers synchronously is
            // kept.
            this.nowStatus = TitleStatus.Waiting;

            PaymentManager.f_Initialize(f_CallbackTitleProc_Payment);
            this.textLoginProgress.text = this.TextLoginProgressPayment;
        }
    }

    private void f_CallbackTitleProc_Payment(bool _result)
    {
        if(_result)
        {
            Debug.Log("init payment Success.");
            nowStatus = TitleStatus.Remained;
        }
        else
        {
            Debug.LogWarning("Error! init payment.");
            nowStatus = TitleStatus.None;
            f_LoginError(this.TextLoginErrorTitle, this.TextLoginErrorMessagePayment);
        }
    }

    private void f_TitleProc_NetworkRemained()
    {
        if(this.nowStatus == TitleStatus.Remained)
        {
            this.nowStatus = TitleStatus.Waiting;
            NetworkManager.f_CheckRemainedMsg(f_CallbackTitleProc_NetworkRemained);
            this.textLoginProgress.text = this.TextLoginProgressRemained;
        }
    }

    private void f_CallbackTitleProc_NetworkRemained(bool _result)
    {
        if(_result)
        {
            Debug.Log("init remained success.");
            this.nowStatus = TitleStatus.Other;
        }
        else
        {
            Debug.LogWarning("Error! init remained.");
            this.nowStatus = TitleStatus.None;
            f_LoginError(this.TextLoginErrorTitle, this.TextLoginErrorMessageRemained);
        }
    }

    private void f_TitleProc_Other()
    {
        // If the Intro scenario was already played, the login settings are applied here before the
        // scenario check.
        if(this.nowStatus == TitleStatus.Other)
        {
            //シナリオ済の場合、保存されていない設定を適用しておく
            if(GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.Intro))
            {
                PlayerData.f_LoginSetting();
            }

            this.nowStatus = TitleStatus.Tutorial;
        }
    }

    /// <summary>
    /// A player who has not played the Intro scenario is sent to the Tutorial scene with the UI
    /// hidden and status left Waiting. Otherwise the status moves to ChangeScene for the next
    /// frame.
    /// </summary>
    private void f_TitleProc_Tutorial()
    {
        //シナリオチェック
        if(this.nowStatus == TitleStatus.Tutorial && !GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.Intro))
        {
            this.nowStatus = TitleStatus.Waiting;
            GeneralRoot.foreground.f_NowLoading(false, 250, -550);
            GeneralRoot.foreground.f_Tips(false);
            GeneralRoot.background.display = false;
            GeneralRoot.enableAndroidBackExit = true;
            SceneSequence.f_ChangeSceneForce("Tutorial", 1, null, false);
        }
        else
        {
            this.nowStatus = TitleStatus.ChangeScene;
        }
    }

    /// <summary>
    /// Last login step: forces the World scene and leaves nowStatus at Waiting, so nothing runs
    /// again. It also restores network performing and the back exit.
    /// </summary>
    private void f_TitleProc_ChangeScene()
    {
        if(this.nowStatus == TitleStatus.ChangeScene)
        {
            GeneralRoot.foreground.f_NowLoading(false, 250, -550);
            GeneralRoot.enableAndroidBackExit = true;
            SceneSequence.f_ChangeSceneForce("World", 1, null, false);
            this.nowStatus = TitleStatus.Waiting;
            NetworkManager.enablePerform = true;
            GeneralRoot.foreground.f_Tips(false);
            GeneralRoot.background.display = false;
        }
    }

    //現在の状態から、Callback処理を挟んでwipeOut/wipeInする
    private IEnumerator WipeOutIn(System.Action _callback, float _outTime = 0.5f, float _inTime = 0.5f)
    {
        // The callback runs while the wipe covers the screen: after _outTime seconds and once
        // isFadeNow clears. Then the wipe-in starts. The patch step uses this so title elements
        // are hidden unseen.
        GeneralRoot.foreground.f_WipeOut(GeneralForeground.Silhouette.Nyarocco, _outTime);

        yield return new WaitForSeconds(_outTime);

        while(GeneralRoot.foreground.isFadeNow)
        {
            yield return new WaitForEndOfFrame();
        }

        _callback();

        GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, _inTime);
    }

    /// <summary>
    /// Each localized text property looks its key up in the title table on every read rather than
    /// caching the string.
    /// </summary>
    private string TextAgreementNoTitle
    {
        get { return LocalizeDB.f_GetLocalize("title", "Agreement_NoTitle"); }
    }
    private string TextAgreementNoMessage
    {
        get { return LocalizeDB.f_GetLocalize("title", "Agreement_NoMessage"); }
    }
    
    private string TextLoginProgressPatch
    {
        get { return LocalizeDB.f_GetLocalize("title", "Progress_Patch"); }
    }
    private string TextLoginProgressDB
    {
        get { return LocalizeDB.f_GetLocalize("title", "Progress_DB"); }
    }
    private string TextLoginProgressPlayerData
    {
        get { return LocalizeDB.f_GetLocalize("title", "Progress_PlayerData"); }
    }
    private string TextLoginProgressPayment
    {
        get { return LocalizeDB.f_GetLocalize("title", "Progress_Payment"); }
    }
    private string TextLoginProgressRemained
    {
        get { return LocalizeDB.f_GetLocalize("title", "Progress_Remained"); }
    }
    private string TextLoginErrorTitle
    {
        get { return LocalizeDB.f_GetLocalize("title", "Error_Title"); }
    }
    private string TextLoginErrorMessageFormat
    {
        get { return LocalizeDB.f_GetLocalize("title", "Error_LoginFormat"); }
    }
    private string TextLoginErrorMessagePatch
    {
        get { return LocalizeDB.f_GetLocalize("title", "Error_Patch"); }
    }
    private string TextLoginErrorMessagePlayerData
    {
        get { return LocalizeDB.f_GetLocalize("title", "Error_PlayerData"); }
    }
    private string TextLoginErrorMessagePayment
    {
        get { return LocalizeDB.f_GetLocalize("title", "Error_Payment"); }
    }
    private string TextLoginErrorMessageRemained
    {
        get { return LocalizeDB.f_GetLocalize("title", "Error_Remained"); }
    }

    private string TextMaintenanceTitle
    {
        get { return LocalizeDB.f_GetLocalize("title", "Maintenance_Title"); }
    }
    private string TextMaintenanceDefaultMessage
    {
        get { return LocalizeDB.f_GetLocalize("title", "Maintenance_DefaultMessage"); }
    }

    private string TextBanTitle
    {
        get { return LocalizeDB.f_GetLocalize("title", "Ban_Title"); }
    }
    private string TextBanDefaultMessage
    {
        get { return LocalizeDB.f_GetLocalize("title", "Ban_DefaultMessage"); }
    }
    
    private string TextTransferConfirmTitle
    {
        get { return LocalizeDB.f_GetLocalize("title", "Transfer_ConfirmTitle"); }
    }
    private string TextTransferConfirmInputError
    {
        get { return LocalizeDB.f_GetLocalize("title", "Transfer_ConfirmInputError"); }
    }
    private string TextTransferConfirmIDFormat
    {
        get { return LocalizeDB.f_GetLocalize("title", "Transfer_ConfirmIDFormat"); }
    }
    private string TextTransferConfirmExistID
    {
        get { return LocalizeDB.f_GetLocalize("title", "Transfer_ConfirmExistID"); }
    }
    private string TextTransferSuccess
    {
        get { return LocalizeDB.f_GetLocalize("title", "Transfer_Success"); }
    }
    private string TextTransferError
    {
        get { return LocalizeDB.f_GetLocalize("title", "Transfer_Error"); }
    }

    private string TextRecoveryTitle
    {
        get { return LocalizeDB.f_GetLocalize("title", "Recovery_Title"); }
    }
    private string TextRecoveryMessage
    {
        get { return LocalizeDB.f_GetLocalize("title", "Recovery_Message"); }
    }
    private string TextRecoverySuccess
    {
        get { return LocalizeDB.f_GetLocalize("title", "Recovery_Success"); }
    }
    //================================================================================
    // 関数(Public)
    //================================================================================
    // スタートボタン押された.
    public void f_OnClick_StartButton()
    {
        f_StartLogin();
    }

    //================================================================================
    // ダイアログボタン用
    //================================================================================

    // 規約の確認ダイアログ Yesボタン.
    public void f_Callback_AgreementYes()
    {
        // The server's agreement version is saved first, so a later version check with the same
        // version gives Normal.
        SaveData.f_SetString(KeyAgreementVersion, NetworkManager.serverAgreementVersion);

        f_CallbackAgreement();
    }

    // 規約の確認ダイアログ Noボタン.
    public void f_Callback_AgreementNo()
    {
        // Declining shows a notice whose OK reopens the agreement page through
        // f_OnClick_AgreementWarning, so the flow stays on the agreement until it is accepted.
        this.dialogMessageOk.OpenOk(this.TextAgreementNoTitle, this.TextAgreementNoMessage, f_OnClick_AgreementWarning);
    }

    // 規約の確認ダイアログ 注意文OKボタン.
    public void f_OnClick_AgreementWarning()
    {
        this.dialogAgreement.OpenWeb();
    }

    public void f_Callback_MaintenanceWeb()
    {
        // _init false sets initScene false, so a normal result plays the opening movie on the fade
        // path.
        f_CheckVersion(false);
    }

    // アプリ更新ダイアログ OKボタン
    public void f_OnClick_ApplicationUpdate()
    {
        string _url = string.Empty;
        // Picks the store page for the running platform from the UserData ids. Any other platform
        // gets a fixed web page.
        switch(Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                _url = string.Format("https://itunes.apple.com/jp/app/id{0}", UserData.appNumber);
                break;

            case RuntimePlatform.Android:
                _url = string.Format("market://details?id={0}", UserData.serviceID);
                break;

            default:
                _url = "https://game-site.example/";
                break;
        }
        Application.OpenURL(_url);
    }

    public void f_OnClick_AccountTransfer()
    {
        this.dialogAccountTransfer.Open();
    }

    public void f_OnClick_AccountTransferConfirm(WidgetAccessor _widgets)
    {
        InputField _input = _widgets.GetComponent<InputField>("Input1");
        // The code is trimmed, so a code of only spaces counts as empty and reopens the transfer
        // dialog after the error.
        string _transferCode = _input.text.Trim();

        if(string.IsNullOrEmpty(_transferCode))
        {
            this.dialogMessageOk.OpenOk(TextTransferConfirmTitle, TextTransferConfirmInputError, () =>
                {
                    dialogAccountTransfer.Open();
                });
        }
        else
        {
            string _messageText = string.Format(TextTransferConfirmIDFormat, _transferCode);

            // With an existing account on the device, an extra notice is appended to the
            // confirmation.
            if(UserData.f_ExistAccount())
            {
                _messageText += TextTransferConfirmExistID;
            }

            // Yes sends the trimmed code; No reopens the transfer dialog.
            dialogMessageYesNo.OpenYesNo(TextTransferConfirmTitle, _messageText, () =>
                {
                    f_Callback_AccountTransfer(_transferCode);
                },
                () =>
                {
                    dialogAccountTransfer.Open();
                });
        }
    }

    public void f_Callback_AccountTransfer(string _transferCode)
    {
        NetworkManager.f_TransferAccount(_transferCode, f_Callback_SendTransferCode);
    }

    private void f_Callback_SendTransferCode(bool _result, int _detail)
    {
        // On success the player cache and save data are wiped. After OK, KeyFirstPlay and the
        // server agreement version are written back. A later agreement acceptance then plays the
        // movie rather than the shooting run, and an unchanged agreement version passes the
        // version check.
        if(_result)
        {
            //PlayerDataとSaveDataを削除した後、
            PlayerData.f_DeleteCacheData();
            SaveData.f_ClearData();
            this.dialogMessageOk.OpenOk(TextTransferConfirmTitle, TextTransferSuccess, () =>
                {
                    SaveData.f_SetInt(KeyFirstPlay, (int)PlayerData.f_LocalUnixTime());
                    SaveData.f_SetString(KeyAgreementVersion, NetworkManager.serverAgreementVersion);
                });
        }
        else
        {
            this.dialogMessageOk.OpenOk(TextTransferConfirmTitle, TextTransferError, () =>
                {
                    this.dialogAccountTransfer.Open();
                });
        }
    }

    public void f_OnClick_DataRecovery()
    {
        // No passes an empty action, so declining does nothing.
        dialogMessageYesNo.OpenYesNo(TextRecoveryTitle, TextRecoveryMessage, f_DataRecovery, ()=>{});
    }

    private void f_DataRecovery()
    {
        // 端末内キャッシュを消す
        PlayerData.f_DeleteCacheData();
        // Both the player data cache and the patch cache are cleared before the success message.
        PatchManager.f_PatchCacheClear();

        // 復旧完了
        dialogMessageOk.OpenOk(TextRecoveryTitle, TextRecoverySuccess, null);
    }

    //================================================================================
    // 問い合わせボタン用
    //================================================================================
    public void f_OnClick_Inquiry()
    {
        Dictionary<string, string> _param = new Dictionary<string, string>();
        // The last information id is sent only when its key exists. Device model, OS, app version
        // and local Unix time are always sent.
        if(SaveData.f_ExistKey("Login.LastInformationID"))
        {
            _param["information_id"] = SaveData.f_GetString("Login.LastInformationID", string.Empty);
        }

        _param["device"] = SystemInfo.deviceModel;
        _param["os_version"] = SystemInfo.operatingSystem;
        _param["app_version"] = UserData.localAppVersion;
        _param["tamanekoTime"] = PlayerData.f_LocalUnixTime().ToString();

        GeneralRoot.web.dialogWeb.OpenWebByKey("InquiryTitle", _param, null);
    }
    
    public void f_OnClick_Announce()
    {
        // Opens the same News page as the maintenance dialog, but with no parameters and no close
        // callback.
        GeneralRoot.web.dialogWeb.OpenWebByKey("News", null, null);
    }
}
