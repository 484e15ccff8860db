/*
 * Runs the achievement screen, which has three tabbed lists (daily, normal and friend) built from
 * PlayerData dictionaries. Scene init registers six network callbacks and switches on the tab
 * chosen by SceneMain.integer; scene start builds all lists through InitAll. The claim buttons
 * send report requests. Each reply callback shows the reward dialog or replaces
 * dicFriendAchievement with the server's list, then calls InitAll again. The refresh and
 * refreshFriend flags, set around each InitAll call, decide whether scroll views are recreated or
 * only redrawn and whether the friend list is fetched or taken from the cached dictionary.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SceneAchieve : SceneMain
{
    public enum SceneMode
    {
        Daily,
        Achieve,
        Friend,

        SceneModeMax,
    };

    // ====================================
    // UnityEditor interface
    // ====================================
    const int MaxChallengeCount = 5;

    [Header("MainView")]
    public Extra.UI.ItemScrollView scrollViewDaily;
    public Extra.UI.ItemScrollView scrollViewAchieve;
    public Extra.UI.ItemScrollView scrollViewFriend;
    public WidgetAccessor widgetsDaily;
    public WidgetAccessor widgetsAchieve;
    public WidgetAccessor widgetsFriend;

    public GameObject dailyBadge;
    public GameObject achieveBadge;
    public GameObject friendBadge;

    public Text title;
    public Text tabDailyText;
    public Text tabAchieveText;
    public Text tabFriendText;

    public Scrollbar dailyScrollbar;
    public Scrollbar achieveScrollbar;
    public Scrollbar friendScrollbar;

    [Header("Tabs")]
    public Toggle tabDaily;
    public Toggle tabAchieve;
    public Toggle tabFriend;

    [Header("Popup")]
    public AchievePopupRoot popupRoot;

    [Header("Dialog")]
    public DialogAchieveReward dialogReward;

    // ====================================
    // other members
    // ====================================
    List<PlayerData.DailyAchievementInfo> listDaily = new List<PlayerData.DailyAchievementInfo>();
    List<PlayerData.AchievementInfo> listAchieve = new List<PlayerData.AchievementInfo>();
    List<PlayerData.FriendAchievementInfo> listFriend = new List<PlayerData.FriendAchievementInfo>();

    /// <summary>
    /// When true, InitDaily and InitAchievement only redraw existing elements; when false, they
    /// recreate them for the new count and reset scrollbar visibility.
    /// </summary>
    bool refresh = false;
    /// <summary>
    /// When true, InitFriend asks PlayerData.GetFriendAchievementList for the friend list; when
    /// false, it feeds the cached dicFriendAchievement straight to CallbackFriendAchievementList.
    /// </summary>
    bool refreshFriend = true;
    /// <summary>
    /// Makes the first OnOpenRoot after creation, or after f_OnDestroyScene resets it, skip
    /// InitAll.
    /// </summary>
    bool first = true;
    /// <summary>
    /// Element count used by the friend scroll view's last build; an equal new count only redraws,
    /// a different one recreates.
    /// </summary>
    int _localFriendAchieveCount = 0;

    public int GetDailyAchievementID(int _index)
    {
        // Returns -1 when _index is at or past the end of the list, as do the two getters below.
        return _index < listDaily.Count ? listDaily[_index].achievement_id : -1;
    }

    public int GetAchievementID(int _index)
    {
        return _index < listAchieve.Count ? listAchieve[_index].achievement_id : -1;
    }

    public int GetFriendSeqNum(int _index)
    {
        return _index < listFriend.Count ? listFriend[_index].friend_seq_num : -1;
    }

    public int GetNowChallengeCount()
    {
        // Counts friend entries with status 2; the status 3 entries are the ones the All button
        // reports.
        return listFriend.Where(_f => _f.status == 2).Count();
    }

    public void UpdateFriendText()
    {
        SetFriendAchieveInfo();
    }

    // ========================================
    // 標準実装
    // ==========
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    // ========================================
    // 親クラスからオーバーライドされる実装
    // ==========
    // シーン準備に入った段階でコールされる関数
    public override void f_OnInitializeScene()
    {
        GeneralRoot.background.display = true;
        GeneralRoot.hud.DisplayDefault();
        GeneralRoot.popup.Register(popupRoot);
        GeneralRoot.popup.Root("Root");

        widgetsFriend.SetActive("Header", false);
        friendScrollbar.gameObject.SetActive(false);

        refresh = false;
        refreshFriend = true;

        scrollViewDaily.displayContent = false;
        scrollViewAchieve.displayContent = false;
        scrollViewFriend.displayContent = false;

        dailyBadge.SetActive(false);
        achieveBadge.SetActive(false);
        friendBadge.SetActive(false);

        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ReportAchievement, RecvCallback_ReportAchievement);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ReportDaily, RecvCallback_ReportDaily);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ReportFriendAchievement, RecvCallback_ReportFriendAchievement);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_StartFriendAchievement, RecvCallback_StartFriendAchievement);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ChallengeFriendAchievement, RecvCallback_ChallengeFriendAchievement);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_BreakFriendAchievement, RecvCallback_BreakFriendAchievement);

        Debug.Log("SceneMode: " + (SceneAchieve.SceneMode)SceneMain.integer);
        // A value outside the three modes turns no tab on.
        switch ((SceneAchieve.SceneMode)SceneMain.integer)
        {
            case SceneMode.Daily:
                tabDaily.isOn = true;
                break;
            case SceneMode.Achieve:
                tabAchieve.isOn = true;
                break;
            case SceneMode.Friend:
                tabFriend.isOn = true;
                break;
        }
    }

    // シーン破棄に入った段階でコールされる関数
    public override void f_OnDestroyScene()
    {
        GeneralRoot.background.display = false;
        first = true;
        GeneralRoot.popup.Clear();
        GeneralRoot.popup.Unregister(popupRoot);

        NetworkManager.f_ReleaseCallback(ProtocolAchievement.MsgType_ReportAchievement, RecvCallback_ReportAchievement);
        NetworkManager.f_ReleaseCallback(ProtocolAchievement.MsgType_ReportDaily, RecvCallback_ReportDaily);
        NetworkManager.f_ReleaseCallback(ProtocolAchievement.MsgType_ReportFriendAchievement, RecvCallback_ReportFriendAchievement);
        NetworkManager.f_ReleaseCallback(ProtocolAchievement.MsgType_StartFriendAchievement, RecvCallback_StartFriendAchievement);
        NetworkManager.f_ReleaseCallback(ProtocolAchievement.MsgType_ChallengeFriendAchievement, RecvCallback_ChallengeFriendAchievement);
        NetworkManager.f_ReleaseCallback(ProtocolAchievement.MsgType_BreakFriendAchievement, RecvCallback_BreakFriendAchievement);
    }

    // シーン開始が可能になった段階でコールされる
    public override void f_OnStartScene()
    {
        InitAll();
    }

    // UIの初期化
    void InitAll()
    {
        InitDaily();
        InitAchievement();
        InitFriend();
    }

    void InitDaily()
    {
        listDaily = new List<PlayerData.DailyAchievementInfo>(PlayerData.dicDailyAchievement.Values);
        // Clearable entries come first, then ascending achievement_id; e.g.
        // (5,false),(2,true),(3,false) sorts to 2, 3, 5.
        listDaily.Sort((_d1, _d2) =>
        {
            if (Convert.ToInt32(_d1.enableClear) != Convert.ToInt32(_d2.enableClear))
            {
                // Convert.ToInt32 maps true to 1 and false to 0, so the result is negative when
                // only _d1 is clearable, placing it first.
                return Convert.ToInt32(_d2.enableClear) - Convert.ToInt32(_d1.enableClear);
            }
            else
            {
                return _d1.dailyDB.achievement_id - _d2.dailyDB.achievement_id;
            }
        });

        // On the refresh path, scrollbar visibility is left as it was set by the last
        // CreateElements path.
        if (refresh)
        {
            scrollViewDaily.RefreshElements();
        }
        else
        {
            scrollViewDaily.CreateElements(listDaily.Count);

            if (listDaily.Count == 0)
            {
                dailyScrollbar.gameObject.SetActive(false);
            }
            else
            {
                dailyScrollbar.gameObject.SetActive(true);
            }
        }

        scrollViewDaily.displayContent = true;

        // Counts come from the dictionary, so they match the list just sorted.
        int count = PlayerData.dicDailyAchievement.Values.Where(_d => _d.enableClear).Count();
        widgetsDaily.SetImageValue("Counter/Frame/Values/NowValue", count);
        widgetsDaily.SetImageValue("Counter/Frame/Values/MaxValue", PlayerData.dicDailyAchievement.Values.Count);
        // The All button is enabled only when something is clearable, so OnClick_GetAllDaily is
        // not reachable with an empty list.
        widgetsDaily.SetButton("UIButton-All", count > 0 ? true : false);
        dailyBadge.SetActive(count > 0 ? true : false);
    }

    void InitAchievement()
    {
        listAchieve = new List<PlayerData.AchievementInfo>(PlayerData.dicAchievement.Values);
        // Same ordering rule as the daily list: clearable first, then by achievement_id.
        listAchieve.Sort((_a1, _a2) =>
        {
            if (Convert.ToInt32(_a1.enableClear) != Convert.ToInt32(_a2.enableClear))
            {
                return Convert.ToInt32(_a2.enableClear) - Convert.ToInt32(_a1.enableClear);
            }
            else
            {
                return _a1.achievementDB.achievement_id - _a2.achievementDB.achievement_id;
            }
        });

        if (refresh)
        {
            scrollViewAchieve.RefreshElements();
        }
        else
        {
            scrollViewAchieve.CreateElements(listAchieve.Count);

            if (listAchieve.Count == 0)
            {
                achieveScrollbar.gameObject.SetActive(false);
            }
            else
            {
                achieveScrollbar.gameObject.SetActive(true);
            }
        }

        scrollViewAchieve.displayContent = true;

        int count = PlayerData.dicAchievement.Values.Where(_a => _a.enableClear).Count();

        widgetsAchieve.SetImageValue("Counter/Frame/Values/NowValue", count);
        widgetsAchieve.SetImageValue("Counter/Frame/Values/MaxValue", PlayerData.dicAchievement.Values.Count);
        widgetsAchieve.SetButton("UIButton-All", count > 0 ? true : false);
        achieveBadge.SetActive(count > 0 ? true : false);

        // Updates the friend header from the cached dictionary before InitFriend has fetched a new
        // list.
        SetFriendAchieveInfo();
    }

    void InitFriend()
    {
        if (refreshFriend)
        {
            // The friend list is built in CallbackFriendAchievementList when PlayerData invokes it
            // with its dictionary.
            PlayerData.GetFriendAchievementList(CallbackFriendAchievementList);
        }
        else
        {
            CallbackFriendAchievementList(PlayerData.dicFriendAchievement);
        }

    }

    void CallbackFriendAchievementList(Dictionary<int, PlayerData.FriendAchievementInfo> _listFriend)
    {
        listFriend = new List<PlayerData.FriendAchievementInfo>(_listFriend.Values);

        // Because the count starts at 0, a first list with 3 entries recreates 3 elements; a later
        // list of 3 only redraws, and a list of 4 recreates 4.
        if (_localFriendAchieveCount == listFriend.Count)
        {
            scrollViewFriend.RefreshElements();
        }
        else
        {
            scrollViewFriend.CreateElements(listFriend.Count);
        }
        _localFriendAchieveCount = listFriend.Count;

        scrollViewFriend.displayContent = true;

        // An empty list hides the header, with its counter and All button, and the scrollbar.
        if (listFriend.Count <= 0)
        {
            widgetsFriend.SetActive("Header", false);
            friendScrollbar.gameObject.SetActive(false);
        }
        else
        {
            widgetsFriend.SetActive("Header", true);
            friendScrollbar.gameObject.SetActive(true);
        }

        SetFriendAchieveInfo();
    }

    void SetFriendAchieveInfo()
    {
        // Status 3 entries drive the All button and badge, while the counter shows status 2
        // entries out of MaxChallengeCount.
        int count = PlayerData.dicFriendAchievement.Values.Where(_a => _a.status == 3).Count();

        widgetsFriend.SetImageValue("Header/Counter/Frame/Values/NowValue", GetNowChallengeCount());
        widgetsFriend.SetImageValue("Header/Counter/Frame/Values/MaxValue", MaxChallengeCount);
        widgetsFriend.SetButton("Header/UIButton-All", count > 0 ? true : false);
        if (friendBadge != null)
        {
            friendBadge.SetActive(count > 0 ? true : false);
        }
    }

    public void OnOpenRoot()
    {
        // Both flags are set before InitAll so the lists only redraw and the friend list is
        // fetched again.
        refresh = true;
        refreshFriend = true;
        if (!first) InitAll();
        first = false;

        // Left false so later InitAll calls reuse the cached friend dictionary until a callback
        // sets it true again.
        refreshFriend = false;
    }

    public void OnClick_GetAllAchievement()
    {
        // Sends the ids of all clearable achievements; the badge is hidden at once, before any
        // reply arrives.
        int[] targets = PlayerData.dicAchievement.Values.Where(_a => _a.enableClear).Select(_a => _a.achievement_id).ToArray();
        NetworkManager.f_Request(new ProtocolAchievement.SendReportAchievement(targets));
        achieveBadge.gameObject.SetActive(false);
    }

    public void OnClick_GetAllDaily()
    {
        int[] targets = PlayerData.dicDailyAchievement.Values.Where(_d => _d.enableClear).Select(_d => _d.achievement_id).ToArray();
        NetworkManager.f_Request(new ProtocolAchievement.SendReportDaily(targets));
        dailyBadge.gameObject.SetActive(false);
    }

    public void OnClick_GetAllFriend()
    {
        // Friend entries are reported by friend_seq_num, not by achievement_id.
        int[] targets = PlayerData.dicFriendAchievement.Values.Where(_d => _d.status == 3).Select(_d => _d.friend_seq_num).ToArray();
        NetworkManager.f_Request(new ProtocolAchievement.SendReportFriendAchievement(targets));
        friendBadge.gameObject.SetActive(false);
    }

    public void OnClick_FriendSearch()
    {
        SceneSequence.f_ChangeScene("Friend", 0, null, false, false, false);
    }

    public void OnClick_NyaCode()
    {
        GeneralRoot.popup.PushOpen("NyaCode");
    }


    public void OnClick_Nyantori()
    {
        SceneSequence.f_ChangeScene("BattleRoom", 0, null, false, false, false);
    }

    public void OnClickHelp()
    {
        PopupWebView.OpenWebByKey("HowtoMission", false, false);
    }

    // ========================================
    // コールバック関数
    // ==========
    void RecvCallback_ReportAchievement(Protocol.NetworkRecvData _recv)
    {
        var recv = _recv as ProtocolAchievement.RecvReportAchievement;

        if (recv.apiSuccess)
        {
            // 報酬ダイアログ表示
            dialogReward.OpenAchievement(recv.achievements.Select(_a => _a.achievement_id).ToArray());

            // With refresh false, InitAll recreates the daily and normal elements for the new
            // counts; refresh is left true afterwards.
            refresh = false;
            InitAll();
            refresh = true;
        }
    }

    void RecvCallback_ReportDaily(Protocol.NetworkRecvData _recv)
    {
        var recv = _recv as ProtocolAchievement.RecvReportDaily;

        if (recv.apiSuccess)
        {
            // 報酬ダイアログ表示
            dialogReward.OpenDailyAchievement(recv.daily_achievements.Select(_d => _d.achievement_id).ToArray());

            // refresh stays false after this call, while refreshFriend true makes the next
            // InitFriend fetch from the server.
            refresh = false;
            InitAll();
            refreshFriend = true;
        }
    }

    void RecvCallback_ReportFriendAchievement(Protocol.NetworkRecvData _recv)
    {
        var recv = _recv as ProtocolAchievement.RecvReportFriendAchievement;

        if (recv.apiSuccess)
        {
            List<int> achieveList = new List<int>();
            for (int i = 0; i < recv.recieved_achievements.Length; ++i)
            {
                // This lookup has to run before dicFriendAchievement is cleared below, since it
                // reads the old entries by sequence number.
                var friendInfo = PlayerData.f_GetFriendAchievementInfo(recv.recieved_achievements[i].friend_seq_num);
                achieveList.Add(friendInfo.achievement_id);
            }
            var targets = achieveList.ToArray();


            // 報酬ダイアログ表示
            dialogReward.OpenFriendAchievement(targets);

            // The dictionary is replaced by the server's list, each entry gets f_CalculateParam
            // before being stored, and a repeated friend_seq_num keeps the last entry.
            PlayerData.dicFriendAchievement.Clear();
            for (int i = 0; i < recv.friend_achievements.Length; ++i)
            {
                var achieveInfo = recv.friend_achievements[i];
                achieveInfo.f_CalculateParam();
                PlayerData.dicFriendAchievement[achieveInfo.friend_seq_num] = achieveInfo;
            }
            listFriend = new List<PlayerData.FriendAchievementInfo>(PlayerData.dicFriendAchievement.Values);
            // The friend view is recreated directly for the new count; InitAll then passes the
            // same dictionary through CallbackFriendAchievementList because refreshFriend is
            // false.
            scrollViewFriend.CreateElements(listFriend.Count);

            refreshFriend = false;
            // refresh true makes the daily and normal lists only redraw; both flags are then set
            // back to fetch-and-recreate.
            refresh = true;
            InitAll();
            refreshFriend = true;
            refresh = false;
        }
    }

    void RecvCallback_StartFriendAchievement(Protocol.NetworkRecvData _recv)
    {
        var recv = _recv as ProtocolAchievement.RecvStartFriendAchievement;

        if (recv.apiSuccess)
        {
            // Same replace-and-rebuild as the report callback, without the reward dialog or the
            // direct CreateElements call.
            PlayerData.dicFriendAchievement.Clear();
            for (int i = 0; i < recv.friend_achievements.Length; ++i)
            {
                var achieveInfo = recv.friend_achievements[i];
                achieveInfo.f_CalculateParam();
                PlayerData.dicFriendAchievement[achieveInfo.friend_seq_num] = achieveInfo;
            }

            refreshFriend = false;
            refresh = true;
            InitAll();
            refreshFriend = true;
            refresh = false;
        }
        else
        {
            // On failure the dictionary and all views are left unchanged.
            Debug.LogWarning("Refresh friend achievement Error!!!");
            // エラー
        }
    }

    void RecvCallback_ChallengeFriendAchievement(Protocol.NetworkRecvData _recv)
    {
        var recv = _recv as ProtocolAchievement.RecvChallengeFriendAchievement;

        if (recv.apiSuccess)
        {
            // Replaces the friend dictionary and rebuilds the views, as in the report callback.
            PlayerData.dicFriendAchievement.Clear();
            for (int i = 0; i < recv.friend_achievements.Length; ++i)
            {
                var achieveInfo = recv.friend_achievements[i];
                achieveInfo.f_CalculateParam();
                PlayerData.dicFriendAchievement[achieveInfo.friend_seq_num] = achieveInfo;
            }
            listFriend = new List<PlayerData.FriendAchievementInfo>(PlayerData.dicFriendAchievement.Values);
            scrollViewFriend.CreateElements(listFriend.Count);

            refreshFriend = false;
            refresh = true;
            InitAll();
            refreshFriend = true;
            refresh = false;
        }
        else
        {
            Debug.LogWarning("Challenge friend achievement Error!!!");
            // エラー
        }
    }

    void RecvCallback_BreakFriendAchievement(Protocol.NetworkRecvData _recv)
    {
        var recv = _recv as ProtocolAchievement.RecvBreakFriendAchievement;

        if (recv.apiSuccess)
        {
            // Same replace-and-rebuild sequence as the challenge callback.
            PlayerData.dicFriendAchievement.Clear();
            for (int i = 0; i < recv.friend_achievements.Length; ++i)
            {
                var achieveInfo = recv.friend_achievements[i];
                achieveInfo.f_CalculateParam();
                PlayerData.dicFriendAchievement[achieveInfo.friend_seq_num] = achieveInfo;
            }
            listFriend = new List<PlayerData.FriendAchievementInfo>(PlayerData.dicFriendAchievement.Values);
            scrollViewFriend.CreateElements(listFriend.Count);

            refreshFriend = false;
            refresh = true;
            InitAll();
            refreshFriend = true;
            refresh = false;
        }
        else
        {
            Debug.LogWarning("Challenge break achievement Error!!!");
            // エラー
        }
    }
}
