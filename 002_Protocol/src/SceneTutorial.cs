/*
 * Runs the tutorial scene. Initialization registers two popups and two network callbacks, and
 * scene destruction undoes both. Scene start picks an entry mode from SceneMain.integer: Title and
 * Option store the mode and the previous scene in temporary player data, and any other value reads
 * both back from that data. Closing the menu either opens first name input or forces a return to
 * the stored scene. In Title mode a successful rename sends the Intro tutorial status, and its
 * reply moves to World, or on failure shows a dialog that leads to Title.
 */
using UnityEngine;

/// <summary>
/// チュートリアルシーンのコントローラ
/// </summary>
public class SceneTutorial
    : SceneMain
{
    //=====================================================
    //定数
    //=====================================================
    public enum TutorialType
    {
        /// <summary>
        /// Title and Option carry the same numbers as the cases in f_OnStartScene, although that
        /// switch uses literals rather than these values.
        /// </summary>
        Title = 1,
        Option = 2,
        Other = -1,
    }

    /// <summary>
    /// InitOther reads back under these keys what InitTitle and InitOption write.
    /// </summary>
    private const string KeyTemp_ProcType = "KeyTutorial_ProcType";
    private const string KeyTemp_BackScene = "KeyTutorial_BackScene";

    //=====================================================
    //フィールド
    //=====================================================
    //ルート
    [Header("Popup")]
    public TutorialPopupRoot popupRoot;
    public PopupTutorialMenu popupMenu;

    //ダイアログ
    [Header("Dialog")]
    public DialogBackdrop backdrop;
    public DialogMessage dialogOk;

    /// <summary>
    /// Stays Other until a start routine sets it, and OnClosed_TutorialMenu treats every value but
    /// Title as a return to backScene.
    /// </summary>
    private TutorialType procType = TutorialType.Other;
    private string backScene = null;

    //=====================================================
    //メソッド
    //=====================================================
    #region SceneMainから引き継ぎ
    //シーン初期化
    public override void f_OnInitializeScene ()
    {
        GeneralRoot.hud.display = false;

        //ポップアップルートを設定
        GeneralRoot.popup.Register(popupRoot);
        GeneralRoot.popup.Register(popupMenu);
        GeneralRoot.popup.Root("TutorialRoot");

        //コールバック登録
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_Rename, RecvCallback_Rename);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_TutorialStatus, RecvCallback_Tutorial);

        //エリアインターフェースを表示にする
        GeneralRoot.background.display = true;
    }

    //シーン開始処理
    public override void f_OnStartScene ()
    {
        // For example, 2 runs InitOption, while 0 or 5 runs InitOther.
        switch (SceneMain.integer)
        {
        case 1:
            //チュートリアル：タイトル
            InitTitle();
            break;
        case 2:
            //チュートリアル：オプション
            InitOption();
            break;
        default:
            InitOther();
            break;
        }
    }

    //シーン終了
    public override void f_OnEndScene ()
    {

    }

    //シーン破棄
    public override void f_OnDestroyScene ()
    {
        //ポップアップルート解除
        GeneralRoot.popup.Clear();
        GeneralRoot.popup.Unregister(popupRoot);
        GeneralRoot.popup.Unregister(popupMenu);

        //コールバック解除
        NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_Rename, RecvCallback_Rename);
        // Each release matches a registration in f_OnInitializeScene with the same message type
        // and handler.
        NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_TutorialStatus, RecvCallback_Tutorial);

        //エリアインターフェースを非表示にする
        GeneralRoot.background.display = false;
    }
    #endregion

    #region コールバック
    /// <summary>
    /// Title mode goes on to first name input; Option and Other force a change to backScene with
    /// argument 0.
    /// </summary>
    public void OnClosed_TutorialMenu ()
    {
        if (procType == TutorialType.Title)
        {
            PopupInputName.OpenFirstInputName();
        }
        else
        {
            //変更先のシーンを設定
            SceneSequence.f_ChangeSceneForce(backScene, 0);
        }
    }

    //名前変更
    void RecvCallback_Rename (Protocol.NetworkRecvData _recv)
    {
        // Replies that arrive while another scene is current are ignored.
        if (Singleton<SceneSequence>.Instance.nowScene != "Tutorial")
        {
            return;
        }

        //チュートリアル終了かチェック
        if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.Intro))
        {
            // Once the Intro scenario counts as played, a rename reply no longer sends a status
            // request.
            return;
        }

        //リネームのリクエストが成功したので、チュートリアルの状態を送る
        ProtocolPlayer.RecvUserRename recv = _recv as ProtocolPlayer.RecvUserRename;
        if (recv.apiSuccess)
        {
            //チュートリアル終了通知
            if (recv.checkRename)
            {
                // Sent only when the API call succeeded and checkRename is set; the reply is
                // handled by RecvCallback_Tutorial.
                NetworkManager.f_Request(new ProtocolPlayer.SendTutorialStatus((int)GeneralTutorial.ScenarioId.Intro));
            }
        }
    }

    //チュートリアルステータス変更
    void RecvCallback_Tutorial (Protocol.NetworkRecvData _recv)
    {
        if (Singleton<SceneSequence>.Instance.nowScene != "Tutorial")
        {
            return;
        }

        ProtocolPlayer.RecvTutorialStatus recv = _recv as ProtocolPlayer.RecvTutorialStatus;
        if (recv.apiSuccess)
        {
            // Only the Intro scenario ID leads anywhere; a reply for any other ID does nothing in
            // either branch.
            if (recv.scenarioID == (int)GeneralTutorial.ScenarioId.Intro)
            {
                //User.Name取得
                PlayerData.f_LoginSetting();

                //マイページに遷移する
                SceneSequence.f_ChangeSceneForce("World", 1);
            }
        }
        else
        {
            if (recv.scenarioID == (int)GeneralTutorial.ScenarioId.Intro)
            {
                //警告表示
                dialogOk.OpenOk("通信エラー",
                    "チュートリアルデータの送信に失敗しました。\nタイトルに戻ります。",
                    () => {
                        // Confirming the dialog forces a change to Title with argument 0.
                        SceneSequence.f_ChangeSceneForce("Title", 0);
                    }
                );
            }
        }
    }
    #endregion

    #region 動画に関する
    /// <summary>
    /// Runs when the movie ends: it hides the backdrop shown by InitMovie and then enters Title
    /// mode.
    /// </summary>
    void Callback_InitMovie ()
    {
        backdrop.Close(false);
        InitTitle();
    }

    void InitMovie ()
    {
        backdrop.Open(false);

        // Plays title.mp4 from streaming assets, with Callback_InitMovie as the completion
        // callback.
        PlayMetaMovie.Play_StreamingAssets("title.mp4", Callback_InitMovie);
    }
    #endregion

    //初期化一覧
    void InitTitle ()
    {
        //チュートリアル
        GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.Intro);

        // Unlike InitOption, Title mode also starts the Intro scenario before it stores its state.
        procType = TutorialType.Title;
        backScene = Singleton<SceneSequence>.Instance.previousScene;
        // The mode is stored as its enum name, such as "Title", which is the string InitOther
        // matches.
        PlayerData.f_SetTemporaryData(KeyTemp_ProcType, procType.ToString());
        PlayerData.f_SetTemporaryData(KeyTemp_BackScene, backScene);

        //メニューポップアップを表示
        GeneralRoot.popup.PushOpen("TutorialMenu");
    }

    void InitOption ()
    {
        procType = TutorialType.Option;
        backScene = Singleton<SceneSequence>.Instance.previousScene;
        PlayerData.f_SetTemporaryData(KeyTemp_ProcType, procType.ToString());
        PlayerData.f_SetTemporaryData(KeyTemp_BackScene, backScene);

        //メニューポップアップを表示
        GeneralRoot.popup.PushOpen("TutorialMenu");
    }

    void InitOther ()
    {
        // A missing or unknown value falls to Other, so closing the menu returns to the stored
        // backScene.
        switch (PlayerData.f_GetTemporaryData(KeyTemp_ProcType))
        {
        case "Title":
            procType = TutorialType.Title;
            break;
        case "Option":
            procType = TutorialType.Option;
            break;
        default:
            procType = TutorialType.Other;
            break;
        }
        backScene = PlayerData.f_GetTemporaryData(KeyTemp_BackScene);

        //メニューポップアップを表示
        GeneralRoot.popup.PushOpen("TutorialMenu");
    }
}
