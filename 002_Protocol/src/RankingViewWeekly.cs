/*
 * Shows the weekly friend ranking with the same request, cache and Busy flow as the daily view,
 * but Refresh runs synchronously. Refresh either picks one of two not-ranked messages (no friends,
 * or not ranked) or fills the list with entries whose score is above zero and sets _move. Update
 * then waits until the content has a height and elements exist before scrolling to the player. It
 * also rewrites the countdown every frame, using the ranking end date from the last server
 * response. Each row's challenge button passes that row's entry to the stage flow.
 */
using Extra.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankingViewWeekly : MonoBehaviour
{
    public SceneRanking sceneRanking;

    [Header("Dialogs")]
    public RankingDialogOk dialogOK;
    public RankingDialogReset dialogReset;
    public RankingDialogRewardWeekly dialogReward;

    [Header("Display")]
    public GameObject enablePanel;
    public GameObject disablePanel;

    [Header("Widgets")]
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
    public GameObjectList gameObjectList;

    [Header("Script")]
    public WidgetAccessor widgets;

    [Header("Params")]
    [HideInInspector] public ProtocolRanking.RecvWeeklyRanking recv;
    bool _refresh;
    /// <summary>
    /// Set when a ranked list is built; Update clears it after scheduling one scroll.
    /// </summary>
    bool _move;
    long _nextUpdateTime;

    /// <summary>
    /// Number of rows shown and the value handed to the reward dialog; 100 when the player is not
    /// ranked.
    /// </summary>
    int _rankingPlayerCount;

    /// <summary>
    /// sunday holds the ranking end time from the response. Until a response arrives it keeps the
    /// DateTime default, so the countdown shows zero.
    /// </summary>
    System.DateTime sunday, today;

    // UnityEvent functions.
    void Start()
    {
    }
    void Update()
    {
        // A content height above 5 means the layout has sized the new rows; scrolling is held back
        // until then.
        if (contentTransform.sizeDelta.y > 5f && scrollView.elementCount > 0 && _move)
        {
            _move = false;
            // Runs by name after 0.03 seconds, so the method name must stay in step with this
            // string.
            Invoke("OnClick_ScrollbarIcon", 0.03f);
        }

        CountDown();
    }

    void CountDown()
    {
        today = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
        if (sunday > today)
        {
            System.TimeSpan ts = sunday - today;
            // Example: 2 days 3 hours 7 minutes left shows as 2日 03:07.
            widgets.SetText("EnablePanel/Header/TimeLimit/Text", string.Format("終了まで  {0}日 {1:D2}:{2:D2}", ts.Days, ts.Hours, ts.Minutes));
        }
        else
        {
            widgets.SetText("EnablePanel/Header/TimeLimit/Text", "終了まで  0日 00:00");
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        // 初期化，管理者.
        enablePanel.SetActive(false);
        disablePanel.SetActive(false);
        // Must run before OnStartWeekly so that its response is handled.
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_WeeklyRanking, RecvCallback_WeeklyRanking);
    }

    /// <summary>
    /// ExternalEvent.
    /// </summary>
    public void OnStartWeekly()
    {
        if (_refresh == false)
        {
            _refresh = true;
            GeneralRoot.popup.PushOpen("RankingBusy");
            Busy();
            NetworkManager.f_Request(new ProtocolRanking.SendWeeklyRanking());
        }
    }

    /// <summary>
    /// ExternalEvent.
    /// </summary>
    public void OnDestroyWeekly()
    {
        _refresh = false;
        _move = false;
        NetworkManager.f_ReleaseCallback(ProtocolRanking.MsgType_WeeklyRanking, RecvCallback_WeeklyRanking);
    }

    /// <summary>
    /// 準備中.
    /// </summary>
    void Busy()
    {
        myRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Rank_Format"), "-");
        maxRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "MaxRank_Format"), "-");
        scrollbarIcon.gameObject.SetActive(false);
        scrollView.CreateElements(0);
        scrollView.displayContent = false;
    }

    /// <summary>
    /// ランキングの更新（Viewの更新）.
    /// </summary>
    void Refresh(ProtocolRanking.RecvWeeklyRanking _recv)
    {
        recv = _recv;

        // 順位順にソート.
        System.Array.Sort(recv.rankingData, (_a, _b) => ((int)_a.rank - (int)_b.rank));

        //--------------------------------
        // 自分がいない場合の処理.
        //--------------------------------
        if (PlayerData.dicFriend.Count == 0)
        {
            // The friend check comes before myRank, so a player without friends always gets
            // message "1" whatever myRank holds.
            enablePanel.SetActive(false);
            disablePanel.SetActive(true);

            gameObjectList.Change("1");

            _rankingPlayerCount = 100;
        }
        else if (recv.myRank == 0)
        {
            enablePanel.SetActive(false);
            disablePanel.SetActive(true);

            // "2" selects the message for a player who has friends but no rank.
            gameObjectList.Change("2");

            _rankingPlayerCount = 100;
        }
        //--------------------------------
        // 自分がいた場合の処理.
        //--------------------------------
        else
        {
            enablePanel.SetActive(true);
            disablePanel.SetActive(false);

            // 事前準備.
            waitPanel.SetActive(true);

            // Only entries with a positive score become rows, while maxRank below still shows the
            // full array length. For example, 12 entries with 3 at score 0 give 9 rows and a total
            // of 12.
            _rankingPlayerCount = recv.rankingData.Where(_r => _r.score > 0).Count();

            // にゃんすうを反映.
            sceneRanking.SetChallengeCount();
            // 順位を反映.
            myRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Rank_Format"), recv.myRank);
            maxRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "MaxRank_Format"), recv.rankingData.Length);

            scrollbarIcon.gameObject.SetActive(true);
            // 自分がプレイヤーの場合のみの処理.
            if (recv.myRank == 1)
            {
                // Same pivot rule as the daily view: rank 1 at 0, the last rank at 1, otherwise
                // myRank / (count + 1).
                scrollbarIcon.pivot = new Vector2(0.5f, 0.0f);
            }
            else if (recv.myRank == recv.rankingData.Length)
            {
                scrollbarIcon.pivot = new Vector2(0.5f, 1.0f);
            }
            else
            {
                scrollbarIcon.pivot = new Vector2(0.5f, Mathf.Clamp01((float)recv.myRank / (recv.rankingData.Length + 1)));
            }

            // Indexes by myRank - 1, which relies on the sort giving entry n-1 rank n.
            int profile_character_id = recv.rankingData[recv.myRank - 1].my_user_flg == 1 ? (int)recv.rankingData[recv.myRank - 1].profile_character_id : PlayerData.player.profile_id;
            scrollbarThumb.Change(UITamaNekoThumb.ToString(profile_character_id));
            scrollView.displayContent = true;

            scrollView.CreateElements(_rankingPlayerCount);

            // Scrolling is left to Update, because the content has no size until layout runs.
            _move = true;
        }
    }

    void RecvRankingData()
    {
        // The cached replay leaves sunday unchanged, so the countdown keeps the end date of the
        // last server response.
        Refresh(PlayerData.GetWeeklyRankingData);
        GeneralRoot.popup.CloseRoot();
    }

    void RecvCallback_WeeklyRanking(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvWeeklyRanking __recv = (ProtocolRanking.RecvWeeklyRanking)_recv;

        if (__recv.apiSuccess)
        {
            // Only successful responses open the five-second reuse window.
            _nextUpdateTime = PlayerData.f_ServerUnixTime() + 5;
            Refresh(__recv);
        }
        else
        {
            Refresh(__recv);
        }

        // The end date is taken from failed responses as well.
        today = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
        sunday = PlayerData.f_ConvertDateTime(__recv.ranking_end_date);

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
        if (_nextUpdateTime < PlayerData.f_ServerUnixTime())
            NetworkManager.f_Request(new ProtocolRanking.SendWeeklyRanking());
        else
            Invoke("RecvRankingData", 0.5f);
    }

    public void OnClick_Reward()
    {
        dialogReward.OpenWeeklyReward(recv, _rankingPlayerCount, null);
    }

    /// <summary>
    /// Positions the content on the player's row at 175 units per row. Four or fewer entries stay
    /// put and ranks 1–2 use 360. The second-last rank uses 175 * (myRank - 1), the last uses 175 *
    /// (myRank - 2), and other ranks use 175 * myRank. With 10 entries, ranks 9 and 10 both give
    /// 1400 and rank 5 gives 875.
    /// </summary>
    public void OnClick_ScrollbarIcon()
    {
        if (recv.rankingData.Length <= 4)
        { }
        else if (recv.myRank <= 2)
        {
            contentTransform.localPosition = new Vector2(0, 360);
        }
        else if (recv.rankingData.Length - recv.myRank == 1)
        {
            contentTransform.localPosition = new Vector2(0, 175 * (recv.myRank - 1));
        }
        else if (recv.rankingData.Length == recv.myRank)
        {
            contentTransform.localPosition = new Vector2(0, 175 * (recv.myRank - 2));
        }
        else
        {
            contentTransform.localPosition = new Vector2(0, 175 * recv.myRank);
        }

        // Hides the wait panel shown by Refresh and RequestRanking.
        waitPanel.SetActive(false);
    }

    public void OnClick_Challenge(LayoutElementEco _item)
    {
        if (PlayerData.GetRankingData.challenge_count <= 0)
        {
            dialogOK.OpenOk(LocalizeDB.f_GetLocalize("ranking", "Warning_Title"), LocalizeDB.f_GetLocalize("ranking", "Warning_Challenge"));
        }
        else
        {
            // The row index maps straight into the sorted array and is sent together with the
            // player's own rank.
            GeneralRoot.stage.OpenWeeklyChallengeRanking(recv.rankingData[_item.index], recv.myRank);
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

    public void OnClick_FriendSearch()
    {
        // Leaves the ranking scene for the friend scene.
        SceneSequence.f_ChangeScene("Friend");
    }

    public void OnClick_NyaCode()
    {
        GeneralRoot.popup.PushOpen("NyaCode");
    }

    public void OnClick_Nyantori()
    {
        SceneSequence.f_ChangeScene("BattleRoom");
    }
}
