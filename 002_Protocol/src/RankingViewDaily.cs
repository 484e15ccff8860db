/*
 * Shows the daily ranking. Initialize registers a network callback and OnStartDaily sends the
 * first request. Each response goes to the Refresh coroutine; within five seconds of a successful
 * response, RequestRanking instead replays the cached PlayerData copy. Refresh sorts entries by
 * rank, switches between the ranked and not-ranked panels, places the player's marker on the
 * scrollbar, builds the list and scrolls it to the player. It then waits on isCoroutineFinished
 * before it shows the header and starts the result tutorial.
 */
using Extra.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RankingViewDaily : MonoBehaviour
{
    public SceneRanking sceneRanking;

    [Header("Dialogs")]
    public RankingDialogOk dialogOK;
    public RankingDialogReset dialogReset;
    public RankingDialogRewardDaily dialogReward;

    [Header("Display")]
    public GameObject enablePanel;
    public GameObject disablePanel;

    [Header("Widgets")]
    public ImageList categoryIcon;
    public Text myRank;
    public Text maxRank;
    public ButtonEx reloadButton;
    public ButtonEx rewardButton;
    public ItemScrollView scrollView;
    public Scrollbar scrollbar;
    public RectTransform scrollbarIcon;
    public ImageAtlas scrollbarThumb;
    public RectTransform contentTransform;
    public GameObject waitPanel;
    public UIStageThumb uiStageThumb;
    public Text stageName;

    [Header("Script")]
    public WidgetAccessor widgets;

    [Header("Params")]
    [HideInInspector] public ProtocolRanking.RecvDailyRanking recv;
    /// <summary>
    /// Set by the first OnStartDaily and cleared only in OnDestroyDaily, so later OnStartDaily
    /// calls in the same scene send no request.
    /// </summary>
    bool _refresh;
    /// <summary>
    /// Server Unix time before which RequestRanking reuses cached data instead of asking the
    /// server.
    /// </summary>
    long _nextUpdateTime;

    /// <summary>
    /// Gate for the end of Refresh: becomes true once the list has been scrolled to the player, or
    /// at once when the player is not ranked.
    /// </summary>
    bool isCoroutineFinished;

    // UnityEvent functions.
    void Start()
    {
    }
    void Update()
    {
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        // The not-ranked speech bubble uses the first category-1 king text entry, so that table
        // needs at least one row.
        RankingDB.KingText[] _db = RankingDB.GetKingTextDataArrayByCategory(1);
        widgets.SetText("DisablePanel/Fukidashi/Text", _db[0].message);

        // 初期化，管理者.
        widgets.SetActive("Header", false);
        enablePanel.SetActive(false);
        disablePanel.SetActive(false);
        reloadButton.interactable = false;
        // Must run before OnStartDaily, otherwise the response to its request has no handler here.
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_DailyRanking, RecvCallback_DailyRanking);
    }

    /// <summary>
    /// ExternalEvent.
    /// </summary>
    public void OnStartDaily()
    {
        if (_refresh == false)
        {
            _refresh = true;
            GeneralRoot.popup.PushOpen("RankingBusy");
            Busy();
            NetworkManager.f_Request(new ProtocolRanking.SendDailyRanking());
        }
    }

    /// <summary>
    /// ExternalEvent.
    /// </summary>
    public void OnDestroyDaily()
    {
        _refresh = false;
        NetworkManager.f_ReleaseCallback(ProtocolRanking.MsgType_DailyRanking, RecvCallback_DailyRanking);
    }
    
    /// <summary>
    /// 準備中.
    /// </summary>
    void Busy()
    {
        // Shows "-" in place of the numbers while a request is in flight.
        myRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Rank_Format"), "-");
        maxRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "MaxRank_Format"), "-");
        scrollbarIcon.gameObject.SetActive(false);
        scrollView.CreateElements(0);
        scrollView.displayContent = false;
    }

    /// <summary>
    /// ランキングの更新（Viewの更新）.
    /// </summary>
    IEnumerator Refresh(ProtocolRanking.RecvDailyRanking _recv)
    {
        //--------------------------------
        // データ代入.
        //--------------------------------
        recv = _recv;

        // ステージテーマ差し替え.
        uiStageThumb.SetById(recv.stage_id == 0 ? 101001001 : recv.stage_id);
        // A stage_id of 0 falls back to the same fixed id here, for the thumbnail and in
        // OnClick_Challenge.
        stageName.text = TourDB.f_GetStageLocalizeDataByStageID(recv.stage_id == 0 ? 101001001 : recv.stage_id).GetLocalizeName();

        // カテゴリを切り替え.
        categoryIcon.Change(recv.categoryID);

        //--------------------------------
        // 順位順にソート.
        //--------------------------------
        Array.Sort(recv.rankingData, (_a, _b) => ((int)_a.rank - (int)_b.rank));

        //--------------------------------
        // 自分がいた場合の処理.
        //--------------------------------
        if (recv.myRank != 0)
        {
            // A nonzero myRank means the player is in the list. Everything below indexes
            // rankingData by myRank - 1, which relies on the rank sort giving entry n-1 rank n.
            enablePanel.SetActive(true);
            disablePanel.SetActive(false);

            // 事前準備.
            waitPanel.SetActive(true);

            // にゃんすうを反映.
            sceneRanking.SetChallengeCount();
            // 順位を反映.
            myRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Rank_Format"), recv.myRank);
            // The total shown is the number of entries received.
            maxRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "MaxRank_Format"), recv.rankingData.Length);

            scrollbarIcon.gameObject.SetActive(true);
            // 自分がプレイヤーの場合のみの処理.
            if (recv.myRank == 1)
            {
                scrollbarIcon.pivot = new Vector2(0.5f, 0.0f);
            }
            else if (recv.myRank == recv.rankingData.Length)
            {
                scrollbarIcon.pivot = new Vector2(0.5f, 1.0f);
            }
            else
            {
                // Pivot y places the marker along the scrollbar. Rank 1 pins it to 0 and the last
                // rank to 1; any other rank uses myRank / (count + 1), so rank 5 of 20 gives 5 /
                // 21 ≈ 0.24.
                scrollbarIcon.pivot = new Vector2(0.5f, Mathf.Clamp01((float)recv.myRank / (recv.rankingData.Length + 1)));
            }

            // Uses the entry's own profile character when the entry is flagged as the user's,
            // otherwise the player's current profile id.
            int profile_character_id = recv.rankingData[recv.myRank - 1].my_user_flg == 1 ? (int)recv.rankingData[recv.myRank - 1].profile_character_id : PlayerData.player.profile_id;
            scrollbarThumb.Change(UITamaNekoThumb.ToString(profile_character_id));
            scrollView.displayContent = true;

            // Elements are created a tenth of a second after displayContent is enabled, and the
            // scroll position is set before RefreshElements fills them.
            yield return new WaitForSeconds(0.1f);
            scrollView.CreateElements(recv.rankingData.Length);
            OnClick_ScrollbarIcon();
            scrollView.RefreshElements();
            waitPanel.SetActive(false);

            reloadButton.interactable = true;
        }
        else
        {
            // 100位外の処理.
            enablePanel.SetActive(false);
            disablePanel.SetActive(true);
            reloadButton.interactable = false;
            // No scrolling happens in this branch, so the flag is set directly to let the wait
            // loop below finish at once.
            isCoroutineFinished = true;
        }

        // Polls once per frame until OnClick_ScrollbarIcon has positioned the list.
        while(!isCoroutineFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        // 表示更新.
        widgets.SetActive("Header", true);

        // チュートリアル開始チェック.
        GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.Result);
    }

    void RecvRankingData()
    {
        // Reached through Invoke by name from RequestRanking; replays the last daily data stored
        // in PlayerData instead of a new response.
        StartCoroutine(Refresh(PlayerData.GetDailyRankingData));
        GeneralRoot.popup.CloseRoot();
    }

    void RecvCallback_DailyRanking(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvDailyRanking __recv = (ProtocolRanking.RecvDailyRanking)_recv;
        if (__recv.apiSuccess)
        {
            // Only successful responses open the five-second window in which RequestRanking skips
            // the server; failed ones are still passed to Refresh.
            _nextUpdateTime = PlayerData.f_ServerUnixTime() + 5;
            StartCoroutine(Refresh(__recv));
        }
        else
        {
            StartCoroutine(Refresh(__recv));
        }
        GeneralRoot.popup.CloseRoot();
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public void RequestRanking()
    {
        waitPanel.SetActive(true);
        GeneralRoot.popup.PushOpen("RankingBusy");
        Busy();
        // Example: a response at server time 1000 sets _nextUpdateTime to 1005. A reload at 1003
        // waits half a second and replays cached data, while one at 1006 sends a new request.
        if (_nextUpdateTime < PlayerData.f_ServerUnixTime())
            NetworkManager.f_Request(new ProtocolRanking.SendDailyRanking());
        else
            Invoke("RecvRankingData", 0.5f);
    }

    public void OnClick_Reward()
    {
        dialogReward.OpenDailyReward(recv, null);
    }

    /// <summary>
    /// Scrolls so the player's row is visible. Three or fewer entries need no scrolling, ranks 1–2
    /// snap to the top and the last three ranks snap to the bottom. Any other rank moves the
    /// content to 170 * myRank - 2, e.g. 1698 for rank 10. The flag set at the end releases the
    /// wait in Refresh.
    /// </summary>
    public void OnClick_ScrollbarIcon()
    {
        // 要素数3以下だと処理しない.
        if (recv.rankingData.Length <= 3)
        {
        }
        // プレイヤーが上の場合.
        else if (recv.myRank <= 2)
        {
            scrollView.layoutGroupItem.scrollRect.verticalNormalizedPosition = 1;
        }
        // プレイヤーが下の場合.
        else if (recv.myRank >= recv.rankingData.Length - 2)
        {
            scrollView.layoutGroupItem.scrollRect.verticalNormalizedPosition = 0;
        }
        // プレイヤーが中段の場合.
        else
        {
            contentTransform.localPosition = new Vector2(0, (170 * recv.myRank - 2));
        }
        isCoroutineFinished = true;
    }

    public void OnClick_Challenge()
    {
        // The challenge count comes from the shared ranking data, not from the daily response.
        if (PlayerData.GetRankingData.challenge_count <= 0)
        {
            dialogOK.OpenOk(LocalizeDB.f_GetLocalize("ranking", "Warning_Title"), LocalizeDB.f_GetLocalize("ranking", "Warning_Challenge"));
        }
        else
        {
            GeneralRoot.stage.OpenDailyChallengeRanking(recv.stage_id == 0 ? 101001001 : recv.stage_id);
        }
    }
}
