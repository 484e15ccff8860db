/*
 * Registers the world and shooting message paths with NetworkManager and defines, as nested
 * classes, the request and reply types for each path. Each Send class passes its path to the
 * Protocol.BaseSendData constructor and fills its payload with f_AddData. Each Recv class reads
 * reply fields through getters, and caches arrays once in f_ParseContent. The f_SetDebugData
 * overrides build a reply locally from the request's data, PlayerData and the stage tables, then
 * mark it Success. In a shooting round, a start request returns a shooting key, and an end request
 * sends a key together with a log built by GetShootingLog. The static skipTimes carries the skip
 * count from SendSkipShooting to RecvSkipShooting.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The path-to-reply-type registration happens only in Awake, so it takes effect only once Unity
/// has run Awake on an instance of this component.
/// </summary>
public class ProtocolQuest : MonoBehaviour
{
  /// <summary>
  /// Set by every SendSkipShooting constructor and returned by RecvSkipShooting.skipTimes, so it
  /// holds the count of the most recently constructed skip request, not a value from the reply
  /// content.
  /// </summary>
  public static int skipTimes = 0;

  /// <summary>
  /// Stage mission types (TourDB.StageMission.mission_type) with shooting progress. The result
  /// screen lists them in this order and 8 to 12 as types without progress, so the first seven
  /// take 1 to 7 and the two attack types follow 12 (UtilMission keeps 15 for the pass mission).
  /// </summary>
  public enum MissionType
  {
    ALL_SCORE = 1,
    FEVER_NUM = 2,
    SKILL_NUM = 3,
    GROUP_DOWN = 4,
    COMBO_NUM = 5,
    CHAIN_NUM = 6,
    BALL_RATIO = 7,
    ELEMENT_ATK = 13,
    VOLAT_ATK = 14,
  }

  /// <summary>
  /// Mission range types (TourDB.StageMission.range_type): 0 and below mean no range (TourDB), so
  /// the two ranges take 1 and 2; which is which is chosen, as nothing in the code fixes it.
  /// </summary>
  public enum MissionRangeType
  {
    UNDER = 1,
    UP = 2,
  }

  #region MsgType

  /// <summary>
  /// Each path string is used in three places: the Send constructor, the Recv constructor and the
  /// registration in Awake. A request and its reply must use the same property for the reply to map
  /// to its Recv type.
  /// </summary>
  public static string MsgType_AreaData { get { return "world/get-area-data"; } }
  public static string MsgType_StageData { get { return "world/get-stage-data"; } }
  public static string MsgType_StageBoostData { get { return "world/get-stage-boost-data"; } }
  public static string MsgType_StageFactoryData { get { return "world/get-stage-factory-data"; } }
  public static string MsgType_CollectFactory { get { return "world/collect-stage-factory-data"; } }
  public static string MsgType_UpdateAreaStatus { get { return "world/update-area-status"; } }
  public static string MsgType_KeeperCharacter { get { return "world/set-keeper-character"; } }
  public static string MsgType_StageRanking { get { return "world/get-stage-ranking-data"; } }

  /// <summary>
  /// The shooting paths come in start/end pairs for the regular, daily ranking, weekly ranking and
  /// growth modes, plus a single skip path. The growth pair uses the growthEvent prefix rather than
  /// shooting.
  /// </summary>
  public static string MsgType_StartShooting { get { return "shooting/start-shooting"; } }
  public static string MsgType_EndShooting { get { return "shooting/end-shooting"; } }
  public static string MsgType_SkipShooting { get { return "shooting/skip-shooting"; } }
  public static string MsgType_StartDailyRankingShooting { get { return "shooting/start-daily-ranking-shooting"; } }
  public static string MsgType_EndDailyRankingShooting { get { return "shooting/end-daily-ranking-shooting"; } }
  public static string MsgType_StartWeeklyRankingShooting { get { return "shooting/start-weekly-ranking-shooting"; } }
  public static string MsgType_EndWeeklyRankingShooting { get { return "shooting/end-weekly-ranking-shooting"; } }
  public static string MsgType_StartGrowthShooting { get { return "growthEvent/start-shooting"; } }
  public static string MsgType_EndGrowthShooting { get { return "growthEvent/end-shooting"; } }

  #endregion

  /// <summary>
  /// Maps each of the 17 paths declared above to its Recv class, one call per path. A path added
  /// above needs its own line here, or its replies are not bound to a type by this class.
  /// </summary>
  private void Awake()
  {
    NetworkManager.f_RegisterMessageType(MsgType_AreaData, typeof(RecvAreaData));
    NetworkManager.f_RegisterMessageType(MsgType_StageData, typeof(RecvStageData));
    NetworkManager.f_RegisterMessageType(MsgType_StageBoostData, typeof(RecvStageBoostData));
    NetworkManager.f_RegisterMessageType(MsgType_StageFactoryData, typeof(RecvStageFactoryData));
    NetworkManager.f_RegisterMessageType(MsgType_CollectFactory, typeof(RecvCollectFactory));
    NetworkManager.f_RegisterMessageType(MsgType_UpdateAreaStatus, typeof(RecvUpdateAreaStatus));
    NetworkManager.f_RegisterMessageType(MsgType_KeeperCharacter, typeof(RecvKeeperCharacter));
    NetworkManager.f_RegisterMessageType(MsgType_StageRanking, typeof(RecvStageRanking));
    NetworkManager.f_RegisterMessageType(MsgType_StartShooting, typeof(RecvStartShooting));
    NetworkManager.f_RegisterMessageType(MsgType_EndShooting, typeof(RecvEndShooting));
    NetworkManager.f_RegisterMessageType(MsgType_SkipShooting, typeof(RecvSkipShooting));
    NetworkManager.f_RegisterMessageType(MsgType_StartDailyRankingShooting, typeof(RecvStartDailyRankingShooting));
    NetworkManager.f_RegisterMessageType(MsgType_EndDailyRankingShooting, typeof(RecvEndDailyRankingShooting));
    NetworkManager.f_RegisterMessageType(MsgType_StartWeeklyRankingShooting, typeof(RecvStartWeeklyRankingShooting));
    NetworkManager.f_RegisterMessageType(MsgType_EndWeeklyRankingShooting, typeof(RecvEndWeeklyRankingShooting));
    NetworkManager.f_RegisterMessageType(MsgType_StartGrowthShooting, typeof(RecvStartGrowthShooting));
    NetworkManager.f_RegisterMessageType(MsgType_EndGrowthShooting, typeof(RecvEndGrowthShooting));
  }

  /// <summary>
  /// Flattens one round's results into the nested dictionary that all four end requests send as
  /// shooting_log_data. The nine counters go in as top-level keys, and each of the five arrays
  /// becomes a list of two-key dictionaries. Each array must be non-null because its Length is
  /// read, but an empty array simply yields an empty list.
  /// </summary>
  public static Dictionary<string, object> GetShootingLog(
    int _score, int _feverCount,
    int _skillCount, int _comboCount, int _ballCount, int _ballHitCount, int _bombChainCount, int _groupDoonCount, int _gimmickDoonCount,
    ElementData[] _elementDatas, TargetData[] _targetDatas, MatonekoData[] _matonekoDatas, TimelineData[] _timelineDatas, ShootingDropData[] _dropDatas)
  {
    Dictionary<string, object> log = new Dictionary<string, object>();
    log["score"] = _score;
    log["fever_count"] = _feverCount;
    log["skill_count"] = _skillCount;
    log["combo_count"] = _comboCount;
    log["ball_count"] = _ballCount;
    log["ball_hit_count"] = _ballHitCount;
    log["bomb_chain_count"] = _bombChainCount;
    log["group_doon_count"] = _groupDoonCount;
    log["gimmick_doon_count"] = _gimmickDoonCount;

    // Element entries are stored with ToArray, while the other four collections stay Lists. Both
    // implement IList, which is how RecvEndGrowthShooting reads drop_data back.
    List<Dictionary<string, object>> elementList = new List<Dictionary<string, object>>();
    for (int i = 0; i < _elementDatas.Length; i++)
    {
      Dictionary<string, object> data = new Dictionary<string, object>();
      data["element_type"] = _elementDatas[i].element_type;
      data["doon_count"] = _elementDatas[i].doon_count;
      elementList.Add(data);
    }
    log["element_data"] = elementList.ToArray();

    List<Dictionary<string, object>> targetList = new List<Dictionary<string, object>>();
    for (int i = 0; i < _targetDatas.Length; i++)
    {
      Dictionary<string, object> data = new Dictionary<string, object>();
      data["target_id"] = _targetDatas[i].target_id;
      data["doon_count"] = _targetDatas[i].doon_count;
      targetList.Add(data);
    }
    // The dictionary keys written here, such as target_id and doon_count, match the field names of
    // the nested data classes declared below.
    log["target_data"] = targetList;

    List<Dictionary<string, object>> matonekoList = new List<Dictionary<string, object>>();
    for (int i = 0; i < _matonekoDatas.Length; i++)
    {
      Dictionary<string, object> data = new Dictionary<string, object>();
      data["matoneko_id"] = _matonekoDatas[i].matoneko_id;
      data["doon_count"] = _matonekoDatas[i].doon_count;
      matonekoList.Add(data);
    }
    log["matoneko_data"] = matonekoList;

    List<Dictionary<string, object>> timelineList = new List<Dictionary<string, object>>();
    for (int i = 0; i < _timelineDatas.Length; i++)
    {
      Dictionary<string, object> data = new Dictionary<string, object>();
      data["time"] = _timelineDatas[i].time;
      data["score"] = _timelineDatas[i].score;
      timelineList.Add(data);
    }
    log["timeline_data"] = timelineList;

    List<Dictionary<string, object>> dropList = new List<Dictionary<string, object>>();
    for (int i = 0; i < _dropDatas.Length; i++)
    {
      Dictionary<string, object> data = new Dictionary<string, object>();
      data["drop_id"] = _dropDatas[i].drop_id;
      data["drop_count"] = _dropDatas[i].drop_count;
      dropList.Add(data);
    }
    // drop_data is later read back per entry by its drop_id key when the growth end reply computes
    // rewards.
    log["drop_data"] = dropList;

    return log;
  }

  #region class

  /// <summary>
  /// Mirrors one drop_data entry of a start reply. The start debug replies fill it field by field;
  /// the three-argument constructor sets the same three fields in one call.
  /// </summary>
  public class DropData
  {
    public int drop_id;
    public int drop_type;
    public int drop_value;

    public DropData() { }
    public DropData(int _drop_id, int _drop_type, int _drop_value)
    {
      drop_id = _drop_id;
      drop_type = _drop_type;
      drop_value = _drop_value;
    }
  }

  /// <summary>
  /// ElementData, TargetData, MatonekoData, TimelineData and ShootingDropData are the inputs to
  /// GetShootingLog. TimelineData also types the ghost timeline in the weekly start reply.
  /// </summary>
  public class ElementData
  {
    public int element_type;
    public int doon_count;
  }

  public class TargetData
  {
    public int target_id;
    public int doon_count;
  }

  public class MatonekoData
  {
    public int matoneko_id;
    public int doon_count;
  }

  public class TimelineData
  {
    public int time;
    public int score;
  }

  public class ShootingDropData
  {
    public int drop_id;
    public int drop_count;
  }

  /// <summary>
  /// Read from the item arrays inside bonus_data. Its field names match the item_id and item_count
  /// keys that the debug replies write, which lets MiniAccessor.f_DictionaryToClass convert those
  /// dictionaries back into this class.
  /// </summary>
  public class ItemData
  {
    public int item_id;
    public int item_count;
  }

  /// <summary>
  /// Matches the character_seq_num and character_exp keys that the end debug replies write into
  /// bonus_data.character_data.
  /// </summary>
  public class CharacterData
  {
    public int character_seq_num;
    public int character_exp;
  }

  /// <summary>
  /// Read from bonus_data.stage_data. The regular end debug reply sets add_score to the logged
  /// score.
  /// </summary>
  public class StageData
  {
    public int add_score;
  }

  /// <summary>
  /// Read through f_GetClass from the bonus_data object. The debug replies write coin and user_exp
  /// there as numbers and user_level_up_flg as the string "0".
  /// </summary>
  public class BonusData
  {
    public int coin;
    public int user_exp;
    public int user_level_up_flg;
  }

  #endregion

  /// <summary>
  /// エリア情報取得
  /// </summary>
  public class SendAreaData : Protocol.BaseSendData
  {
    /// <summary>
    /// Sends the caller's timestamp as last_time; nothing else is added to the request.
    /// </summary>
    public SendAreaData(long _time) : base(MsgType_AreaData)
    {
      f_AddData("last_time", _time);
    }
  }
  public class RecvAreaData : Protocol.BaseRecvData
  {
    /// <summary>
    /// The getter reads the reply content on every access, whereas the areas array is parsed once
    /// in f_ParseContent and then kept.
    /// </summary>
    public long accessTime { get { return f_GetValue<long>("access_time"); } }
    public PlayerData.AreaInfo[] areas { get; private set; }

    public RecvAreaData() : base(MsgType_AreaData) { }

    public override void f_ParseContent()
    {
      areas = f_GetClassArray<PlayerData.AreaInfo>("area_data");
    }

    /// <summary>
    /// Builds three Active areas with IDs 101001, 101002 and 101003 (101001 + i). It stamps
    /// access_time with the current server time and calls the base method last, after all content
    /// has been added.
    /// </summary>
    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      List<PlayerData.AreaInfo> list = new List<PlayerData.AreaInfo>();
      for (int i = 0; i < 3; i++)
      {
        PlayerData.AreaInfo info = new PlayerData.AreaInfo();
        info.area_id = 101001 + i;
        info.status = (int)PlayerData.eAreaStatus.Active;
        list.Add(info);
      }

      f_Debug_AddClassArray("area_data", list.ToArray());
      f_Debug_AddData("access_time", PlayerData.f_ServerUnixTime());
      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ステージ情報取得
  /// </summary>
  public class SendStageData : Protocol.BaseSendData
  {
    public SendStageData(long _time) : base(MsgType_StageData)
    {
      f_AddData("last_time", _time);
    }
  }
  public class RecvStageData : Protocol.BaseRecvData
  {
    public long accessTime { get { return f_GetValue<long>("access_time"); } }
    public int[] lastPlayStageIDs { get { return f_GetValueArray<int>("last_play_stage_id"); } }
    public PlayerData.StageInfo[] stages { get; private set; }

    public RecvStageData() : base(MsgType_StageData) { }

    public override void f_ParseContent()
    {
      stages = f_GetClassArray<PlayerData.StageInfo>("stage_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      List<PlayerData.StageInfo> list = new List<PlayerData.StageInfo>();
      // Builds 21 stages, seven per area, with ID = 101001001 + i % 7 + (i / 7) * 1000. For
      // example, i = 0 gives 101001001, i = 6 gives 101001007, i = 7 gives 101002001 and i = 20
      // gives 101003007.
      for (int i = 0; i < 3 * 7; i++)
      {
        int stageID = 101001001 + i % 7 + i / 7 * 1000;
        PlayerData.StageInfo stageData = PlayerData.f_GetStageInfo(stageID);

        // 未取得のステージは取得したことにする
        PlayerData.StageInfo info = new PlayerData.StageInfo();
        // Stages that PlayerData already holds are copied field by field, so their current values
        // are kept. Any other stage is marked Clear with a score from 50000 to 59999 (Unity's
        // integer Random.Range excludes the maximum).
        if (stageData == null)
        {
          info.stage_id = stageID;
          info.status = (int)PlayerData.eStageStatus.Clear;
          info.total_score = UnityEngine.Random.Range(50000, 60000);
          // Only IDs below 101001007 get a random mission count of 0 to 2. Every other stage,
          // including all stages of areas 2 and 3 (e.g. 101002001), gets 3.
          info.mission_clear_count = stageID < 101001007 ? UnityEngine.Random.Range(0, 3) : 3;
          info.keeper_character_seq_num = 0;
          // Only stages 101001005 and 101001006 get a nonzero stage_boss_stage_id; all others get
          // 0.
          info.stage_boss_stage_id = (stageID == 101001005 || stageID == 101001006) ? 101001901 : 0;
        }
        else
        {
          info.stage_id = stageData.stage_id;
          info.status = stageData.status;
          info.total_score = stageData.total_score;
          info.mission_clear_count = stageData.mission_clear_count;
          info.keeper_character_seq_num = stageData.keeper_character_seq_num;
          info.stage_boss_stage_id = stageData.stage_boss_stage_id;
        }
        list.Add(info);
      }

      f_Debug_AddClassArray("stage_data", list.ToArray());
      f_Debug_AddData("access_time", PlayerData.f_ServerUnixTime());
      // last_play_stage_id is always the single-element array holding 101001001.
      f_Debug_AddData("last_play_stage_id", new int[] { 101001001 });
      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ブースト情報取得
  /// </summary>
  public class SendStageBoostData : Protocol.BaseSendData
  {
    public SendStageBoostData(long _time) : base(MsgType_StageBoostData)
    {
      f_AddData("last_time", _time);
    }
  }
  public class RecvStageBoostData : Protocol.BaseRecvData
  {
    public long accessTime { get { return f_GetValue<long>("access_time"); } }
    public long nextUpdateTime { get { return f_GetValue<long>("next_update_time"); } }
    public PlayerData.StageBoostInfo[] boostStages { get; private set; }

    public RecvStageBoostData() : base(MsgType_StageBoostData) { }

    public override void f_ParseContent()
    {
      boostStages = f_GetClassArray<PlayerData.StageBoostInfo>("stage_boost_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      List<PlayerData.StageBoostInfo> list = new List<PlayerData.StageBoostInfo>();
      // Boosts stages 101001001, 101002001 and 101003001 (i * 1000 apart). Their boost_type values
      // are consecutive, starting at TicketBoostStagePointUp, and their window runs from an hour
      // before to an hour after the current server time.
      for (int i = 0; i < 3; i++)
      {
        PlayerData.StageBoostInfo info = new PlayerData.StageBoostInfo();
        info.stage_id = 101001001 + i * 1000;
        info.boost_type = i + (int)UserBoostStageLayer.eBoostType.TicketBoostStagePointUp;
        info.boost_rate = 2;
        info.start_time = PlayerData.f_ServerUnixTime() - 3600;
        info.end_time = PlayerData.f_ServerUnixTime() + 3600;
        info.status = (int)PlayerData.eBoostStatus.Boosted;
        list.Add(info);
      }

      f_Debug_AddClassArray("stage_boost_data", list.ToArray());
      f_Debug_AddData("access_time", PlayerData.f_ServerUnixTime());
      // next_update_time matches the end of the boost windows above, one hour after the server
      // time.
      f_Debug_AddData("next_update_time", PlayerData.f_ServerUnixTime() + 3600);
      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ステージ 生産工場取得
  /// </summary>
  public class SendStageFactoryData : Protocol.BaseSendData
  {
    public SendStageFactoryData() : base(MsgType_StageFactoryData)
    { 
    }
  }
  public class RecvStageFactoryData : Protocol.BaseRecvData
  {
    public PlayerData.StageFactoryInfo[] stageFactories { get; private set; }

    public RecvStageFactoryData() : base(MsgType_StageFactoryData) { }

    public override void f_ParseContent()
    {
      stageFactories = f_GetClassArray<PlayerData.StageFactoryInfo>("stage_factory_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      List<PlayerData.StageFactoryInfo> list = new List<PlayerData.StageFactoryInfo>();
      // Builds 18 factories, six per area, with stage IDs from 101001001 + i % 6 + (i / 6) * 1000.
      // For example, i = 6 gives 101002001.
      for (int i = 0; i < 3 * 6; i++)
      {
        PlayerData.StageFactoryInfo info = new PlayerData.StageFactoryInfo();
        info.stage_id = 101001001 + i % 6 + i / 6 * 1000;
        // factory_type comes from the parity of the stage ID: odd IDs such as 101001001 give 2,
        // and even IDs such as 101001002 give 1.
        info.factory_type = info.stage_id % 2 + 1;
        info.created_count = 0;
        info.next_time = PlayerData.f_ServerUnixTime() + 10;
        info.max_create_count = 10;
        info.create_seconds_per = 40;
        list.Add(info);
      }

      f_Debug_AddClassArray("stage_factory_data", list.ToArray());
      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ステージ 生産工場回収
  /// </summary>
  public class SendCollectFactory : Protocol.BaseSendData
  {
    /// <summary>
    /// stage_id is added only when it is positive. With the default of 0 the request carries no
    /// stage ID, and the debug reply then sums every collectable factory.
    /// </summary>
    public SendCollectFactory(int _stageID = 0) : base(MsgType_CollectFactory)
    {
      if (_stageID > 0)
        f_AddData("stage_id", _stageID);
    }
  }
  public class RecvCollectFactory : Protocol.BaseRecvData
  {
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public int isFullCollectHeart { get { return f_GetValue<int>("is_full_collect_heart"); } }
    public int isFullCollectCoin { get { return f_GetValue<int>("is_full_collect_coin"); } }
    /// <summary>
    /// Both counts are read from the nested collect_data object by a key path.
    /// </summary>
    public int heartCount { get { return f_GetValue<int>(new string[] { "collect_data", "heart_count" }, 0); } }
    public int coinCount { get { return f_GetValue<int>(new string[] { "collect_data", "coin_count" }, 0); } }
    public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }
    public PlayerData.StageFactoryInfo[] stageFactories { get; private set; }

    public RecvCollectFactory() : base(MsgType_CollectFactory) { }

    public override void f_ParseContent()
    {
      stageFactories = f_GetClassArray<PlayerData.StageFactoryInfo>("stage_factory_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);
      // _send must be the SendCollectFactory this reply answers. The as-cast gives null otherwise,
      // and the next line would then throw.
      SendCollectFactory send = (_send as SendCollectFactory);
      int stageID = send.f_DebugGetData<int>("stage_id");

      List<int> stageIDs = new List<int>();

      f_Debug_AddData("stage_id", stageID);
      // Both full-collect flags are always reported as 1, whatever was collected.
      int isFullCollectHeart = 1;
      int isFullCollectCoin = 1;
      int heartCount = 0, coinCount = 0;
      // For a single stage, PlayerData must hold a factory for that ID, because its fields are
      // read without a null check. A factory counts only when is_enable_collect is true; type 1
      // adds to hearts and any other type adds to coins.
      if (stageID > 0)
      {
        PlayerData.StageFactoryInfo factoryInfo = PlayerData.f_GetStageFactoryInfo(stageID);
        if (factoryInfo.is_enable_collect)
        {
          if (factoryInfo.factory_type == 1)
            heartCount = factoryInfo.now_collect_count;
          else
            coinCount = factoryInfo.now_collect_count;

          stageIDs.Add(stageID);
        }
      }
      else
      {
        // When no positive stage ID was sent, every collectable factory is summed. For example,
        // two type-1 factories holding 3 and 4 give heartCount 7, and both stage IDs are listed
        // for reset.
        foreach (var factoryInfo in PlayerData.dicStageFactory.Values)
        {
          if (factoryInfo.is_enable_collect)
          {
            if (factoryInfo.factory_type == 1)
              heartCount = heartCount + factoryInfo.now_collect_count;
            else
              coinCount = coinCount + factoryInfo.now_collect_count;

            stageIDs.Add(factoryInfo.stage_id);
          }
        }
      }

      f_Debug_AddData("is_full_collect_heart", isFullCollectHeart);
      f_Debug_AddData("is_full_collect_coin", isFullCollectCoin);
      Dictionary<string, object> collectData = new Dictionary<string, object>();
      collectData["heart_count"] = heartCount;
      collectData["coin_count"] = coinCount;
      f_Debug_AddData("collect_data", collectData);

      Dictionary<string, object> userData = new Dictionary<string, object>();
      Dictionary<string, object> heartData = new Dictionary<string, object>();
      // The returned user_data adds the collected amounts to the current hearts and free coins.
      // Max hearts and paid coins are passed through unchanged.
      heartData["heart_count"] = PlayerData.player.heart + heartCount;
      heartData["max_heart_count"] = PlayerData.player.max_heart;
      userData["heart_data"] = heartData;
      Dictionary<string, object> coinData = new Dictionary<string, object>();
      coinData["free_coin_count"] = PlayerData.player.free_coin + coinCount;
      coinData["paid_coin_count"] = PlayerData.player.paid_coin;
      userData["coin_data"] = coinData;
      f_Debug_AddData("user_data", userData);

      List<PlayerData.StageFactoryInfo> dataList = new List<PlayerData.StageFactoryInfo>();
      // Each collected factory comes back reset: created_count 0, next_time ten seconds ahead, and
      // the same limits as the stage factory debug reply. Its factory_type is recomputed from the
      // stage ID parity rather than copied.
      for (int i = 0; i < stageIDs.Count; i++)
      {
        PlayerData.StageFactoryInfo info = new PlayerData.StageFactoryInfo();
        info.stage_id = stageIDs[i];
        info.factory_type = info.stage_id % 2 + 1;
        info.created_count = 0;
        info.next_time = PlayerData.f_ServerUnixTime() + 10;
        info.max_create_count = 10;
        info.create_seconds_per = 40;
        dataList.Add(info);
      }

      f_Debug_AddClassArray("stage_factory_data", dataList.ToArray());
      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// エリア ステータス更新
  /// </summary>
  public class SendUpdateAreaStatus : Protocol.BaseSendData
  {
    public SendUpdateAreaStatus(int _areaID, int _status) : base(MsgType_UpdateAreaStatus)
    {
      // This is the only request in this file that sets backGround.
      this.backGround = true;
      f_AddData("area_id", _areaID);
      f_AddData("status", _status);
    }
  }
  public class RecvUpdateAreaStatus : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    public PlayerData.AreaInfo areaData { get { return f_GetClass<PlayerData.AreaInfo>("area_data"); } }

    public RecvUpdateAreaStatus() : base(MsgType_UpdateAreaStatus) { }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);
      SendUpdateAreaStatus send = (_send as SendUpdateAreaStatus);

      // The sent area_id and status are read back as strings and echoed under area_data, together
      // with result 0.
      f_Debug_AddData<string>(new string[] { "area_data", "area_id" }, send.f_DebugGetData<string>("area_id"));
      f_Debug_AddData<string>(new string[] { "area_data", "status" }, send.f_DebugGetData<string>("status"));
      f_Debug_AddData("result", 0);

      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// 当番キャラ保護キャラクター設定
  /// </summary>
  public class SendKeeperCharacter : Protocol.BaseSendData
  {
    /// <summary>
    /// Sends the character serial and the stage it is assigned to; the reply returns the updated
    /// stage and that stage's factory.
    /// </summary>
    public SendKeeperCharacter(int _serial, int _stageID) : base(MsgType_KeeperCharacter)
    {
      f_AddData("character_seq_num", _serial);
      f_AddData("stage_id", _stageID);
    }
  }
  public class RecvKeeperCharacter : Protocol.BaseRecvData
  {
    /// <summary>
    /// Unlike stageFactories, which is cached in f_ParseContent, this getter parses stage_data
    /// again on each access.
    /// </summary>
    public PlayerData.StageInfo[] stages { get { return f_GetClassArray<PlayerData.StageInfo>("stage_data"); } }
    public PlayerData.StageFactoryInfo[] stageFactories { get; private set; }

    public RecvKeeperCharacter() : base(MsgType_KeeperCharacter) { }

    public override void f_ParseContent()
    {
      stageFactories = f_GetClassArray<PlayerData.StageFactoryInfo>("stage_factory_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);




      SendKeeperCharacter send = (_send as SendKeeperCharacter);
      int serial = send.f_DebugGetData<int>("character_seq_num");
      int stageID = send.f_DebugGetData<int>("stage_id");





      List<PlayerData.StageInfo> list = new List<PlayerData.StageInfo>();
      // PlayerData must already hold the stage, because its fields are read without a null check.
      // The reply copies every field but replaces keeper_character_seq_num with the sent serial.
      PlayerData.StageInfo orgData = PlayerData.f_GetStageInfo(stageID);
      PlayerData.StageInfo info = new PlayerData.StageInfo();
      info.stage_id = orgData.stage_id;
      info.status = orgData.status;
      info.total_score = orgData.total_score;
      info.mission_clear_count = orgData.mission_clear_count;
      info.keeper_character_seq_num = serial;
      info.stage_boss_stage_id = orgData.stage_boss_stage_id;
      list.Add(info);
      f_Debug_AddClassArray("stage_data", list.ToArray());



      List<PlayerData.StageFactoryInfo> list2 = new List<PlayerData.StageFactoryInfo>();
      // The factory entry is the object returned by PlayerData, added as is with no changes.
      PlayerData.StageFactoryInfo orgData2 = PlayerData.f_GetStageFactoryInfo(stageID);
      list2.Add(orgData2);
      f_Debug_AddClassArray("stage_factory_data", list2.ToArray());


      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ステージスコアランキング
  /// </summary>
  public class SendStageRanking : Protocol.BaseSendData
  {
    public SendStageRanking(int _stageID) : base(MsgType_StageRanking)
    {
      f_AddData("stage_id", _stageID);
    }
  }
  public class RecvStageRanking : Protocol.BaseRecvData
  {
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public PlayerData.RankingUserInfo[] rankingData { get; private set; }

    public RecvStageRanking() : base(MsgType_StageRanking) { }

    public override void f_ParseContent()
    {
      rankingData = f_GetClassArray<PlayerData.RankingUserInfo>("ranking_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);
      SendStageRanking send = (_send as SendStageRanking);

      List<PlayerData.RankingUserInfo> list = new List<PlayerData.RankingUserInfo>();
      // Three ranking rows with scores 100, 100 and 99, named "abc san1" to "abc san3". Each row
      // lists three characters with ID 110001003 + 1000 * (i + j) and level 20 + i + j; for
      // example, i = 1 and j = 2 give 110004003 at level 23.
      for (int i = 0; i < 3; i++)
      {
        PlayerData.RankingUserInfo info = new PlayerData.RankingUserInfo();
        info.score = (i == 2) ? 99 : 100;
        info.user_name = "abc san" + (i + 1);
        info.user_level = 43;
        info.profile_character_id = 110001003;

        List<PlayerData.RankingCharacterInfo> list2 = new List<PlayerData.RankingCharacterInfo>();
        for (int j = 0; j < 3; j++)
        {
          PlayerData.RankingCharacterInfo data = new PlayerData.RankingCharacterInfo();
          data.character_id = 110001003 + 1000 * (i + j);
          data.level = 20 + i + j;
          list2.Add(data);
        }
        info.character_data = list2.ToArray();

        list.Add(info);
      }

      // The sent stage_id is echoed back after being read as a string.
      f_Debug_AddData("stage_id", (string)send.f_DebugGetData<string>("stage_id"));
      f_Debug_AddClassArray("ranking_data", list.ToArray());
      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// シューティング開始
  /// </summary>
  public class SendStartShooting : Protocol.BaseSendData
  {
    /// <summary>
    /// Nonpositive serials are dropped, so a five-slot array {11, 0, 12, 0, 0} sends [11, 12].
    /// boost_type and boost_rate are sent only when positive, with the rate converted by
    /// float.ToString. use_heart_count is always sent.
    /// </summary>
    public SendStartShooting(int _stageID, int _stageBossStageID, int[] _joinCharacterSerials, int _boostType, float _boostRate, int _useHeartCount) : base(MsgType_StartShooting)
    {
      this.checkDate = false;
      List<int> serials = new List<int>();
      for (int i = 0; i < _joinCharacterSerials.Length; i++)
      {
        if (_joinCharacterSerials[i] > 0)
          serials.Add(_joinCharacterSerials[i]);
      }
      f_AddData("stage_id", _stageID);
      f_AddData("stage_boss_stage_id", _stageBossStageID);
      f_AddData("join_character_seq_num", serials.ToArray());
      if (_boostType > 0)
        f_AddData("boost_type", _boostType);
      if (_boostRate > 0)
        f_AddData("boost_rate", _boostRate.ToString());
      f_AddData("use_heart_count", _useHeartCount);
    }
  }
  public class RecvStartShooting : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    /// <summary>
    /// The end requests send a shooting_key back as their first field; all the start replies here
    /// expose one.
    /// </summary>
    public string shootingKey { get { return f_GetValue<string>("shooting_key"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }
    public DropData[] drops { get; private set; }

    public RecvStartShooting() : base(MsgType_StartShooting) { }

    public override void f_ParseContent()
    {
      drops = f_GetClassArray<DropData>("drop_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);



      SendStartShooting send = (_send as SendStartShooting);
      f_Debug_AddData<string>("result", "0");
      int stageID = send.f_DebugGetData<int>("stage_id");
      // When a boss stage ID was sent, it replaces the stage ID in the reply. For example, stage
      // 101001005 with boss 101001901 is answered as 101001901.
      if (send.f_DebugGetData<int>("stage_boss_stage_id") > 0)
        stageID = send.f_DebugGetData<int>("stage_boss_stage_id");
      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("shooting_key", "abc" + UnityEngine.Random.Range(0, 5000) + "def");

      Dictionary<string, object> userData = new Dictionary<string, object>();

      Dictionary<string, object> heartData = new Dictionary<string, object>();
      // Hearts in the reply are the current count minus use_heart_count; max hearts are passed
      // through.
      heartData["heart_count"] = PlayerData.player.heart - send.f_DebugGetData<int>("use_heart_count");
      heartData["max_heart_count"] = PlayerData.player.max_heart;
      userData["heart_data"] = heartData;
      f_Debug_AddData("user_data", userData);

      // 現在のクリア数で取得可能なドロップ一覧を作成する。
      int clearedMission = 0;
      // The drop filter uses the mission_clear_count of the regular stage_id, even when a boss
      // stage was sent. A stage PlayerData does not know counts as 0 cleared.
      PlayerData.StageInfo stage = PlayerData.f_GetStageInfo(send.f_DebugGetData<int>("stage_id"));
      if (stage != null)
        clearedMission = stage.mission_clear_count;
      ShootingDB.Drop[] drops = ShootingDB.f_GetDropArrayAll();
      // A drop passes when its mission is at or below the cleared count. For example, with 1
      // cleared, drops with mission 0 and 1 stay and mission 2 is removed.
      drops = drops.Where(_d => _d.mission <= clearedMission).ToArray();
      // 同じ種類のドロップはひとつだけにする。
      Dictionary<int, DropData> dics = new Dictionary<int, DropData>();
      for (int i = 0; i < drops.Length; i++)
      {
        // Only the first row for each drop_id is kept, so later rows with the same ID are ignored.
        if (!dics.ContainsKey(drops[i].drop_id))
        {
          DropData tmpData = new DropData();
          tmpData.drop_id = drops[i].drop_id;
          tmpData.drop_type = drops[i].drop_type;
          tmpData.drop_value = drops[i].drop_value;
          dics.Add(tmpData.drop_id, tmpData);
        }
      }
      f_Debug_AddClassArray("drop_data", dics.Values.ToArray());

      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// シューティング終了
  /// </summary>
  public class SendEndShooting : Protocol.BaseSendData
  {
    /// <summary>
    /// The end request carries the shooting key and the full log. saveRequest is set to true and
    /// checkDate to false, as in the daily, weekly and growth end requests.
    /// </summary>
    public SendEndShooting(
      string _shootingKey, int _score, int _feverCount,
      int _skillCount, int _comboCount, int _ballCount, int _ballHitCount, int _bombChainCount, int _groupDoonCount, int _gimmickDoonCount,
      ElementData[] _elementDatas, TargetData[] _targetDatas, MatonekoData[] _matonekoDatas, TimelineData[] _timelineDatas, ShootingDropData[] _dropDatas) :
        base(MsgType_EndShooting)
    {
      this.saveRequest = true;
      this.checkDate = false;
      f_AddData("shooting_key", _shootingKey);
      Dictionary<string, object> log = GetShootingLog(
        _score, _feverCount,
        _skillCount, _comboCount, _ballCount, _ballHitCount, _bombChainCount, _groupDoonCount, _gimmickDoonCount,
        _elementDatas, _targetDatas, _matonekoDatas, _timelineDatas, _dropDatas
      );
      f_AddData("shooting_log_data", log);
    }
  }
  public class RecvEndShooting : Protocol.BaseRecvData
  {
    public int isClear { get { return f_GetValue<int>("is_clear"); } }
    public int isFirstClear { get { return f_GetValue<int>("is_first_clear"); } }
    public int isMissionClear { get { return f_GetValue<int>("is_mission_clear"); } }
    public int isWeeklyHighScore { get { return f_GetValue<int>("is_weekly_high_score"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public int score { get { return f_GetValue<int>("score"); } }
    public BonusData bonusData { get { return f_GetClass<BonusData>("bonus_data"); } }
    public ItemData[] bonusItemDatas { get; private set; }
    public ItemData[] bonusOmakeItemDatas { get; private set; }
    public CharacterData[] bonusCharacterDatas { get; private set; }
    public StageData bonusStageData { get { return f_GetClass<StageData>(new string[] { "bonus_data", "stage_data" }); } }
    public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }
    public PlayerData.OyatsuInfo[] oyatsuInfos { get; private set; }
    public PlayerData.CharacterInfo[] characterInfos { get; private set; }

    public RecvEndShooting() : base(MsgType_EndShooting) { }

    public override void f_ParseContent()
    {
      bonusItemDatas = f_GetClassArray<ItemData>(new string[] { "bonus_data", "item_data" });
      // bonus_item_data is read only when f_IsExist finds it; otherwise the property is an empty
      // array. The other arrays are read without that check.
      bonusOmakeItemDatas = f_IsExist(new string[] { "bonus_data", "bonus_item_data" }) ? f_GetClassArray<ItemData>(new string[] { "bonus_data", "bonus_item_data" }) : new ItemData[0];
      bonusCharacterDatas = f_GetClassArray<CharacterData>(new string[] { "bonus_data", "character_data" });
      oyatsuInfos = f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data");
      characterInfos = f_GetClassArray<PlayerData.CharacterInfo>("character_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);



      Protocol.BaseSendData send = (_send as Protocol.BaseSendData);
      Dictionary<string, object> shootingLog = send.f_DebugGetData<Dictionary<string, object>>("shooting_log_data");

      // The stage comes from the start reply kept in ShootingCtx, or 101001002 when none is kept.
      // TourDB must have a row for that ID, because its fields are read without a null check.
      int stageID = ShootingCtx.startShooting != null ? ShootingCtx.startShooting.stageID : 101001002;
      TourDB.Stage stageData = TourDB.f_GetStageDataByStageID(stageID);
      // A run counts as cleared when the logged score reaches the stage's target_score. The score
      // is read as an int from a number of any width (a resent request's log comes from JSON).
      bool isClear = (stageData.target_score <= MiniAccessor.f_DataCast<int>(shootingLog["score"])) ? true : false;
      // is_clear is added as a bool, while the other flags in this reply are added as strings.
      f_Debug_AddData("is_clear", isClear);

      f_Debug_AddData("is_first_clear", "0");
      f_Debug_AddData("is_mission_clear", "0");
      f_Debug_AddData("is_weekly_high_score", "1");
      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("score", shootingLog["score"]);

      Dictionary<string, object> bonusData = new Dictionary<string, object>();

      // Coins and user experience in bonus_data are granted only on a clear, and are 0 otherwise.
      int coin = isClear ? stageData.get_coin_count : 0;
      bonusData["coin"] = "0";
      bonusData["user_exp"] = isClear ? stageData.get_user_exp : 0;
      bonusData["user_level_up_flg"] = "0";


      List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

      // Thirteen fixed item IDs, one of each. The same list becomes both item_data and
      // bonus_item_data and is then turned into oyatsu entries below.
      int[] itemList = { 210001001, 210001002, 210001003, 210001004, 210002001, 210002002, 210002003, 210002004, 210003001, 210003002, 210003003, 210003004, 210004001 };
      for (int i = 0; i < itemList.Length; i++)
      {
        Dictionary<string, object> item = new Dictionary<string, object>();
        item["item_id"] = itemList[i];
        item["item_count"] = 1;
        list.Add(item);
      }


      bonusData["item_data"] = list;
      bonusData["bonus_item_data"] = list;
      // This replaces the "0" placed under coin earlier with the computed coin amount.
      bonusData["coin"] = coin;

      int characterExp = isClear ? stageData.get_character_exp : 0;
      List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
      // Every joined character with a non-null entry and a positive serial gets characterExp,
      // which is the stage's get_character_exp on a clear and 0 otherwise.
      // ShootingCtx.characterInfos itself must be non-null, or ToList throws.
      List<PlayerData.CharacterInfo> list3 = ShootingCtx.characterInfos.ToList();
      for (int i = 0; i < list3.Count; i++)
      {
        if (list3[i] != null && list3[i].serial > 0)
        {
          Dictionary<string, object> data = new Dictionary<string, object>();
          data["character_seq_num"] = list3[i].serial;
          data["character_exp"] = characterExp;
          list2.Add(data);
        }
      }
      bonusData["character_data"] = list2;

      Dictionary<string, object> stageData2 = new Dictionary<string, object>();
      // add_score is the logged score, taken unchanged from the request.
      stageData2["add_score"] = shootingLog["score"];
      bonusData["stage_data"] = stageData2;

      f_Debug_AddData("bonus_data", bonusData);



      Dictionary<string, object> userData = new Dictionary<string, object>();
      Dictionary<string, object> userExpData = new Dictionary<string, object>();
      userExpData["user_level"] = PlayerData.player.level;
      // The level is passed through unchanged, and the stage's get_user_exp is added to the
      // current experience.
      userExpData["user_exp"] = PlayerData.player.experience + stageData.get_user_exp;
      userData["user_exp_data"] = userExpData;
      Dictionary<string, object> userHeartData = new Dictionary<string, object>();
      userHeartData["heart_count"] = PlayerData.player.heart;
      userHeartData["max_heart_count"] = PlayerData.player.max_heart;
      userData["heart_data"] = userHeartData;
      Dictionary<string, object> userCoinData = new Dictionary<string, object>();
      // The client reads the coins as free and paid counts (PlayerData.PlayerCoinData), as the skip reply gives them.
      userCoinData["free_coin_count"] = PlayerData.player.free_coin + coin;
      userCoinData["paid_coin_count"] = PlayerData.player.paid_coin;
      userData["coin_data"] = userCoinData;
      f_Debug_AddData("user_data", userData);



      // お菓子を作る。
      Dictionary<int, PlayerData.OyatsuInfo> dics = new Dictionary<int, PlayerData.OyatsuInfo>();
      // Each item's type is its ID divided by 1000000; for example, 210001001 gives 210. Items
      // whose type equals eItemTypeID.Start are skipped, and the rest are merged by item ID.
      for (int i = 0; i < list.Count; i++)
      {
        ItemData data = MiniAccessor.f_DictionaryToClass<ItemData>(list[i]);
        int type = data.item_id / 1000000;
        if (type == PlayerData.eItemTypeID.Start)
          continue;

        if (dics.ContainsKey(data.item_id))
        {
          dics[data.item_id].oyatsu_count = dics[data.item_id].oyatsu_count + data.item_count;
        }
        else
        {
          // The first time an ID appears, its count is added to the count PlayerData reports, or
          // starts fresh when PlayerData has none. For example, a stored count of 5 plus two list
          // entries of 1 gives 7.
          PlayerData.OyatsuInfo info = PlayerData.f_GetOyatsuInfo(data.item_id);
          if (info == null)
          {
            info = new PlayerData.OyatsuInfo();
            info.oyatsu_id = data.item_id;
            info.oyatsu_count = data.item_count;
          }
          else
          {
            info.oyatsu_count = info.oyatsu_count + data.item_count;
          }
          info.last_update_time = PlayerData.f_ServerUnixTime();

          dics[info.oyatsu_id] = info;
        }
      }
      f_Debug_AddClassArray("oyatsu_data", new List<PlayerData.OyatsuInfo>(dics.Values).ToArray());



      // キャラクター経験値を渡したらそのままスタックする。
      List<PlayerData.CharacterInfo> dataList = new List<PlayerData.CharacterInfo>();
      // Each rewarded character's experience is raised by its bonus and listed in character_data.
      // PlayerData must hold every serial, because the returned info is used without a null check.
      for (int i = 0; i < list2.Count; i++)
      {
        CharacterData data = MiniAccessor.f_DictionaryToClass<CharacterData>(list2[i]);
        PlayerData.CharacterInfo info = PlayerData.f_GetCharacterInfo(data.character_seq_num);
        info.exp += data.character_exp;
        dataList.Add(info);
      }
      f_Debug_AddClassArray("character_data", dataList.ToArray());



      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// 宿場スキップ開始
  /// </summary>
  public class SendSkipShooting : Protocol.BaseSendData
  {
    /// <summary>
    /// Sends the stage, the skip count and the total heart cost; boost values are added only when
    /// positive, as in the start request. The constructor also stores the count in the static
    /// skipTimes.
    /// </summary>
    public SendSkipShooting(int _stageID, int _times, int _boostType, float _boostRate, int _useHeartCount) : base(MsgType_SkipShooting)
    {
      this.checkDate = false;
      f_AddData("stage_id", _stageID);
      f_AddData("skip_times", _times);
      if (_boostType > 0)
        f_AddData("boost_type", _boostType);
      if (_boostRate > 0)
        f_AddData("boost_rate", _boostRate.ToString());
      f_AddData("total_use_heart_count", _useHeartCount);






      ProtocolQuest.skipTimes = _times;
    }
  }
  public class RecvSkipShooting : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public BonusData bonusData { get { return f_GetClass<BonusData>("bonus_data"); } }
    public ItemData[] bonusItemDatas { get; private set; }
    public ItemData[] bonusOmakeItemDatas { get; private set; }
    public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }
    public PlayerData.OyatsuInfo[] oyatsuInfos { get; private set; }
    /// <summary>
    /// Returns the static value set by the last SendSkipShooting, not a field of the reply.
    /// </summary>
    public int skipTimes { get { return ProtocolQuest.skipTimes; } }

    public RecvSkipShooting() : base(MsgType_SkipShooting) { }

    public override void f_ParseContent()
    {
      bonusItemDatas = f_GetClassArray<ItemData>(new string[] { "bonus_data", "item_data" });
      bonusOmakeItemDatas = f_IsExist(new string[] { "bonus_data", "bonus_item_data" }) ? f_GetClassArray<ItemData>(new string[] { "bonus_data", "bonus_item_data" }) : new ItemData[0];
      oyatsuInfos = f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      SendSkipShooting send = (_send as SendSkipShooting);
      TourDB.Stage stageData = TourDB.f_GetStageDataByStageID(send.f_DebugGetData<int>("stage_id"));
      int times = send.f_DebugGetData<int>("skip_times");

      f_Debug_AddData("result", "0");
      f_Debug_AddData("stage_id", send.f_DebugGetData<string>("stage_id"));

      Dictionary<string, object> bonusData = new Dictionary<string, object>();

      // The stage's get_coin_count is granted once, however many skips were made, while user_exp
      // is multiplied by the count. For example, get_user_exp 10 with 3 skips gives 30.
      int coin = stageData.get_coin_count;
      bonusData["user_exp"] = stageData.get_user_exp * times;
      bonusData["user_level_up_flg"] = "0";

      List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
      int clearedMission = 0;
      PlayerData.StageInfo stage = PlayerData.f_GetStageInfo(send.f_DebugGetData<int>("stage_id"));
      if (stage != null) { clearedMission = stage.mission_clear_count; }
      ShootingDB.Drop[] rawDrops = ShootingDB.f_GetDropArrayAll(); // ドロップの同種被り確認用
      rawDrops = rawDrops.Where(_d => _d.mission <= clearedMission).ToArray();
      List<int> dropids = new List<int>();  // ドロップの被り確認
      // Only drops of type Item are handled, and each drop_id is processed once. Drops of any
      // other type are never recorded, so they are checked again on every later row with the same
      // ID.
      for (int i = 0; i < rawDrops.Length; i++)
      {
        if (dropids.Contains(rawDrops[i].drop_id)) continue;

        if (rawDrops[i].drop_type == PlayerData.eDropType.Item)
        {
          int type = rawDrops[i].drop_value / 1000000;
          switch (type)
          {
            // Start and Command items are granted once per skip. For example, with 3 skips each
            // such drop gives item_count 3.
            case PlayerData.eItemTypeID.Start:
            case PlayerData.eItemTypeID.Command:
              {
                Dictionary<string, object> item = new Dictionary<string, object>();
                item["item_id"] = rawDrops[i].drop_value;
                item["item_count"] = 1 * times;
                list.Add(item);
              }
              break;

            // A Plum drop adds the part of its value below 1000000, times the skip count, to the
            // coins. For example, a remainder of 50 with 3 skips adds 150.
            case PlayerData.eItemTypeID.Plum:
              coin += (rawDrops[i].drop_value % 1000000) * times;
              break;
          }
          dropids.Add(rawDrops[i].drop_id);
        }
      }

      bonusData["item_data"] = list;
      bonusData["coin"] = coin;

      f_Debug_AddData("bonus_data", bonusData);



      Dictionary<string, object> userData = new Dictionary<string, object>();
      Dictionary<string, object> userExpData = new Dictionary<string, object>();
      userExpData["user_level"] = PlayerData.player.level;
      userExpData["user_exp"] = PlayerData.player.experience + stageData.get_user_exp * times;
      userData["user_exp_data"] = userExpData;
      Dictionary<string, object> userHeartData = new Dictionary<string, object>();
      // Hearts in the reply are the current count minus total_use_heart_count.
      userHeartData["heart_count"] = PlayerData.player.heart - send.f_DebugGetData<int>("total_use_heart_count");
      userHeartData["max_heart_count"] = PlayerData.player.max_heart;
      userData["heart_data"] = userHeartData;
      Dictionary<string, object> userCoinData = new Dictionary<string, object>();
      userCoinData["paid_coin_count"] = PlayerData.player.paid_coin;
      userCoinData["free_coin_count"] = PlayerData.player.free_coin + coin;
      userData["coin_data"] = userCoinData;
      f_Debug_AddData("user_data", userData);



      // お菓子を作る。
      Dictionary<int, PlayerData.OyatsuInfo> dics = new Dictionary<int, PlayerData.OyatsuInfo>();
      // The list holds only Start and Command items, and Start items are skipped here, so only
      // Command items become oyatsu entries. Their counts are merged the same way as in the end
      // reply.
      for (int i = 0; i < list.Count; i++)
      {
        ItemData data = MiniAccessor.f_DictionaryToClass<ItemData>(list[i]);
        int type = data.item_id / 1000000;
        if (type == PlayerData.eItemTypeID.Start)
          continue;

        if (dics.ContainsKey(data.item_id))
        {
          dics[data.item_id].oyatsu_count = dics[data.item_id].oyatsu_count + data.item_count;
        }
        else
        {
          PlayerData.OyatsuInfo info = PlayerData.f_GetOyatsuInfo(data.item_id);
          if (info == null)
          {
            info = new PlayerData.OyatsuInfo();
            info.oyatsu_id = data.item_id;
            info.oyatsu_count = data.item_count;
          }
          else
          {
            info.oyatsu_count = info.oyatsu_count + data.item_count;
          }
          info.last_update_time = PlayerData.f_ServerUnixTime();

          dics[info.oyatsu_id] = info;
        }
      }
      f_Debug_AddClassArray("oyatsu_data", new List<PlayerData.OyatsuInfo>(dics.Values).ToArray());



      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// デイリーランキングシューティング開始
  /// </summary>
  public class SendStartDailyRankingShooting : Protocol.BaseSendData
  {
    /// <summary>
    /// Unlike the regular start request, this one sends no boost or heart cost, only the stage and
    /// the positive serials.
    /// </summary>
    public SendStartDailyRankingShooting(int _stageID, int[] _joinCharacterSerials) : base(MsgType_StartDailyRankingShooting)
    {
      this.checkDate = false;
      List<int> serials = new List<int>();
      for (int i = 0; i < _joinCharacterSerials.Length; i++)
      {
        if (_joinCharacterSerials[i] > 0)
          serials.Add(_joinCharacterSerials[i]);
      }
      f_AddData("stage_id", _stageID);
      f_AddData("join_character_seq_num", serials.ToArray());
    }
  }
  public class RecvStartDailyRankingShooting : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    public string shootingKey { get { return f_GetValue<string>("shooting_key"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }

    public RecvStartDailyRankingShooting() : base(MsgType_StartDailyRankingShooting) { }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      SendStartDailyRankingShooting send = (_send as SendStartDailyRankingShooting);
      f_Debug_AddData<string>("result", "0");
      int stageID = send.f_DebugGetData<int>("stage_id");
      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("shooting_key", "abc" + UnityEngine.Random.Range(0, 5000) + "def");

      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// デイリーランキングシューティング終了
  /// </summary>
  public class SendEndDailyRankingShooting : Protocol.BaseSendData
  {
    public SendEndDailyRankingShooting(
      string _shootingKey, int _score, int _feverCount,
      int _skillCount, int _comboCount, int _ballCount, int _ballHitCount, int _bombChainCount, int _groupDoonCount, int _gimmickDoonCount,
      ElementData[] _elementDatas, TargetData[] _targetDatas, MatonekoData[] _matonekoDatas, TimelineData[] _timelineDatas, ShootingDropData[] _dropDatas) :
        base(MsgType_EndDailyRankingShooting)
    {
      this.saveRequest = true;
      this.checkDate = false;
      f_AddData("shooting_key", _shootingKey);
      Dictionary<string, object> log = GetShootingLog(
        _score, _feverCount,
        _skillCount, _comboCount, _ballCount, _ballHitCount, _bombChainCount, _groupDoonCount, _gimmickDoonCount,
        _elementDatas, _targetDatas, _matonekoDatas, _timelineDatas, _dropDatas
      );
      f_AddData("shooting_log_data", log);
    }
  }
  public class RecvEndDailyRankingShooting : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    public int isDailyHighScore { get { return f_GetValue<int>("is_daily_high_score"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public int score { get { return f_GetValue<int>("score"); } }

    public RecvEndDailyRankingShooting() : base(MsgType_EndDailyRankingShooting) { }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      Protocol.BaseSendData send = (_send as Protocol.BaseSendData);
      Dictionary<string, object> shootingLog = send.f_DebugGetData<Dictionary<string, object>>("shooting_log_data");

      // The stage comes from the daily start reply kept in ShootingCtx, or 101001001 when none is
      // kept; the score is echoed from the log.
      int stageID = ShootingCtx.startDailyRankingShooting != null ? ShootingCtx.startDailyRankingShooting.stageID : 101001001;
      f_Debug_AddData("result", "0");
      f_Debug_AddData("is_daily_high_score", "0");
      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("score", shootingLog["score"]);

      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ウィークリーランキングシューティング開始
  /// </summary>
  public class SendStartWeeklyRankingShooting : Protocol.BaseSendData
  {
    /// <summary>
    /// Besides the stage and serials, this request sends the target player's ID and that player's
    /// shooting key, for the run the ghost timeline is built from.
    /// </summary>
    public SendStartWeeklyRankingShooting(int _stageID, int[] _joinCharacterSerials, string _targetPlayerID, string _shootingKey) : base(MsgType_StartWeeklyRankingShooting)
    {
      this.checkDate = false;
      List<int> serials = new List<int>();
      for (int i = 0; i < _joinCharacterSerials.Length; i++)
      {
        if (_joinCharacterSerials[i] > 0)
          serials.Add(_joinCharacterSerials[i]);
      }
      f_AddData("stage_id", _stageID);
      f_AddData("join_character_seq_num", serials.ToArray());
      f_AddData("target_open_user_id", _targetPlayerID);
      f_AddData("target_user_shooting_key", _shootingKey);
    }
  }
  public class RecvStartWeeklyRankingShooting : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    public string shootingKey { get { return f_GetValue<string>("shooting_key"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    /// <summary>
    /// The opponent's score timeline, read from timeline_data in the same TimelineData shape that
    /// GetShootingLog sends.
    /// </summary>
    public TimelineData[] ghostDatas { get; private set; }

    public RecvStartWeeklyRankingShooting() : base(MsgType_StartWeeklyRankingShooting) { }

    public override void f_ParseContent()
    {
      ghostDatas = f_GetClassArray<TimelineData>("timeline_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      SendStartWeeklyRankingShooting send = (_send as SendStartWeeklyRankingShooting);
      f_Debug_AddData<string>("result", "0");
      int stageID = send.f_DebugGetData<int>("stage_id");
      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("shooting_key", "abc" + UnityEngine.Random.Range(0, 5000) + "def");

      // 適当にゴーストデータを作る
      TourDB.Stage stageData = TourDB.f_GetStageDataByStageID(stageID);
      int stageTime = stageData.stage_time;
      // The ghost is built from the stage's stage_time and the target score in
      // GeneralRoot.stage.weeklyRankingUserInfo, which must already be set.
      int targetScore = GeneralRoot.stage.weeklyRankingUserInfo.score;
      List<TimelineData> list = new List<TimelineData>();
      // Builds one point every five seconds, with time counting down from stage_time. stage_time
      // must be at least 5; below that the list stays empty, and indexing its last element throws.
      for (int i = 1; i < (stageTime / 5) + 1; i++)
      {
        TimelineData data = new TimelineData();
        data.time = stageTime - i * 5;
        // The score step is rounded down before being multiplied. For example, stage_time 60 and a
        // target of 1000 give 12 points at 83, 166 and so on up to 996, and the last point is then
        // set to exactly 1000.
        data.score = targetScore / (stageTime / 5) * i;
        list.Add(data);
      }
      list[list.Count - 1].score = targetScore;
      f_Debug_AddClassArray<TimelineData>("timeline_data", list.ToArray());

      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// ウィークリーランキングシューティング終了
  /// </summary>
  public class SendEndWeeklyRankingShooting : Protocol.BaseSendData
  {
    public SendEndWeeklyRankingShooting(
      string _shootingKey, int _score, int _feverCount,
      int _skillCount, int _comboCount, int _ballCount, int _ballHitCount, int _bombChainCount, int _groupDoonCount, int _gimmickDoonCount,
      ElementData[] _elementDatas, TargetData[] _targetDatas, MatonekoData[] _matonekoDatas, TimelineData[] _timelineDatas, ShootingDropData[] _dropDatas) :
        base(MsgType_EndWeeklyRankingShooting)
    {
      this.saveRequest = true;
      this.checkDate = false;
      f_AddData("shooting_key", _shootingKey);
      Dictionary<string, object> log = GetShootingLog(
        _score, _feverCount,
        _skillCount, _comboCount, _ballCount, _ballHitCount, _bombChainCount, _groupDoonCount, _gimmickDoonCount,
        _elementDatas, _targetDatas, _matonekoDatas, _timelineDatas, _dropDatas
      );
      f_AddData("shooting_log_data", log);
    }
  }
  public class RecvEndWeeklyRankingShooting : Protocol.BaseRecvData
  {
    public int isWeeklyHighScore { get { return f_GetValue<int>("is_weekly_high_score"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public int score { get { return f_GetValue<int>("score"); } }

    public RecvEndWeeklyRankingShooting() : base(MsgType_EndWeeklyRankingShooting) { }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

      Protocol.BaseSendData send = (_send as Protocol.BaseSendData);
      Dictionary<string, object> shootingLog = send.f_DebugGetData<Dictionary<string, object>>("shooting_log_data");

      // The stage comes from the weekly start reply kept in ShootingCtx, or 101001001 when none is
      // kept; the high-score flag is always "1".
      int stageID = (ShootingCtx.startWeeklyRankingShooting != null) ? ShootingCtx.startWeeklyRankingShooting.stageID : 101001001;
      f_Debug_AddData("is_weekly_high_score", "1");
      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("score", shootingLog["score"]);

      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// グロースシューティング開始
  /// </summary>
  public class SendStartGrowthShooting : Protocol.BaseSendData
  {
    /// <summary>
    /// Sends the event ID along with the stage, the positive serials and the heart cost; there are
    /// no boost fields.
    /// </summary>
    public SendStartGrowthShooting(int _eventID, int _stageID, int[] _joinCharacterSerials, int _useHeartCount) : base(MsgType_StartGrowthShooting)
    {
      this.checkDate = false;
      List<int> serials = new List<int>();
      for (int i = 0; i < _joinCharacterSerials.Length; i++)
      {
        if (_joinCharacterSerials[i] > 0)
          serials.Add(_joinCharacterSerials[i]);
      }
      f_AddData("event_id", _eventID);
      f_AddData("stage_id", _stageID);
      f_AddData("join_character_seq_num", serials.ToArray());
      f_AddData("use_heart_count", _useHeartCount);
    }
  }
  public class RecvStartGrowthShooting : Protocol.BaseRecvData
  {
    public int result { get { return f_GetValue<int>("result"); } }
    public string shootingKey { get { return f_GetValue<string>("shooting_key"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }
    public DropData[] drops { get; private set; }

    public RecvStartGrowthShooting() : base(MsgType_StartGrowthShooting) { }

    public override void f_ParseContent()
    {
      drops = f_GetClassArray<DropData>("drop_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);



      SendStartGrowthShooting send = (_send as SendStartGrowthShooting);
      f_Debug_AddData<string>("result", "0");
      f_Debug_AddData<int>("stage_id", send.f_DebugGetData<int>("stage_id"));
      f_Debug_AddData("shooting_key", "abc" + UnityEngine.Random.Range(0, 5000) + "def");

      Dictionary<string, object> userData = new Dictionary<string, object>();

      Dictionary<string, object> heartData = new Dictionary<string, object>();
      heartData["heart_count"] = PlayerData.player.heart - send.f_DebugGetData<int>("use_heart_count");
      heartData["max_heart_count"] = PlayerData.player.max_heart;
      userData["heart_data"] = heartData;
      f_Debug_AddData("user_data", userData);

      // 現在のクリア数で取得可能なドロップ一覧を作成する。
      int clearedMission = 0;

      // No stage record is consulted here, so clearedMission stays 0 and only drops with mission 0
      // or less pass. Duplicates by drop_id are then removed as in the regular start reply.
      ShootingDB.Drop[] drops = ShootingDB.f_GetDropArrayAll();
      drops = drops.Where(_d => _d.mission <= clearedMission).ToArray();
      // 同じ種類のドロップはひとつだけにする。
      Dictionary<int, DropData> dics = new Dictionary<int, DropData>();
      for (int i = 0; i < drops.Length; i++)
      {
        if (!dics.ContainsKey(drops[i].drop_id))
        {
          DropData tmpData = new DropData();
          tmpData.drop_id = drops[i].drop_id;
          tmpData.drop_type = drops[i].drop_type;
          tmpData.drop_value = drops[i].drop_value;
          dics.Add(tmpData.drop_id, tmpData);
        }
      }
      f_Debug_AddClassArray("drop_data", dics.Values.ToArray());



      base.f_SetDebugData(_send);
    }
  }

  /// <summary>
  /// グロースシューティング終了
  /// </summary>
  public class SendEndGrowthShooting : Protocol.BaseSendData
  {
    public SendEndGrowthShooting(
      string _shootingKey, int _score, int _feverCount,
      int _skillCount, int _comboCount, int _ballCount, int _ballHitCount, int _bombChainCount, int _groupDoonCount, int _gimmickDoonCount,
      ElementData[] _elementDatas, TargetData[] _targetDatas, MatonekoData[] _matonekoDatas, TimelineData[] _timelineDatas, ShootingDropData[] _dropDatas) :
        base(MsgType_EndGrowthShooting)
    {
      this.saveRequest = true;
      this.checkDate = false;
      f_AddData("shooting_key", _shootingKey);
      Dictionary<string, object> log = GetShootingLog(
        _score, _feverCount,
        _skillCount, _comboCount, _ballCount, _ballHitCount, _bombChainCount, _groupDoonCount, _gimmickDoonCount,
        _elementDatas, _targetDatas, _matonekoDatas, _timelineDatas, _dropDatas
      );
      f_AddData("shooting_log_data", log);
    }
  }
  public class RecvEndGrowthShooting : Protocol.BaseRecvData
  {
    public int isClear { get { return f_GetValue<int>("is_clear"); } }
    public int stageID { get { return f_GetValue<int>("stage_id"); } }
    public int score { get { return f_GetValue<int>("score"); } }
    public BonusData bonusData { get { return f_GetClass<BonusData>("bonus_data"); } }
    public ItemData[] bonusItemDatas { get; private set; }
    public CharacterData[] bonusCharacterDatas { get; private set; }
    public CharacterData[] bonusTargetCharacterDatas { get; private set; }
    public ItemData[] clearBonusItemDatas { get; private set; }
    public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }
    public PlayerData.OyatsuInfo[] oyatsuInfos { get; private set; }
    public PlayerData.CharacterInfo[] characterInfos { get; private set; }

    public RecvEndGrowthShooting() : base(MsgType_EndGrowthShooting) { }

    public override void f_ParseContent()
    {
      bonusItemDatas = f_GetClassArray<ItemData>(new string[] { "bonus_data", "item_data" });
      bonusCharacterDatas = f_GetClassArray<CharacterData>(new string[] { "bonus_data", "character_data" });
      // Unlike bonus_item_data in the regular end reply, which is read only when present, all four
      // bonus arrays here are read without an f_IsExist check.
      bonusTargetCharacterDatas = f_GetClassArray<CharacterData>(new string[] { "bonus_data", "target_character_data" });
      clearBonusItemDatas = f_GetClassArray<ItemData>(new string[] { "bonus_data", "clear_item_data" });
      oyatsuInfos = f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data");
      characterInfos = f_GetClassArray<PlayerData.CharacterInfo>("character_data");
    }

    public override void f_SetDebugData(Protocol.NetworkSendData _send)
    {
      f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);



      Protocol.BaseSendData send = (_send as Protocol.BaseSendData);
      Dictionary<string, object> shootingLog = send.f_DebugGetData<Dictionary<string, object>>("shooting_log_data");

      // The stage comes from the growth start reply kept in ShootingCtx, or 101001001 when none is
      // kept. It is looked up in GrowthDB rather than TourDB and must exist there.
      int stageID = ShootingCtx.startGrowthShooting != null ? ShootingCtx.startGrowthShooting.stageID : 101001001;
      GrowthDB.Stage stageData = GrowthDB.f_GetStageDataByStageID(stageID);
      bool isClear = (stageData.target_score <= MiniAccessor.f_DataCast<int>(shootingLog["score"])) ? true : false;
      f_Debug_AddData("is_clear", isClear);

      f_Debug_AddData("stage_id", stageID);
      f_Debug_AddData("score", shootingLog["score"]);

      Dictionary<string, object> bonusData = new Dictionary<string, object>();

      int coin = isClear ? stageData.get_coin_count : 0;
      bonusData["coin"] = "0";
      bonusData["user_exp"] = isClear ? stageData.get_user_exp : 0;
      bonusData["user_level_up_flg"] = "0";

      List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
      // On a clear, drop rewards are built from the log's drop_data entries. Only the first
      // database row for each ID is used.
      if (isClear)
      {
        // drop_data is read as an IList of dictionaries, which matches the List that
        // GetShootingLog stores. Each entry is handled separately, so a drop logged twice is
        // rewarded twice.
        System.Collections.IList drops = shootingLog["drop_data"] as System.Collections.IList;
        for (int i = 0; i < drops.Count; i++)
        {
          ShootingDB.Drop[] data = ShootingDB.f_GetDropArrayByID(MiniAccessor.f_DataCast<int>(((Dictionary<string, object>)drops[i])["drop_id"]));
          if (data != null && data.Length > 0)
          {
            if (data[0].drop_type == PlayerData.eDropType.Item)
            {
              int type = data[0].drop_value / 1000000;
              switch (type)
              {
                case PlayerData.eItemTypeID.Start:
                case PlayerData.eItemTypeID.Command:
                  {
                    Dictionary<string, object> item = new Dictionary<string, object>();
                    item["item_id"] = data[0].drop_value;
                    // Start and Command drops grant one item per logged entry, while a Plum drop
                    // adds the part of its value below 1000000 to the coins.
                    item["item_count"] = 1;
                    list.Add(item);
                  }
                  break;

                case PlayerData.eItemTypeID.Plum:
                  coin += data[0].drop_value % 1000000;
                  break;
              }
            }
          }
        }
      }

      bonusData["item_data"] = list;
      bonusData["coin"] = coin;

      int characterExp = isClear ? stageData.get_character_exp : 0;
      List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
      // Every joined character with a non-null entry and a positive serial gets the stage's
      // get_character_exp on a clear, and 0 otherwise.
      List<PlayerData.CharacterInfo> list3 = ShootingCtx.characterInfos.ToList();
      for (int i = 0; i < list3.Count; i++)
      {
        if (list3[i] != null && list3[i].serial > 0)
        {
          Dictionary<string, object> data = new Dictionary<string, object>();
          data["character_seq_num"] = list3[i].serial;
          data["character_exp"] = characterExp;
          list2.Add(data);
        }
      }
      bonusData["character_data"] = list2;

      f_Debug_AddData("bonus_data", bonusData);



      Dictionary<string, object> userData = new Dictionary<string, object>();
      Dictionary<string, object> userExpData = new Dictionary<string, object>();
      userExpData["user_level"] = PlayerData.player.level;
      // The level is passed through unchanged, and the growth stage's get_user_exp is added to the
      // current experience.
      userExpData["user_exp"] = PlayerData.player.experience + stageData.get_user_exp;
      userData["user_exp_data"] = userExpData;
      Dictionary<string, object> userHeartData = new Dictionary<string, object>();
      userHeartData["heart_count"] = PlayerData.player.heart;
      userHeartData["max_heart_count"] = PlayerData.player.max_heart;
      userData["heart_data"] = userHeartData;
      Dictionary<string, object> userCoinData = new Dictionary<string, object>();
      // The client reads the coins as free and paid counts (PlayerData.PlayerCoinData), as the skip reply gives them.
      userCoinData["free_coin_count"] = PlayerData.player.free_coin + coin;
      userCoinData["paid_coin_count"] = PlayerData.player.paid_coin;
      userData["coin_data"] = userCoinData;
      f_Debug_AddData("user_data", userData);



      // お菓子を作る。
      Dictionary<int, PlayerData.OyatsuInfo> dics = new Dictionary<int, PlayerData.OyatsuInfo>();
      // Start items are skipped, and Command items from the logged drops are merged into oyatsu
      // counts by item ID, starting from the count PlayerData reports.
      for (int i = 0; i < list.Count; i++)
      {
        ItemData data = MiniAccessor.f_DictionaryToClass<ItemData>(list[i]);
        int type = data.item_id / 1000000;

        if (type == PlayerData.eItemTypeID.Start)
          continue;

        if (dics.ContainsKey(data.item_id))
        {
          dics[data.item_id].oyatsu_count = dics[data.item_id].oyatsu_count + data.item_count;
        }
        else
        {
          PlayerData.OyatsuInfo info = PlayerData.f_GetOyatsuInfo(data.item_id);
          if (info == null)
          {
            info = new PlayerData.OyatsuInfo();
            info.oyatsu_id = data.item_id;
            info.oyatsu_count = data.item_count;
          }
          else
          {
            info.oyatsu_count = info.oyatsu_count + data.item_count;
          }
          info.last_update_time = PlayerData.f_ServerUnixTime();
          dics[info.oyatsu_id] = info;
        }
      }
      f_Debug_AddClassArray("oyatsu_data", new List<PlayerData.OyatsuInfo>(dics.Values).ToArray());



      // キャラクター経験値を渡したらそのままスタックする。
      List<PlayerData.CharacterInfo> dataList = new List<PlayerData.CharacterInfo>();
      // Each rewarded character's experience is raised by its bonus, using the same lookup as the
      // regular end reply, so PlayerData must hold every serial.
      for (int i = 0; i < list2.Count; i++)
      {
        CharacterData data = MiniAccessor.f_DictionaryToClass<CharacterData>(list2[i]);
        PlayerData.CharacterInfo info = PlayerData.f_GetCharacterInfo(data.character_seq_num);
        info.exp += data.character_exp;
        dataList.Add(info);
      }
      f_Debug_AddClassArray("character_data", dataList.ToArray());



      base.f_SetDebugData(_send);
    }
  }



}
