/*
 * Defines the ranking request and response pairs. Awake registers each path string with
 * NetworkManager against the receive class that should decode its reply. Each nested send class
 * carries the request fields. Each receive class reads the server's keys: scalar values are
 * fetched on demand with defaults, and most arrays are copied into fields by f_ParseContent. Every
 * receive class can also build a successful fake response in f_SetDebugData, adding its keys
 * before the base call. The static jewel cost is written when a reset request is constructed and
 * read back by the reset response, so the send must exist before use_jewel is read.
 */
using UnityEngine;

using System.Collections.Generic;


/*****************************************************************************
 * ランキング
 *****************************************************************************/

public class ProtocolRanking : MonoBehaviour
{
	// リセット時消費ジュエル数
	public static int useJewelResetRanking = 0;

	/// <summary>
	/// Pairs each path with the Recv type that decodes its reply; all five ranking paths are
	/// registered here.
	/// </summary>
	void Awake()
	{
		// 各メッセージをネットワークマネージャに登録
		NetworkManager.f_RegisterMessageType( MsgType_DailyRanking, typeof( RecvDailyRanking ) );
        NetworkManager.f_RegisterMessageType(MsgType_ResetRankingChallengeCount, typeof(RecvResetRankingChallengeCount));
		NetworkManager.f_RegisterMessageType( MsgType_WeeklyRanking, typeof( RecvWeeklyRanking ) );

        NetworkManager.f_RegisterMessageType(MsgType_DailyRankingReward, typeof(RecvDailyRankingReward));
        NetworkManager.f_RegisterMessageType(MsgType_WeeklyRankingReward, typeof(RecvWeeklyRankingReward));
    }

	//---------------------------------
	// メッセージタイプ
	//---------------------------------
	public static string MsgType_DailyRanking			{ get { return "ranking/get-daily-ranking-data"; } }
    /// <summary>
    /// The weekly ranking uses the friend ranking path on the server, as does the weekly reward
    /// path below.
    /// </summary>
    public static string MsgType_WeeklyRanking { get { return "ranking/get-friend-ranking-data"; } }
    public static string MsgType_ResetRankingChallengeCount { get { return "ranking/reset-ranking-challenge-count"; } }
    public static string MsgType_DailyRankingReward { get { return "ranking/recieve-daily-ranking-reward"; } }
    public static string MsgType_WeeklyRankingReward { get { return "ranking/recieve-friend-ranking-reward"; } }

    // デイリーランキング情報
    public class SendDailyRanking : Protocol.BaseSendData
	{
		/// <summary>
		/// A request with no parameters; only the path identifies it.
		/// </summary>
		public SendDailyRanking() : base( ProtocolRanking.MsgType_DailyRanking )
		{
        }
	}
	/// <summary>
	/// Scalar fields are read from the reply each time a property is accessed, and fall back to 0
	/// when the key is absent; categoryID uses the getter's own default.
	/// </summary>
	public class RecvDailyRanking : Protocol.BaseRecvData
	{
		public RecvDailyRanking() : base( ProtocolRanking.MsgType_DailyRanking ) {}

        /// <summary>
        /// Starts as an empty array so callers never see null before f_ParseContent replaces it.
        /// </summary>
        public PlayerData.DailyRankingRewardInfo[] itemRewardData = new PlayerData.DailyRankingRewardInfo[0];
        public PlayerData.DailyRankingUserInfo[] rankingData = new PlayerData.DailyRankingUserInfo[0];

        public int stage_id { get { return f_GetValue<int>("stage_id", 0); } }
        public string categoryID { get { return f_GetValue<string>("category_id"); } }
        public int myRank { get { return f_GetValue<int>("my_rank", 0); } }
        public int reset_count { get { return f_GetValue<int>("reset_count", 0); } }
        public int need_reset_jewel_count { get { return f_GetValue<int>("need_reset_jewel_count", 0); } }
        public int challenge_count { get { return f_GetValue<int>("challenge_count", 0); } }

        // クラス変換とか
        public override void f_ParseContent()
        {
            // Copies the reward and ranking arrays out of the reply once, so later reads do not
            // parse again.
            itemRewardData = f_GetClassArray<PlayerData.DailyRankingRewardInfo>("item_reward_data");
            rankingData = f_GetClassArray<PlayerData.DailyRankingUserInfo>("ranking_data");
        }

