/*
 * Hosts the daily and weekly ranking views and is driven by SceneSequence. f_OnInitializeScene
 * sets up audio, HUD and popups and initializes both views. f_OnStartScene opens the tab stored in
 * _tabNum, and f_OnDestroyScene undoes the popup registration and releases the views' network
 * callbacks. Because _tabNum is static, the last tab chosen opens again the next time this scene
 * starts.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

public class SceneRanking : SceneMain
{
    [Header("Views")]
    public RankingViewDaily viewDaily;
    public RankingViewWeekly viewWeekly;

    [Header("Popups")]
    public RankingPopupRoot popupRoot;
    public RankingPopupBusy popupBusy;

    [Header("Dialogs")]
    public RankingDialogReset dialogReset;
    public RankingDialogOk dialogOK;

    [Header("Tabs")]
    public Toggle tabDaily;
    public Toggle tabWeekly;

    [Header("Widgets")]
    public Text title;
    public Text tabDailyText;
    public Text tabWeeklyText;
    public Text challengeText;
    public Text challengeCount;
    public ButtonEx plusButton;

    ProtocolRanking.RecvDailyRanking _dailyRanking;

    /// <summary>
    /// 0 is daily and 1 is weekly; 2 opens nothing.
    /// </summary>
    static int _tabNum;

    /// <summary>
    /// count and isChange filter tab events; see OnClick_Tab.
    /// </summary>
    int count;
    bool isChange = true;
    // UnityEvent functions.
    void Start()
    {
    }
    void Update()
    {
    }

    /// \brief
    /// シーン初期化時.
    /// SceneSequenceから制御される.
    public override void f_OnInitializeScene()
    {
        AudioManager.f_PlayBGM("BGM0", "0002Map");
        // 初期化.
        viewDaily.Initialize();
        // Both views register their response callbacks here, before f_OnStartScene sends a
        // request.
        viewWeekly.Initialize();

        // 背景ダミーを有効化.
        GeneralRoot.hud.DisplayDefault();
        GeneralRoot.background.display = true;

        // 上ポイント表示を無効化.
        GeneralRoot.hud.UpsidePoints(false, false, false, false);
        GeneralRoot.hud.InteractablePoints(true, true, true, true);

        // ポップアップをSceneItemで管理できるようにする.
        GeneralRoot.popup.Register(popupRoot);
        // Popups are registered before Root("Root") opens the root popup.
        GeneralRoot.popup.Register(popupBusy);

        // Rootを開く.
        // popupRoot.OpenRootで開くのはscript上よくない.
        GeneralRoot.popup.Root("Root");
    }

    /// \brief
    /// シーン終了時.
    /// SceneSequenceから制御される.
    public override void f_OnDestroyScene()
    {
        // 背景ダミーを無効化.
        GeneralRoot.background.display = false;

        // ポップアップ登録解除.
        GeneralRoot.popup.Clear();
        // Clear runs before Unregister, so popups are closed while still registered.
        GeneralRoot.popup.Unregister(popupRoot);
        GeneralRoot.popup.Unregister(popupBusy);

        // 破棄時処理.
        viewDaily.OnDestroyDaily();
        viewWeekly.OnDestroyWeekly();

        GameData.ClearCacheUserProfile();
    }

    /// \brief
    /// シーンが起動し破棄されるまでの間に1回呼ばれる.
    /// SceneSequenceから制御される.
    public override void f_OnStartScene()
    {
        // 選択されているタブに合わせて処理を実行します.
        switch(_tabNum)
        {
            case 0:
                tabDaily.isOn = true;
                // A view already started in this scene ignores this call, so switching back to its
                // tab does not reload it.
                viewDaily.OnStartDaily();
                break;

            case 1:
                tabWeekly.isOn = true;
                viewWeekly.OnStartWeekly();
                break;

            case 2:
                break;
        }
        // Re-arms OnClick_Tab after a tab switch.
        isChange = true;
    }

    public void OnOpenRoot()
    {
        SetChallengeCount();
    }

    public void SetChallengeCount()
    {
        // Shows the remaining challenges over the limit for the player's VIP level, e.g. "2/5".
        challengeCount.text = PlayerData.GetRankingData.challenge_count + "/" + VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_challengeable_count.ToString();

        // The plus button appears only when no challenges are left and at least one reset remains.
        if(PlayerData.GetRankingData.challenge_count == 0)
        {
            if(PlayerData.GetRankingData.reset_count > 0)
            {
                plusButton.gameObject.SetActive(true);
            }
            else
            {
                plusButton.gameObject.SetActive(false);
            }
        }
        else
        {
            plusButton.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Acts only on every second call while isChange is true. That call stores _tab - 1 (tab 1
    /// gives daily, tab 2 weekly) and reruns f_OnStartScene, which re-arms isChange. The first call
    /// after a switch only raises count to 1.
    /// </summary>
    public void OnClick_Tab(int _tab)
    {
        count++;
        if(count >= 2 && isChange)
        {
            isChange = false;
            count = 0;
            _tabNum = _tab - 1;
            f_OnStartScene();
        }
    }

    public void OnClick_Reset()
    {
        if (PlayerData.GetRankingData.reset_count <= 0)
        {
            dialogOK.OpenOk(LocalizeDB.f_GetLocalize("ranking", "Warning_Title"), LocalizeDB.f_GetLocalize("ranking", "Warning_Reset"));
        }
        else
        {
            dialogReset.OpenYesNo(PlayerData.GetRankingData.need_reset_jewel_count, PlayerData.GetRankingData.reset_count, 1);
        }
    }

    public void OnClickHelp()
    {
        PopupWebView.OpenWebByKey("HowtoRanking");
    }
}
