/*
 * Holds the latest battle-map snapshot from the server and keeps polling for changes. Initialize
 * registers RecvCallback_BattleData and sends an initial request. Each reply is merged into
 * battleData: user positions, stage data and the message log, whose lines go to the HUD signage.
 * Stage data is then tagged with player numbers, SpaceBattleMap is refreshed, and the initialize
 * and isRequesting flags are cleared. From then on, Update sends a new request once server time
 * reaches nextRequestTime, and EndBattleMap drops the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMapData : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so each newly awakened component overwrites it.
    /// </summary>
    private static BattleMapData m_Instance;
    public static BattleMapData Instance
    {
        get { return m_Instance; }
        private set { m_Instance = value; }
    }

    /// <summary>
    /// Stays null until a successful reply carries battle data; areaID, battleUserDatas and
    /// stageLayouts dereference it, so they must not be read before that.
    /// </summary>
    private ProtocolBattle.BattleData battleData = null;

    /// <summary>
    /// send_time of the last entry in the most recent non-empty message log, passed with every
    /// request.
    /// </summary>
    private long lastTimeMessage;
    /// <summary>
    /// Server unix time at which Update polls next, copied from the reply's nextPollingTime.
    /// </summary>
    private long nextRequestTime;

    /// <summary>
    /// Set when a request is sent and cleared by the callback, so Update never stacks a second poll
    /// while one is pending.
    /// </summary>
    private bool isRequesting = false;
    /// <summary>
    /// True from Initialize until the first reply arrives, successful or not;
    /// SceneBattleMap.WaitLoad waits on it through initializing.
    /// </summary>
    private bool initialize = true;

    private List<ProtocolBattle.MessageLog> listMessageLog = new List<ProtocolBattle.MessageLog>();

    public bool initializing { get { return initialize; } }
    public int areaID { get { return battleData.area_id; } }
    public ProtocolBattle.BattleUserData[] battleUserDatas { get { return battleData.battle_user_data; } }
    public ProtocolBattle.StageLayout[] stageLayouts { get { return battleData.stage_layout; } }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!initialize && !isRequesting)
        {
            // Polling starts only after the first reply; before that, Initialize's own request is
            // the only one.
            if (nextRequestTime <= PlayerData.f_ServerUnixTime()) RequestBattleData(false);
        }
    }

    public void Initialize()
    {
        initialize = true;
        RegistProtocol();
        RequestBattleData(true);
    }

    public void EndBattleMap()
    {
        ReleaseProtocol();
    }

    /// <summary>
    /// Returns null when no snapshot exists yet or no layout has that stage number.
    /// </summary>
    public ProtocolBattle.StageLayout GetStageInfo(int _stageNum)
    {
        ProtocolBattle.StageLayout stageInfo = null;
        if
        (
            battleData != null &&
            stageLayouts != null
        )
        {
            stageInfo = System.Array.Find(stageLayouts, _l => _l.stage_number == _stageNum);
        }

        return stageInfo;
    }

    public ProtocolBattle.BattleUserData GetUserInfoByUserID(string _openUserID)
    {
        ProtocolBattle.BattleUserData userInfo = null;
        if
        (
            battleData != null &&
            battleUserDatas != null
        )
        {
            userInfo = System.Array.Find(battleUserDatas, _u => _u.open_user_id == _openUserID);
        }

        return userInfo;
    }

    // ====================
    // protocol callback
    // ==========
    void RecvCallback_BattleData(Protocol.NetworkRecvData _recv)
    {
        ProtocolBattle.RecvBattleData recv = (ProtocolBattle.RecvBattleData)_recv;

        if (recv.apiSuccess)
        {
            // Only successful replies move the polling time; after a failure the old time stays,
            // so Update polls again as soon as the flags clear if that time has passed.
            nextRequestTime = recv.nextPollingTime;

            // A reply without battleData keeps the previous snapshot, and the updates below merge
            // into it.
            if (recv.battleData != null)
            {
                battleData = recv.battleData;
            }

            // Positions are matched by open_user_id into the currently stored users.
            for (int bup = 0; bup < recv.battlePositionDatas.Length; bup++)
            {
                // Array.Find returns null for an unknown user or stage number; such updates are
                // skipped.
                var buInfo = System.Array.Find(battleUserDatas, _u => _u.open_user_id == recv.battlePositionDatas[bup].open_user_id);
                if (buInfo != null) buInfo.battlePositionData = recv.battlePositionDatas[bup];
            }

            for (int sd = 0; sd < recv.stageDatas.Length; sd++)
            {
                var sInfo = System.Array.Find(stageLayouts, _s => _s.stage_number == recv.stageDatas[sd].stage_number);
                if (sInfo != null) sInfo.stageData = recv.stageDatas[sd];
            }

            // The log is replaced, not appended, so it holds only this reply's messages.
            listMessageLog = new List<ProtocolBattle.MessageLog>(recv.messageLogs);

            if (listMessageLog.Count > 0)
            {
                lastTimeMessage = listMessageLog[listMessageLog.Count - 1].send_time;

                List<string> messages = new List<string>();

                for (int i = 0; i < listMessageLog.Count; ++i)
                {
                    listMessageLog[i].messageDB = BattleDB.f_GetMessageDataByMessageID(listMessageLog[i].message_id);

                    ProtocolBattle.BattleUserData userInfo = System.Array.Find(battleUserDatas, _u => _u.open_user_id == listMessageLog[i].open_user_id);
                    // Entries with an unknown user or message ID are left out of the signage but
                    // stay in listMessageLog, with messageDB possibly null.
                    if (userInfo == null || listMessageLog[i].messageDB == null) continue;

                    messages.Add(string.Format("{0}: {1}", userInfo.user_name, listMessageLog[i].messageDB.message));
                }

                GeneralRoot.hud.signage.AddMessage(messages.ToArray());
            }

            // MapにPlayerNumber付与
            for (int i = 0; i < stageLayouts.Length; ++i)
            {
                if (stageLayouts[i].stageData != null)
                {
                    // Copies the owner's player_number onto each occupied stage's data, looked up
                    // by open_user_id.
                    ProtocolBattle.BattleUserData userInfo = GetUserInfoByUserID(stageLayouts[i].stageData.open_user_id);
                    if (userInfo != null) stageLayouts[i].stageData.playerNumber = userInfo.player_number;
                }
            }

            SpaceBattleMap.Refresh();
        }

        // Cleared on failure too, so a failed first reply still ends WaitLoad's wait and starts
        // polling.
        initialize = false;
        isRequesting = false;
    }

    void RegistProtocol()
    {
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_BattleData, RecvCallback_BattleData);
    }

    void ReleaseProtocol()
    {
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_BattleData, RecvCallback_BattleData);
    }

    void RequestBattleData(bool _isInitial)
    {
        isRequesting = true;
        NetworkManager.f_Request(new ProtocolBattle.SendBattleData(BattleCtx.instanceID, _isInitial, lastTimeMessage));
    }
}