        /// <summary>
        /// Builds a fake successful reply shaped like the server's, using the same keys the
        /// properties and f_ParseContent read.
        /// </summary>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // TEST:
            f_Debug_AddData("stage_id", 101001002); //ダミー
            // The category is filled from the player's rank value.
            f_Debug_AddData("category_id", PlayerData.player.rank);
            // Reset and challenge counts come from the VIP table row for the player's current VIP
            // level, so the fake reply matches the player's allowance.
            f_Debug_AddData("reset_count", VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_resetable_count);
            f_Debug_AddData("need_reset_jewel_count", 1);
            f_Debug_AddData("challenge_count", VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_challengeable_count);

            List<PlayerData.DailyRankingRewardInfo> reward_list = new List<PlayerData.DailyRankingRewardInfo>();
            // Runs exactly once, producing one reward with item_id 210001001 and count 1.
            for (int i = 0; i < 1; i++)
            {
                PlayerData.DailyRankingRewardInfo reward = new PlayerData.DailyRankingRewardInfo();
                reward.item_id = 210001001 + i;
                reward.item_count = 1;
                reward_list.Add(reward);
            }
            f_Debug_AddClassArray<PlayerData.DailyRankingRewardInfo>("item_reward_data", reward_list.ToArray());

            List<PlayerData.DailyRankingUserInfo> data_list = new List<PlayerData.DailyRankingUserInfo>();
            // With max_count at 0 the loop below never runs, so ranking_data is empty and my_rank
            // is never added, which makes myRank fall back to 0.
            int max_count = 0;
            int myRank = UnityEngine.Random.Range(1, max_count);
            for (int i = 1; i <= max_count; i++)
            {
                PlayerData.DailyRankingUserInfo user_info = new PlayerData.DailyRankingUserInfo();

				// Only the row matching myRank gets my_user_flg 1, level 43 and a my_rank entry;
				// every other row is identical apart from level 41 and flag 0.
				if (i == myRank)
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 43;
                    // Scores fall by 1234 per rank, for example rank 1 gets 1233333 and rank 2
                    // gets 1232099.
                    user_info.score = 1234567 - i * 1234;
                    user_info.my_user_flg = 1;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        // Character ids shift with both rank and slot, for example i=2, j=1 gives
                        // 110001001 + 3000 = 110004001 at level 23.
                        character_info.character_id = 110001001 + 1000 * (i + j);
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                    f_Debug_AddData("my_rank", i);
                }
                else
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 41;
                    user_info.score = 1234567 - i * 1234;
                    user_info.my_user_flg = 0;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        character_info.character_id = 110001001 + 1000 * (i + j);
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                }
                data_list.Add(user_info);
            }
            // Added after the loop so the array holds every generated row in rank order.
            f_Debug_AddClassArray<PlayerData.DailyRankingUserInfo>("ranking_data", data_list.ToArray());

            // 共通デバッグデータ生成 ※必ず呼ぶこと！
            base.f_SetDebugData(_send);
        }
    }

    // 毎週ランキング情報
    public class SendWeeklyRanking : Protocol.BaseSendData
    {
        /// <summary>
        /// A request with no parameters; the path alone selects the weekly (friend) ranking.
        /// </summary>
        public SendWeeklyRanking() : base(ProtocolRanking.MsgType_WeeklyRanking)
        {
        }
    }
    /// <summary>
    /// Same pattern as the daily reply but without rewards or stage/category; ranking_end_date is
    /// read as a long.
    /// </summary>
    public class RecvWeeklyRanking : Protocol.BaseRecvData
    {
        public RecvWeeklyRanking() : base(ProtocolRanking.MsgType_WeeklyRanking) { }

        /// <summary>
        /// Empty until f_ParseContent runs, never null.
        /// </summary>
        public PlayerData.WeeklyRankingUserInfo[] rankingData = new PlayerData.WeeklyRankingUserInfo[0];

        public long ranking_end_date { get { return f_GetValue<long>("ranking_end_date", 0); } }
        public int myRank { get { return f_GetValue<int>("my_rank", 0); } }
        public int reset_count { get { return f_GetValue<int>("reset_count", 0); } }
        public int need_reset_jewel_count { get { return f_GetValue<int>("need_reset_jewel_count", 0); } }
        public int challenge_count { get { return f_GetValue<int>("challenge_count", 0); } }

        // クラス変換とか
        public override void f_ParseContent()
        {
            rankingData = f_GetClassArray<PlayerData.WeeklyRankingUserInfo>("ranking_data");
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // The fake end date is 600 seconds after the current server Unix time, so the ranking
            // appears to close ten minutes later.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // TEST:
            f_Debug_AddData("ranking_end_date", PlayerData.f_ServerUnixTime() + 600L);
            f_Debug_AddData("reset_count", VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_resetable_count);
            f_Debug_AddData("need_reset_jewel_count", 1);
            f_Debug_AddData("challenge_count", VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_challengeable_count);

            List<PlayerData.WeeklyRankingUserInfo> data_list = new List<PlayerData.WeeklyRankingUserInfo>();
            // Unity's integer Random.Range excludes the maximum, so this yields 1 to 99 rows.
            int max_count = UnityEngine.Random.Range(1, 100);
            // Picks the player's row below max_count, so the last-ranked row is not marked as the
            // player when there are several rows.
            int myRank = UnityEngine.Random.Range(1, max_count);
            for (int i = 1; i <= max_count; i++)
            {
                PlayerData.WeeklyRankingUserInfo user_info = new PlayerData.WeeklyRankingUserInfo();
                
				if (i == myRank)
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 43;
                    user_info.stage_id = 101001001;
                    user_info.score = 1234567 - i * 1234;
                    user_info.shooting_key = "abc123456edgh";
                    user_info.my_user_flg = 1;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        // Unlike the daily fake data, character ids depend only on the slot
                        // (110001001, 110002001, 110003001), while levels still rise with rank.
                        character_info.character_id = 110001001 + 1000 * j;
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                    // my_rank is added only inside the matching row, so the key exists only when a
                    // row was chosen.
                    f_Debug_AddData("my_rank", i);
                }
                else
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 41;
                    user_info.stage_id = 101001001;
                    user_info.score = 1234567 - i * 1234;
                    user_info.shooting_key = "abc123456edgh";
                    user_info.my_user_flg = 0;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        character_info.character_id = 110001001 + 1000 * j;
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                }
                data_list.Add(user_info);
            }
            f_Debug_AddClassArray<PlayerData.WeeklyRankingUserInfo>("ranking_data", data_list.ToArray());

            // 共通デバッグデータ生成 ※必ず呼ぶこと！
            base.f_SetDebugData(_send);
        }
    }

    // ランキング挑戦回数リセット
    public class SendResetRankingChallengeCount : Protocol.BaseSendData
    {
        /// <summary>
        /// Sends how many resets are requested and which ranking they apply to; the meaning of the
        /// ranking_type values is set by the caller.
        /// </summary>
        public SendResetRankingChallengeCount(int _request_reset_count, int _ranking_type)
            : base(ProtocolRanking.MsgType_ResetRankingChallengeCount)
        {
            f_AddData("request_reset_count", _request_reset_count);
            f_AddData("ranking_type", _ranking_type);

            // Records the jewel cost that applies at send time so the reply can report it through
            // use_jewel without the server returning it.
            PlayerData.RankingData rankingData = PlayerData.GetRankingData;
            if (rankingData != null)
            {
                useJewelResetRanking = rankingData.need_reset_jewel_count;
            }
        }
    }
    /// <summary>
    /// Reads the result code and the refreshed ranking counts and jewel balance as nested objects,
    /// each decoded on every property access.
    /// </summary>
    public class RecvResetRankingChallengeCount : Protocol.BaseRecvData
    {
        public RecvResetRankingChallengeCount() : base(ProtocolRanking.MsgType_ResetRankingChallengeCount) { }

        public int result { get { return f_GetValue<int>("result", 0); } }
        public PlayerData.DailyRankingInfo ranking_data { get { return f_GetClass<PlayerData.DailyRankingInfo>("ranking_data"); } }
        public PlayerData.PlayerJewelData jewel_data { get { return f_GetClass<PlayerData.PlayerJewelData>("jewel_data"); } }

        /// <summary>
        /// Returns the static value captured when the request was built; another reset request
        /// built in between would overwrite it.
        /// </summary>
        public int use_jewel { get { return useJewelResetRanking; } }

        // デバッグデータの作り方をサンプルしておきます
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // The fake reply uses the player's VIP allowances again, and a cost of 1 jewel.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            PlayerData.DailyRankingInfo dailyRankingInfo = new PlayerData.DailyRankingInfo();
            dailyRankingInfo.reset_count = VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_resetable_count;
            dailyRankingInfo.need_reset_jewel_count = 1;
            dailyRankingInfo.challenge_count = VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_challengeable_count;

            // Copies the current free and paid jewel counts unchanged, so the fake reply shows no
            // jewels spent.
            PlayerData.PlayerJewelData jewelData = new PlayerData.PlayerJewelData();
            jewelData.free_jewel_count = PlayerData.player.jewel_data.free_jewel_count;
            jewelData.paid_jewel_count = PlayerData.player.jewel_data.paid_jewel_count;


            // 必須データ（送信時と同じキーを返してあげてください）
            f_Debug_AddData("result", 0);

            // 不定期型
            f_Debug_AddClass<PlayerData.DailyRankingInfo>("ranking_data", dailyRankingInfo);
            // Both nested objects are added under the same keys ranking_data and jewel_data that
            // the properties read.
            f_Debug_AddClass<PlayerData.PlayerJewelData>("jewel_data", jewelData);

            // 共通デバッグデータ生成 ※必ず呼ぶこと！
            base.f_SetDebugData(_send);
        }
    }

    // デイリーランキング報酬情報
    public class SendDailyRankingReward : Protocol.BaseSendData
    {
        /// <summary>
        /// A request with no parameters for the daily reward result.
        /// </summary>
        public SendDailyRankingReward() : base(ProtocolRanking.MsgType_DailyRankingReward)
        {
        }
    }
    /// <summary>
    /// Reports whether a daily reward was received together with the player's rank and score and
    /// the ranking they came from.
    /// </summary>
    public class RecvDailyRankingReward : Protocol.BaseRecvData
    {
        public RecvDailyRankingReward() : base(ProtocolRanking.MsgType_DailyRankingReward) { }

        /// <summary>
        /// Empty until f_ParseContent fills it from ranking_data.
        /// </summary>
        public PlayerData.DailyRankingUserInfo[] rankingData = new PlayerData.DailyRankingUserInfo[0];

        /// <summary>
        /// Read as an int flag with default 0; the fake data always sends 0.
        /// </summary>
        public int isRecieveReward { get { return f_GetValue<int>("is_recieve_reward", 0); } }
        public string categoryID { get { return f_GetValue<string>("category_id"); } }
        public int myRank { get { return f_GetValue<int>("my_rank", 0); } }
        public int myScore { get { return f_GetValue<int>("my_score", 0); } }
        public long challengeDate { get { return f_GetValue<long>("challenge_date", 0); } }//GMTの時刻を秒で返す

        // クラス変換とか
        public override void f_ParseContent()
        {
            // Parsed once here, unlike the weekly reward class, which parses on each read.
            rankingData = f_GetClassArray<PlayerData.DailyRankingUserInfo>("ranking_data");
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // TEST:
            f_Debug_AddData("is_recieve_reward", 0);
            // The category again comes from the player's rank, and challenge_date is the current
            // server time.
            f_Debug_AddData("category_id", PlayerData.player.rank);
            f_Debug_AddData("challenge_date", PlayerData.f_ServerUnixTime());

            List<PlayerData.DailyRankingUserInfo> data_list = new List<PlayerData.DailyRankingUserInfo>();
            // Range is exclusive at the top, so 0 to 100 rows; 0 reproduces an empty ranking.
            int max_count = UnityEngine.Random.Range(0, 101); //getDailyRankingでは０の可能性も有
            // The 0 guard avoids Random.Range(1, 0) on an empty list; myRank 0 then matches no
            // row, so my_rank and my_score are omitted and default to 0.
            int myRank = max_count == 0 ? 0 : UnityEngine.Random.Range(1, max_count);
            for (int i = 1; i <= max_count; i++)
            {
                PlayerData.DailyRankingUserInfo user_info = new PlayerData.DailyRankingUserInfo();

                if (i == myRank)
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 43;
                    user_info.score = 1234567 - i * 1234;
                    user_info.my_user_flg = 1;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        character_info.character_id = 110001001 + 1000 * j;
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                    f_Debug_AddData("my_rank", i);
                    // my_score is taken from the row just built, so it equals 1234567 - rank *
                    // 1234.
                    f_Debug_AddData("my_score", user_info.score);
                }
                else
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 41;
                    user_info.score = 1234567 - i * 1234;
                    user_info.my_user_flg = 0;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        character_info.character_id = 110001001 + 1000 * j;
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                }
                data_list.Add(user_info);
            }
            // Holds from 0 to 100 rows depending on the random count above.
            f_Debug_AddClassArray<PlayerData.DailyRankingUserInfo>("ranking_data", data_list.ToArray());

            // 共通デバッグデータ生成 ※必ず呼ぶこと！
            base.f_SetDebugData(_send);
        }
    }

    // 毎週ランキング報酬情報
    public class SendWeeklyRankingReward : Protocol.BaseSendData
    {
        /// <summary>
        /// A request with no parameters for the weekly reward result.
        /// </summary>
        public SendWeeklyRankingReward()
            : base(ProtocolRanking.MsgType_WeeklyRankingReward)
        {
        }
    }
    /// <summary>
    /// Has no f_ParseContent override; its ranking array is decoded directly from the reply
    /// instead.
    /// </summary>
    public class RecvWeeklyRankingReward : Protocol.BaseRecvData
    {
        public RecvWeeklyRankingReward() : base(ProtocolRanking.MsgType_WeeklyRankingReward) { }

        public int isRecieveReward { get { return f_GetValue<int>("is_recieve_reward", 0); } }
        /// <summary>
        /// A flag read with default 0; the fake data never sets it, so it reads 0 in debug.
        /// </summary>
        public int isFirstLoginWeek { get { return f_GetValue<int>("is_first_login_week", 0); } }
        public int myRank { get { return f_GetValue<int>("my_rank", 0); } }
        public int myScore { get { return f_GetValue<int>("my_score", 0); } }
        public long challengeDate { get { return f_GetValue<long>("challenge_date", 0); } }
        /// <summary>
        /// Calls f_GetClassArray on every access, so each read decodes the array again and returns
        /// a new array instance.
        /// </summary>
        public PlayerData.WeeklyRankingUserInfo[] rankingData { get { return f_GetClassArray<PlayerData.WeeklyRankingUserInfo>("ranking_data"); } }

        // デバッグデータの作り方をサンプルしておきます
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // The fake reply mirrors the daily reward one, but rows carry stage_id and
            // shooting_key as weekly rows do.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // TEST:
            f_Debug_AddData("is_recieve_reward", 0);
            f_Debug_AddData("challenge_date", PlayerData.f_ServerUnixTime());

            List<PlayerData.WeeklyRankingUserInfo> data_list = new List<PlayerData.WeeklyRankingUserInfo>();
            int max_count = UnityEngine.Random.Range(0, 101); //getFriendRankingDataでは０の可能性も有
            // With no rows myRank is 0 so no row is marked, and my_rank and my_score fall back to
            // 0.
            int myRank = max_count == 0 ? 0 : UnityEngine.Random.Range(1, max_count);
            for (int i = 1; i <= max_count; i++)
            {
                PlayerData.WeeklyRankingUserInfo user_info = new PlayerData.WeeklyRankingUserInfo();

                if (i == myRank)
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 43;
                    user_info.stage_id = 101001001;
                    user_info.score = 1234567 - i * 1234;
                    user_info.shooting_key = "abc123456edgh";
                    user_info.my_user_flg = 1;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        // Character ids depend only on the slot, the same as in the weekly ranking
                        // fake data.
                        character_info.character_id = 110001001 + 1000 * j;
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                    f_Debug_AddData("my_rank", i);
                    // Added only for the player's row, alongside my_rank.
                    f_Debug_AddData("my_score", user_info.score);
                }
                else
                {
                    user_info.rank = i;
                    user_info.open_user_id = "a-123456" + i;
                    user_info.user_name = "abc san" + i;
                    user_info.profile_character_id = 110001003;
                    user_info.user_level = 41;
                    user_info.stage_id = 101001001;
                    user_info.score = 1234567 - i * 1234;
                    user_info.shooting_key = "abc123456edgh";
                    user_info.my_user_flg = 0;

                    // 上位３キャラクター
                    List<PlayerData.RankingCharacterInfo> character_data_list = new List<PlayerData.RankingCharacterInfo>();
                    for (int j = 0; j < 3; j++)
                    {
                        PlayerData.RankingCharacterInfo character_info = new PlayerData.RankingCharacterInfo();
                        character_info.character_id = 110001001 + 1000 * j;
                        character_info.level = 20 + i + j;
                        character_data_list.Add(character_info);
                    }
                    user_info.character_data = character_data_list.ToArray();
                }
                data_list.Add(user_info);
            }
            // Written last before the base call so the fake reply includes the full list.
            f_Debug_AddClassArray<PlayerData.WeeklyRankingUserInfo>("ranking_data", data_list.ToArray());

            // 共通デバッグデータ生成 ※必ず呼ぶこと！
            base.f_SetDebugData(_send);
        }
    }
}
