/*
 * Defines the client side of the player-versus-player battle protocol: one message-type string per
 * server endpoint, an Awake that registers each of those strings with NetworkManager against its
 * receive class, plain data classes that responses are read into, and a send/receive class pair
 * for each endpoint. Each send class builds its request with f_AddData and copies the BATTLE_MOCK
 * flag into mockServer. Each receive class reads its response either through property getters
 * (f_GetValue/f_GetClass) or through arrays filled in an f_ParseContent override. Each receive
 * class also overrides f_SetDebugData to build a canned Success response, often derived from the
 * paired send object and from PlayerData. The room messages (quick entry, search, create, entry,
 * cancel, ready, start, room polling) come before the in-battle messages (stage start/end, battle
 * data polling, status, result).
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

#region 協定
/// <summary>
/// 通信 対人戦協定
/// </summary>
public class ProtocolBattle : MonoBehaviour
{
	/// <summary>
	/// 開発用、バトルのデータはモックAPIから返す（フラグ。Falseでサーバーから返す）
	/// </summary>
	private const bool BATTLE_MOCK = true;

	/// <summary>
	/// クイックマッチCreate
	/// </summary>
	public static string MsgType_EntryQuickRoom { get { return "battle/entry-quick-room"; } }

	/// <summary>
	/// プライベートルーム検索
	/// </summary>
	public static string MsgType_SearchSecretRoom { get { return "battle/search-secret-room-data"; } }

	/// <summary>
	/// プライベートルームCreate
	/// </summary>
	public static string MsgType_CreateSecretRoom { get { return "battle/create-secret-room"; } }

	/// <summary>
	/// プライベートルーム参加
	/// </summary>
	public static string MsgType_EntrySecretRoom { get { return "battle/entry-secret-room"; } }

	/// <summary>
	/// 対人戦ルーム参加キャンセル
	/// </summary>
	public static string MsgType_CancelEntry { get { return "battle/cancel-entry"; } }

	/// <summary>
	/// 対人戦 開始準備
	/// </summary>
	public static string MsgType_ReadyBattle { get { return "battle/ready"; } }

	/// <summary>
	/// 対人戦 開始
	/// </summary>
	public static string MsgType_StartBattle { get { return "battle/start"; } }

	/// <summary>
	/// ルーム情報取得
	/// </summary>
	public static string MsgType_RoomData { get { return "battle/get-room-data"; } }

	/// <summary>
	/// 対人戦 ステージ開始
	/// </summary>
	public static string MsgType_StartShooting { get { return "battle/start-shooting"; } }

	/// <summary>
	/// 対人戦 ステージ終了
	/// </summary>
	public static string MsgType_EndShooting { get { return "battle/end-shooting"; } }

	/// <summary>
	/// 対人戦 バトルデータ取得
	/// </summary>
	public static string MsgType_BattleData { get { return "battle/get-battle-data"; } }

	/// <summary>
	/// 対人戦 バトルデータ取得
	/// </summary>
	public static string MsgType_BattleStatus { get { return "battle/get-playing-battle-data"; } }

	/// <summary>
	/// 対人戦 リザルトデータ取得
	/// </summary>
	public static string MsgType_BattleResult { get { return "battle/get-result-data"; } }

	/// <summary>
	/// 受信クラスの登録
	/// </summary>
	private void Awake()
	{
		// Awake pairs every MsgType string with the Recv class of the same name, thirteen
		// registrations for thirteen message types, so registration depends on this MonoBehaviour
		// being present and awakened; a new endpoint needs its string, its Recv class and a line
		// here.
		NetworkManager.f_RegisterMessageType(MsgType_EntryQuickRoom, typeof(ProtocolBattle.RecvEntryQuickRoom));
		NetworkManager.f_RegisterMessageType(MsgType_SearchSecretRoom, typeof(ProtocolBattle.RecvSearchSecretRoom));
		NetworkManager.f_RegisterMessageType(MsgType_CreateSecretRoom, typeof(ProtocolBattle.RecvCreateSecretRoom));
		NetworkManager.f_RegisterMessageType(MsgType_EntrySecretRoom, typeof(ProtocolBattle.RecvEntrySecretRoom));
		NetworkManager.f_RegisterMessageType(MsgType_CancelEntry, typeof(ProtocolBattle.RecvCancelEntry));
		NetworkManager.f_RegisterMessageType(MsgType_ReadyBattle, typeof(ProtocolBattle.RecvReadyBattle));
		NetworkManager.f_RegisterMessageType(MsgType_StartBattle, typeof(ProtocolBattle.RecvStartBattle));
		NetworkManager.f_RegisterMessageType(MsgType_RoomData, typeof(ProtocolBattle.RecvRoomData));
		NetworkManager.f_RegisterMessageType(MsgType_StartShooting, typeof(ProtocolBattle.RecvStartShooting));
		NetworkManager.f_RegisterMessageType(MsgType_EndShooting, typeof(ProtocolBattle.RecvEndShooting));
		NetworkManager.f_RegisterMessageType(MsgType_BattleData, typeof(ProtocolBattle.RecvBattleData));
		NetworkManager.f_RegisterMessageType(MsgType_BattleStatus, typeof(ProtocolBattle.RecvBattleStatus));
		NetworkManager.f_RegisterMessageType(MsgType_BattleResult, typeof(ProtocolBattle.RecvBattleResult));
	}

	#region 辞書

	/// <summary>
	/// 【辞書】対人戦ユーザーデータ
	/// </summary>
	public class RoomUserData
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string open_user_id;
		/// <summary>
		/// ユーザーネーム
		/// </summary>
		public string user_name;
		/// <summary>
		/// キャラクタ－ID
		/// </summary>
		public int profile_character_id;
		/// <summary>
		/// ユーザーレベル
		/// </summary>
		public int user_level;
		/// <summary>
		/// 最高スコア
		/// </summary>
		public int high_score;
		/// <summary>
		/// 状態(0=待機中、1=準備完了）
		/// </summary>
		public int status;
	}

	/// <summary>
	/// 【辞書】ルームデータ
	/// </summary>
	public class RoomData
	{
		/// <summary>
		/// ルームタイプ
		/// </summary>
		public int room_type;
		/// <summary>
		/// ルームキー
		/// </summary>
		public string room_key;
		/// <summary>
		/// ルーム状態(0：定員未満、1：定員以上)
		/// </summary>
		public int room_status;
		/// <summary>
		/// エントリーユーザー
		/// </summary>
		public RoomUserData[] entry_user_data;
	}

	/// <summary>
	/// 【辞書】プライベートルーム検索用ルームデータ
	/// </summary>
	public class SearchRoomData
	{
		/// <summary>
		/// ルームタイプ（1=クイックマッチ, 2:プライベート）
		/// </summary>
		public int room_type;
		/// <summary>
		/// ルームキー
		/// </summary>
		public string room_key;
		/// <summary>
		/// ルーム状態(0：定員未満、1：定員以上)
		/// </summary>
		public int room_status;
		/// <summary>
		/// ルーム部屋主ユーザーデータ
		/// </summary>
		public RoomUserData host_user_data;
	}

	/// <summary>
	/// 【辞書】バトルデータ
	/// </summary>
	public class BattleData
	{
		/// <summary>
		/// 対人戦インスタンスID
		/// </summary>
		public string battle_instance_id;
		/// <summary>
		/// エリアID
		/// </summary>
		public int area_id;
		/// <summary>
		/// 開始時間
		/// </summary>
		public long start_time;
		/// <summary>
		/// 終了時間
		/// </summary>
		public long expire_time;
		/// <summary>
		/// ステージ配置
		/// </summary>
		public StageLayout[] stage_layout;
		/// <summary>
		/// バトルユーザーデータ
		/// </summary>
		public BattleUserData[] battle_user_data;
	}

	/// <summary>
	/// 【辞書】ステージ配置
	/// </summary>
	public class StageLayout
	{
		/// <summary>
		/// ステージルート
		/// </summary>
		public int stage_number;
		/// <summary>
		/// ステージID
		/// </summary>
		public int stage_id;

		/// <summary>
		/// A settable property rather than a public field like the wire values above it; the mock
		/// stage_layout entries built in RecvBattleData.f_SetDebugData carry only stage_number and
		/// stage_id, so that payload gives it no value.
		/// </summary>
		public StageData stageData { get; set; }
	}

	/// <summary>
	/// 【辞書】バトルユーザーデータ
	/// </summary>
	public class BattleUserData
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string open_user_id;
		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string user_name;
		/// <summary>
		/// プロフィールキャラクター
		/// </summary>
		public int profile_character_id;
		/// <summary>
		/// プレイヤーレベル
		/// </summary>
		public int user_level;
		/// <summary>
		/// 最高スコア
		/// </summary>
		public int high_score;
		/// <summary>
		/// 参加プレイヤー番号
		/// </summary>
		public int player_number;

		/// <summary>
		/// BattlePositionData arrives in its own battle_position_data array of RecvBattleData and
		/// carries its own open_user_id, so this property is a place where the matching entry for
		/// this user can be attached; no payload built here sets it.
		/// </summary>
		public BattlePositionData battlePositionData { get; set; }
	}

	/// <summary>
	/// 【辞書】バトル進捗状況データ
	/// </summary>
	public class BattlePositionData
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string open_user_id;
		/// <summary>
		/// 最後にプレイしたステージ番号
		/// </summary>
		public int last_play_stage_number;
		/// <summary>
		/// バトル状態（1：プレイ中、2：結果待ち）
		/// </summary>
		public int status;
	}

	/// <summary>
	/// 【辞書】ステージログデータ
	/// </summary>
	public class StageData
	{
		/// <summary>
		/// ステージ番号
		/// </summary>
		public int stage_number;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string open_user_id;
		/// <summary>
		/// 累計スコア
		/// </summary>
		public int total_score;
		/// <summary>
		/// 挑戦数
		/// </summary>
		public int play_count;

		/// <summary>
		/// StageData from the wire identifies its player only by open_user_id, while BattleUserData
		/// carries player_number; this property is not filled by any payload in this file.
		/// </summary>
		public int playerNumber { get; set; }
	}

	/// <summary>
	/// 【辞書】送信済みメッセージログ
	/// </summary>
	public class MessageLog
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string open_user_id;
		/// <summary>
		/// メッセージID
		/// </summary>
		public int message_id;
		/// <summary>
		/// 送信時間
		/// </summary>
		public long send_time;

		/// <summary>
		/// Holds a BattleDB.Message for this log entry's message_id; the mock message_log entries
		/// built here only supply open_user_id, message_id and send_time.
		/// </summary>
		public BattleDB.Message messageDB { get; set; }
	}

	/// <summary>
	/// 【辞書】リザルトユーザーデータ
	/// </summary>
	public class ResultUserData
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string open_user_id;
		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string user_name;
		/// <summary>
		/// プロフィールキャラクター
		/// </summary>
		public int profile_character_id;
		/// <summary>
		/// プレイヤーレベル
		/// </summary>
		public int user_level;
		/// <summary>
		/// グッド可否
		/// </summary>
		public int enable_good;
		/// <summary>
		/// 順位
		/// </summary>
		public int rank;
		/// <summary>
		/// プレイヤー番号
		/// </summary>
		public int player_number;
		/// <summary>
		/// ステージ達成数
		/// </summary>
		public int stage_count;
		/// <summary>
		/// 累計スコア
		/// </summary>
		public int total_score;
		/// <summary>
		/// 合計プレイ回数
		/// </summary>
		public int shooting_count;
		/// <summary>
		/// 報酬ID
		/// </summary>
		public int reward_id;
		/// <summary>
		/// 報酬数
		/// </summary>
		public int reward_count;
	}

	#endregion

	//--------------------------------------------------------------------------------

	#region 通信データクラス

	#region クイックルーム参加
	/// <summary>
	/// 送信 クイックルーム参加
	/// </summary>
	/// <param name="_areaID">エリアID</param>
	public class SendEntryQuickRoom : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 クイックルーム参加
		/// </summary>
		/// <param name="_areaID">エリアID</param>
		public SendEntryQuickRoom(int _areaID)
			:
		base(ProtocolBattle.MsgType_EntryQuickRoom)
		{
			// The area ID is the only request field for a quick match entry.
			f_AddData("area_id", _areaID);

			// Every send constructor in this class copies the same compile-time BATTLE_MOCK
			// constant, so all battle requests follow one setting.
			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 クイックルーム参加
	/// </summary>
	public class RecvEntryQuickRoom : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功、1：ルーム満員、2：参加失敗（タイミング的にゲームスタートがすでに始まっている等））
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// ルームデータ
		/// </summary>
		public RoomData roomData { get { return f_GetClass<RoomData>("room_data"); } }

		/// <summary>
		/// 受信 クイックルーム参加
		/// </summary>
		public RecvEntryQuickRoom()
			:
		base(ProtocolBattle.MsgType_EntryQuickRoom)
		{
		}

		/// <summary>
		/// Builds a mock success for a quick match: result 0, a room of type 1 with status 0, and
		/// an entry list holding only the local player's data, with a fixed high score of 100 and
		/// status 0.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("result", 0);

			Dictionary<string, object> roomData = new Dictionary<string, object>();
			roomData["room_type"] = 1;
			roomData["room_key"] = "abc123123123a123";
			roomData["room_status"] = 0;
			List<Dictionary<string, object>> entryUserData = new List<Dictionary<string, object>>();

			// The loop runs once, so the mock room always has exactly one entrant, the local
			// player.
			for (int i = 0; i < 1; i++)
			{
				Dictionary<string, object> work = new Dictionary<string, object>();
				work["open_user_id"] = PlayerData.player.player_id;
				work["user_name"] = PlayerData.player.name;
				work["profile_character_id"] = PlayerData.player.profile_id;
				work["user_level"] = PlayerData.player.level;
				work["high_score"] = 100;
				work["status"] = 0;
				entryUserData.Add(work);
			}
			// The entrant list is converted to an array before being stored, matching the
			// array-typed RoomData.entry_user_data.
			roomData["entry_user_data"] = entryUserData.ToArray();
			f_Debug_AddData("room_data", roomData);

			// The base call comes last, after every mock key has been added.
			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region プライベートルーム検索
	/// <summary>
	/// 送信 プライベートルーム検索
	/// </summary>
	/// <param name="_areaID">エリアID</param>
	/// <param name="_password">6hないし4hのパスワード</param>
	public class SendSearchSecretRoom : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 プライベートルーム検索
		/// </summary>
		/// <param name="_areaID">エリアID</param>
		/// <param name="_password">6hないし4hのパスワード</param>
		public SendSearchSecretRoom(int _areaID, int _password)
			:
		base(ProtocolBattle.MsgType_SearchSecretRoom)
		{
			// Search requests send the area ID plus the password as a formatted string.
			f_AddData("area_id", _areaID);
			// Format D6 pads to at least six digits: 1234 becomes "001234", 123456 stays "123456",
			// and 1234567 stays seven digits because D6 only sets a minimum; a negative value such
			// as -42 gives "-000042".
			f_AddData("password", _password.ToString("D6"));

			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 プライベートルーム検索
	/// </summary>
	public class RecvSearchSecretRoom : Protocol.BaseRecvData
	{
		/// <summary>
		/// 条件に合ったルームのリスト
		/// </summary>
		public SearchRoomData[] searchRoomDatas { get; private set; }

		/// <summary>
		/// 受信 プライベートルーム検索
		/// </summary>
		public RecvSearchSecretRoom()
			:
		base(ProtocolBattle.MsgType_SearchSecretRoom)
		{
		}

		/// <summary>
		/// The room list is read once here from secret_room_data into searchRoomDatas, so that
		/// property stays unset until this override runs.
		/// </summary>
		public override void f_ParseContent()
		{
			searchRoomDatas = f_GetClassArray<SearchRoomData>("secret_room_data");
		}

		/// <summary>
		/// Builds a mock search result containing one private room (room_type 2, status 0) with a
		/// host entry.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			List<Dictionary<string, object>> secretRoomData = new List<Dictionary<string, object>>();
			for (int i = 0; i < 1; i++)
			{
				Dictionary<string, object> roomData = new Dictionary<string, object>();
				roomData["room_type"] = 2;
				// The loop index is appended to the room key; with a single iteration the only key
				// ends in 0.
				roomData["room_key"] = "12311231a" + i;
				roomData["room_status"] = 0;

				Dictionary<string, object> hostUserData = new Dictionary<string, object>();

				hostUserData["open_user_id"] = "A-123";
				hostUserData["user_name"] = "hogehoge-";
				// The host's profile character comes from the local player, while the host's ID,
				// name, level and high score are fixed mock values.
				hostUserData["profile_character_id"] = PlayerData.player.profile_id;
				hostUserData["user_level"] = 12;
				hostUserData["high_score"] = 123456;
				roomData["host_user_data"] = hostUserData;

				secretRoomData.Add(roomData);
			}
			f_Debug_AddData("secret_room_data", secretRoomData.ToArray());

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region プライベートルーム作成
	/// <summary>
	/// 送信 プライベートルーム作成
	/// </summary>
	/// <param name="_areaID">エリアID</param>
	/// <param name="_password">6hないし4hのパスワード</param>
	public class SendCreateSecretRoom : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 プライベートルーム作成
		/// </summary>
		/// <param name="_areaID">エリアID</param>
		/// <param name="_password">6hないし4hのパスワード</param>
		public SendCreateSecretRoom(int _areaID, int _password)
			:
		base(ProtocolBattle.MsgType_CreateSecretRoom)
		{
			f_AddData("area_id", _areaID);
			// Same D6 zero-padding as the search request, so create and search send the password
			// in the same form, e.g. 42 becomes "000042".
			f_AddData("password", _password.ToString("D6"));

			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 プライベートルーム作成
	/// </summary>
	public class RecvCreateSecretRoom : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功、1：ルーム満員、2：参加失敗（タイミング的にゲームスタートがすでに始まっている等））
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// ルームデータ
		/// </summary>
		public RoomData roomData { get { return f_GetClass<RoomData>("room_data"); } }

		/// <summary>
		/// 受信 プライベートルーム作成
		/// </summary>
		public RecvCreateSecretRoom()
			:
		base(ProtocolBattle.MsgType_CreateSecretRoom)
		{
		}

		/// <summary>
		/// Mock for room creation: result 0 and a type-2 room whose entrant list holds only the
		/// local player, mirroring the quick-match mock apart from the room type.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("result", 0);

			Dictionary<string, object> roomData = new Dictionary<string, object>();
			roomData["room_type"] = 2;
			roomData["room_key"] = "abc123123123a123";
			roomData["room_status"] = 0;
			List<Dictionary<string, object>> entryUserData = new List<Dictionary<string, object>>();

			for (int i = 0; i < 1; i++)
			{
				Dictionary<string, object> work = new Dictionary<string, object>();
				work["open_user_id"] = PlayerData.player.player_id;
				work["user_name"] = PlayerData.player.name;
				work["profile_character_id"] = PlayerData.player.profile_id;
				work["user_level"] = PlayerData.player.level;
				work["high_score"] = 100;
				work["status"] = 0;
				entryUserData.Add(work);
			}
			roomData["entry_user_data"] = entryUserData.ToArray();
			f_Debug_AddData("room_data", roomData);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region プライベートルーム参加/ルーム参加完了取得
	/// <summary>
	/// 送信 プライベートルーム参加
	/// </summary>
	/// <param name="_roomKey">試行ルームキー</param>
	public class SendEntrySecretRoom : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 プライベートルーム参加
		/// </summary>
		/// <param name="_roomKey">試行ルームキー</param>
		public SendEntrySecretRoom(string _roomKey)
			:
		base(ProtocolBattle.MsgType_EntrySecretRoom)
		{
			// Entry sends only the room key, passed through unchanged; the area and password are
			// not part of this request.
			f_AddData("room_key", _roomKey);

			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 プライベートルーム参加/ルーム参加完了取得
	/// </summary>
	public class RecvEntrySecretRoom : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功、1：ルーム満員、2：参加失敗（タイミング的にゲームスタートがすでに始まっている等））
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// ルームデータ
		/// </summary>
		public RoomData roomData { get { return f_GetClass<RoomData>("room_data"); } }

		/// <summary>
		/// 受信 プライベートルーム参加/ルーム参加完了取得
		/// </summary>
		public RecvEntrySecretRoom()
			:
		base(ProtocolBattle.MsgType_EntrySecretRoom)
		{
		}

		/// <summary>
		/// Mock for joining a private room: result 0 and a type-2 room with two entrants.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("result", 0);

			Dictionary<string, object> roomData = new Dictionary<string, object>();
			roomData["room_type"] = 2;
			roomData["room_key"] = "abc123123123a123";
			roomData["room_status"] = 0;
			List<Dictionary<string, object>> entryUserData = new List<Dictionary<string, object>>();

			// Two iterations add two identical entries built from the local player's data, so the
			// mock room shows two members with status 0.
			for (int i = 0; i < 2; i++)
			{
				Dictionary<string, object> work = new Dictionary<string, object>();
				work["open_user_id"] = PlayerData.player.player_id;
				work["user_name"] = PlayerData.player.name;
				work["profile_character_id"] = PlayerData.player.profile_id;
				work["user_level"] = PlayerData.player.level;
				work["high_score"] = 100;
				work["status"] = 0;
				entryUserData.Add(work);
			}
			roomData["entry_user_data"] = entryUserData.ToArray();
			f_Debug_AddData("room_data", roomData);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region ルーム参加キャンセル
	/// <summary>
	/// 送信 ルーム参加キャンセル
	/// </summary>
	/// <param name="_roomType">ルームタイプ</param>
	/// <param name="_roomKey">ルーム参加情報　テキスト</param>
	public class SendCancelEntry : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 ルーム参加キャンセル
		/// </summary>
		/// <param name="_roomType">ルームタイプ</param>
		/// <param name="_roomKey">ルーム参加情報　テキスト</param>
		public SendCancelEntry(int _roomType, string _roomKey)
			:
		base(ProtocolBattle.MsgType_CancelEntry)
		{
			// Cancel, ready, start and room-data requests all identify the room by the same pair
			// of room_type and room_key.
			f_AddData("room_type", _roomType);
			f_AddData("room_key", _roomKey);

			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 ルーム参加キャンセル
	/// </summary>
	public class RecvCancelEntry : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功、1：失敗。対戦ゲームの開始が既に行われている場合は失敗）
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// 受信 ルーム参加キャンセル
		/// </summary>
		public RecvCancelEntry()
			:
		base(ProtocolBattle.MsgType_CancelEntry)
		{
		}

		/// <summary>
		/// Mock cancellation only reports result 0; no room data is returned for this message.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("result", 0);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region ルームの準備完了
	/// <summary>
	/// 送信 ルームの準備完了
	/// </summary>
	/// <param name="_roomType">ルームタイプ</param>
	/// <param name="_roomKey">ルーム参加情報　テキスト</param>
	public class SendReadyBattle : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 ルームの準備完了
		/// </summary>
		/// <param name="_roomType">ルームタイプ</param>
		/// <param name="_roomKey">ルーム参加情報　テキスト</param>
		public SendReadyBattle(int _roomType, string _roomKey)
			:
		base(ProtocolBattle.MsgType_ReadyBattle)
		{
			// Sends the room type and key to mark the player ready.
			f_AddData("room_type", _roomType);
			f_AddData("room_key", _roomKey);

			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 ルームの準備完了
	/// </summary>
	public class RecvReadyBattle : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功、1：失敗。対戦ゲームの開始が既に行われている場合は失敗）
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// ルームデータ
		/// </summary>
		public RoomData roomData { get { return f_GetClass<RoomData>("room_data"); } }

		/// <summary>
		/// 受信 ルームの準備完了
		/// </summary>
		public RecvReadyBattle()
			:
		base(ProtocolBattle.MsgType_ReadyBattle)
		{
		}

		/// <summary>
		/// Mock ready response: result 0 and a two-member type-2 room.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("result", 0);

			Dictionary<string, object> roomData = new Dictionary<string, object>();
			roomData["room_type"] = 2;
			roomData["room_key"] = "abc123123123a123";
			roomData["room_status"] = 0;
			List<Dictionary<string, object>> entryUserData = new List<Dictionary<string, object>>();

			for (int i = 0; i < 2; i++)
			{
				Dictionary<string, object> work = new Dictionary<string, object>();
				work["open_user_id"] = PlayerData.player.player_id;
				work["user_name"] = PlayerData.player.name;
				work["profile_character_id"] = PlayerData.player.profile_id;
				work["user_level"] = PlayerData.player.level;
				work["high_score"] = 100;
				// Both mock entrants report status 1, which RoomUserData documents as ready,
				// unlike the status 0 used by the other room mocks.
				work["status"] = 1;
				entryUserData.Add(work);
			}
			roomData["entry_user_data"] = entryUserData.ToArray();
			f_Debug_AddData("room_data", roomData);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region 対人戦開始(参加プレイヤー全員に対人戦IDを保存してもらう)
	/// <summary>
	/// 送信 ルームから対人戦開始
	/// </summary>
	/// <param name="_roomType">ルームタイプ</param>
	/// <param name="_roomKey">ルーム参加情報　テキスト</param>
	public class SendStartBattle : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 ルームから対人戦開始
		/// </summary>
		/// <param name="_roomType">ルームタイプ</param>
		/// <param name="_roomKey">ルーム参加情報　テキスト</param>
		public SendStartBattle(int _roomType, string _roomKey)
			:
		base(ProtocolBattle.MsgType_StartBattle)
		{
			// Starting a battle also sends only the room type and key; the response carries the
			// battle instance ID used by the later stage and battle-data requests.
			f_AddData("room_type", _roomType);
			f_AddData("room_key", _roomKey);

			mockServer = BATTLE_MOCK;
		}
	}
	/// <summary>
	/// 受信 ルームから対人戦開始
	/// </summary>
	public class RecvStartBattle : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功、1：失敗。対戦ゲームの開始が既に行われている場合は失敗）
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// 対人戦インスタンスID
		/// </summary>
		public string battleInstanceID { get { return f_GetValue<string>("battle_instance_id"); } }

		/// <summary>
		/// 受信 ルームから対人戦開始
		/// </summary>
		public RecvStartBattle()
			:
		base(ProtocolBattle.MsgType_StartBattle)
		{
		}

		/// <summary>
		/// Mock start: result 0 and a fixed battle instance ID.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("result", 0);
			f_Debug_AddData("battle_instance_id", "ab123456ab");

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region ルーム情報取得
	/// <summary>
	/// 送信 ルーム情報取得
	/// </summary>
	/// <param name="_roomType">ルームタイプ</param>
	/// <param name="_roomKey">ルーム参加情報　テキスト</param>
	public class SendRoomData : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 ルーム情報取得
		/// </summary>
		/// <param name="_roomType">ルームタイプ</param>
		/// <param name="_roomKey">ルーム参加情報　テキスト</param>
		public SendRoomData(int _roomType, string _roomKey)
			:
		base(ProtocolBattle.MsgType_RoomData)
		{
			// Room type and key identify the room being polled.
			f_AddData("room_type", _roomType);
			f_AddData("room_key", _roomKey);

			mockServer = BATTLE_MOCK;
			// Only this request and SendBattleData set backGround, and both are answered with a
			// next_polling_time.
			backGround = true;
		}
	}
	/// <summary>
	/// 受信 ルーム情報取得
	/// </summary>
	public class RecvRoomData : Protocol.BaseRecvData
	{
		/// <summary>
		/// 次回ポーリング時刻（Unix Time）
		/// </summary>
		public long nextPollingTime { get { return f_GetValue<long>("next_polling_time", 0); } }

		/// <summary>
		/// ルームデータ
		/// </summary>
		public RoomData roomData { get { return f_GetClass<RoomData>("room_data"); } }

		/// <summary>
		/// 受信 ルーム情報取得
		/// </summary>
		public RecvRoomData()
			:
		base(ProtocolBattle.MsgType_RoomData)
		{
		}
		/// <summary>
		/// Mock room poll: next_polling_time is the server Unix time plus 10, e.g. 1000 becomes
		/// 1010, followed by a two-member type-2 room with every status at 0.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("next_polling_time", PlayerData.f_ServerUnixTime() + 10);

			Dictionary<string, object> roomData = new Dictionary<string, object>();
			roomData["room_type"] = 2;
			roomData["room_key"] = "abc123123123a123";
			roomData["room_status"] = 0;
			List<Dictionary<string, object>> entryUserData = new List<Dictionary<string, object>>();

			for (int i = 0; i < 2; i++)
			{
				Dictionary<string, object> work = new Dictionary<string, object>();
				work["open_user_id"] = PlayerData.player.player_id;
				work["user_name"] = PlayerData.player.name;
				work["profile_character_id"] = PlayerData.player.profile_id;
				work["user_level"] = PlayerData.player.level;
				work["high_score"] = 100;
				work["status"] = 0;
				entryUserData.Add(work);
			}
			roomData["entry_user_data"] = entryUserData.ToArray();
			f_Debug_AddData("room_data", roomData);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region ステージ開始

	/// <summary>
	/// 送信 ステージ開始
	/// </summary>
	/// <param name="_battleInstanceID">対人戦インスタンスID</param>
	/// <param name="_stageID">ステージID</param>
	/// <param name="_joinCharacterSerials">参加中のキャラクターのシリアル（３体or無し　インデックス順）</param>
	/// <param name="_useHeartCount">使用ハート個数</param>
	public class SendStartShooting : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 ステージ開始
		/// </summary>
		/// <param name="_stageID">ステージID</param>
		/// <param name="_joinCharacterSerials">参加中のキャラクターのシリアル（３体or無し　インデックス順）</param>
		/// <param name="_useHeartCount">使用ハート個数</param>
		public SendStartShooting(string _battleInstanceID, int _stageID, int[] _joinCharacterSerials, int _useHeartCount)
			:
		base(ProtocolBattle.MsgType_StartShooting)
		{
			// The battle instance ID from RecvStartBattle ties this stage start to its battle.
			f_AddData("battle_instance_id", _battleInstanceID);
			f_AddData("stage_id", _stageID);
			// Per the documentation, the character serial array holds three serials in index order
			// or none, sent under join_character_seq_num.
			f_AddData("join_character_seq_num", _joinCharacterSerials);
			// The heart count sent here is subtracted from the player's hearts in the mock
			// response below.
			f_AddData("use_heart_count", _useHeartCount);

			mockServer = BATTLE_MOCK;
		}
	}

	/// <summary>
	/// 受信 ステージ開始
	/// </summary>
	public class RecvStartShooting : Protocol.BaseRecvData
	{
		/// <summary>
		/// 結果（0：成功　1：失敗）（未使用）
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }

		/// <summary>
		/// シューティング進行キー
		/// </summary>
		public string shootingKey { get { return f_GetValue<string>("shooting_key"); } }

		/// <summary>
		/// ステージID
		/// </summary>
		public int stageID { get { return f_GetValue<int>("stage_id", 0); } }

		/// <summary>
		/// プレイヤー情報
		/// </summary>
		public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }

		/// <summary>
		/// 受信 ステージ開始
		/// </summary>
		public RecvStartShooting()
			:
		base(ProtocolBattle.MsgType_StartShooting)
		{
		}

		/// <summary>
		/// Builds the mock stage-start response from the SendStartShooting that triggered it: the
		/// stage ID echoed back, a random shooting key, and the heart count after spending.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			// The as-cast yields null when _send is not a SendStartShooting, and the calls on cast
			// below would then throw; this mock expects its paired send object.
			ProtocolBattle.SendStartShooting cast = _send as ProtocolBattle.SendStartShooting;

			f_Debug_AddData("result", "0");

			int stageID = cast.f_DebugGetData<int>("stage_id");
			// If the send data holds a positive stage_boss_stage_id, that ID replaces stage_id in
			// the response.
			if(cast.f_DebugGetData<int>("stage_boss_stage_id") > 0)
			{
				stageID = cast.f_DebugGetData<int>("stage_boss_stage_id");
			}

			f_Debug_AddData("stage_id", stageID);
			
			// Random.Range with int arguments excludes the upper bound, so the key is "abc" plus 0
			// to 4999 plus "def", e.g. "abc42def".
			f_Debug_AddData("shooting_key", "abc" + UnityEngine.Random.Range(0,5000) + "def");

			Dictionary<string, object> userData = new Dictionary<string, object>();
			Dictionary<string, object> heartData = new Dictionary<string, object>();
			// Remaining hearts are the player's current hearts minus the requested
			// use_heart_count: 5 hearts using 1 gives 4; the maximum is copied unchanged.
			heartData["heart_count"] = PlayerData.player.heart - cast.f_DebugGetData<int>("use_heart_count");
			heartData["max_heart_count"] = PlayerData.player.max_heart;
			userData["heart_data"] = heartData;
			f_Debug_AddData("user_data", userData);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region ステージ終了

	/// <summary>
	/// 送信 ステージ終了
	/// </summary>
	/// <param name="_battleInstanceID">対人戦インスタンスID</param>
	/// <param name="_shootingKey">シューティング開始時に払い出したキー</param>
	/// <param name="_score">前回スコアとの差分</param>
	/// <param name="_feverCount">フィーバータイム発動回数</param>
	/// <param name="_skillCount">スキル発動回数</param>
	/// <param name="_comboCount">最大コンボ</param>
	/// <param name="_ballCount">最大バルーン数</param>
	/// <param name="_ballHitCount">バルーンヒット回数</param>
	/// <param name="_bombChainCount">爆弾を起爆させた回数</param>
	/// <param name="_groupDoonCount">キーワード消滅数(中)</param>
	/// <param name="_gimmickDoonCount">キーワード消滅数(ギミック)</param>
	/// <param name="_elementDatas">属性別破壊バルーン数</param>
	/// <param name="_targetDatas">指定バルーン破壊数</param>
	/// <param name="_matonekoDatas">マトネココレクションページ解禁状態</param>
	/// <param name="_timelineDatas">タイムライン状態</param>
	public class SendEndShooting : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 ステージ終了
		/// </summary>
		/// <param name="_battleInstanceID">対人戦インスタンスID</param>
		/// <param name="_shootingKey">シューティング開始時に払い出したキー</param>
		/// <param name="_score">前回スコアとの差分</param>
		/// <param name="_feverCount">フィーバータイム発動回数</param>
		/// <param name="_skillCount">スキル発動回数</param>
		/// <param name="_comboCount">最大コンボ</param>
		/// <param name="_ballCount">最大バルーン数</param>
		/// <param name="_ballHitCount">バルーンヒット回数</param>
		/// <param name="_bombChainCount">爆弾を起爆させた回数</param>
		/// <param name="_groupDoonCount">キーワード消滅数(中)</param>
		/// <param name="_gimmickDoonCount">キーワード消滅数(ギミック)</param>
		/// <param name="_elementDatas">属性別破壊バルーン数</param>
		/// <param name="_targetDatas">指定バルーン破壊数</param>
		/// <param name="_matonekoDatas">マトネココレクションページ解禁状態</param>
		/// <param name="_timelineDatas">タイムライン状態</param>
		public SendEndShooting(string _battleInstanceID, string _shootingKey, int _score, int _feverCount, int _skillCount, int _comboCount, int _ballCount, int _ballHitCount, int _bombChainCount, int _groupDoonCount,
			int _gimmickDoonCount, ProtocolQuest.ElementData[] _elementDatas, ProtocolQuest.TargetData[] _targetDatas, ProtocolQuest.MatonekoData[] _matonekoDatas, ProtocolQuest.TimelineData[] _timelineDatas, ProtocolQuest.ShootingDropData[] _dropDatas)
			:
		base(ProtocolBattle.MsgType_EndShooting)
		{
			// The battle instance ID and the shooting key handed out by stage start identify the
			// run being ended.
			f_AddData("battle_instance_id", _battleInstanceID);
			f_AddData("shooting_key", _shootingKey);

			// The shooting log dictionary is assembled by ProtocolQuest.GetShootingLog from all
			// the counters and arrays, so the battle and quest protocols share one log format.
			Dictionary<string, object> shootingLog = 
				ProtocolQuest.GetShootingLog(_score, _feverCount, _skillCount, _comboCount, _ballCount,  _ballHitCount,  _bombChainCount,  _groupDoonCount, _gimmickDoonCount,  
					_elementDatas,  _targetDatas,  _matonekoDatas,  _timelineDatas, _dropDatas);
			// The whole log travels as one nested object under shooting_log_data; the mock
			// response reads it back under that key.
			f_AddData("shooting_log_data", shootingLog);

			mockServer = BATTLE_MOCK;
		}
	}

	/// <summary>
	/// 受信 ステージ終了
	/// </summary>
	public class RecvEndShooting : Protocol.BaseRecvData
	{
		/// <summary>
		/// ステージID
		/// </summary>
		public int stageID { get { return f_GetValue<int>("stage_id", 0); } }

		/// <summary>
		/// サーバー側最新スコア
		/// </summary>
		public int score { get { return f_GetValue<int>("score", 0); } }

		/// <summary>
		/// ステージログ　保存前
		/// </summary>
		public StageData beforeStageData { get { return f_GetClass<StageData>("before_stage_data"); } }

		/// <summary>
		/// ステージログ　保存後
		/// </summary>
		public StageData afterStageData { get { return f_GetClass<StageData>("stage_data"); } }

		/// <summary>
		/// ボーナス情報(表示情報用、サーバー側の処理では未使用）
		/// </summary>
		public ProtocolQuest.BonusData bonusData { get { return f_GetClass<ProtocolQuest.BonusData>("bonus_data"); } }

		/// <summary>
		/// ボーナス情報(表示情報用、サーバー側の処理では未使用）、キャラクターEXP
		/// </summary>
		public ProtocolQuest.CharacterData[] bonusCharacterDatas { get; private set; }

		/// <summary>
		/// プレイヤー情報
		/// </summary>
		public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>("user_data"); } }

		/// <summary>
		/// キャラクターレベル・経験値更新情報
		/// </summary>
		public PlayerData.CharacterInfo[] characterInfos { get; private set; }

		/// <summary>
		/// 受信 ステージ終了
		/// </summary>
		public RecvEndShooting()
			:
		base(ProtocolBattle.MsgType_EndShooting)
		{
		}

		/// <summary>
		/// Two differently nested character_data arrays are read: the one inside bonus_data (path
		/// "bonus_data" then "character_data") becomes bonusCharacterDatas, and the top-level one
		/// becomes characterInfos.
		/// </summary>
		public override void f_ParseContent()
		{
			bonusCharacterDatas = f_GetClassArray<ProtocolQuest.CharacterData>(new string[] { "bonus_data", "character_data" });

			characterInfos = f_GetClassArray<PlayerData.CharacterInfo>("character_data");
		}

		/// <summary>
		/// Builds a mock stage-end response: echoes the logged score, grants the stage's user and
		/// character EXP as bonus data, and returns updated user and character info.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			// As with stage start, the as-cast expects the paired SendEndShooting, and its
			// shooting_log_data is read back as a dictionary.
			ProtocolBattle.SendEndShooting cast = _send as ProtocolBattle.SendEndShooting;
			Dictionary<string, object> shootingLogData = cast.f_DebugGetData<Dictionary<string, object>>("shooting_log_data");

			// The stage ID comes from ShootingCtx.startBattleMapShooting when one is set;
			// otherwise the fixed fallback ID is used, and its BattleDB stage record supplies the
			// EXP values.
			int stageID = ShootingCtx.startBattleMapShooting != null ? ShootingCtx.startBattleMapShooting.stageID : 201001001;
			BattleDB.Stage stageDB = BattleDB.f_GetStageDataByStageID(stageID);

			f_Debug_AddData("stage_id", stageID);
			// The score is taken from the log dictionary's "score" entry; the Dictionary indexer
			// throws KeyNotFoundException if GetShootingLog did not add that key.
			f_Debug_AddData("score", shootingLogData["score"]);

			List<Dictionary<string, object>> characterDatas = new List<Dictionary<string, object>>();
			{ // 簡易計算
				Dictionary<string, object> work = new Dictionary<string, object>();
				work["user_exp"] = stageDB.get_user_exp;
				// The level-up flag is the string "0".
				work["user_level_up_flg"] = "0";

				// Every joined character receives the same stage character EXP; there is no
				// per-character calculation.
				int expBase = stageDB.get_character_exp;
				List<PlayerData.CharacterInfo> characterInfos = ShootingCtx.characterInfos.ToList();
				for (int i = 0; i < characterInfos.Count; i++)
				{
					// Null slots and serials of 0 or less are skipped, so only occupied party
					// slots receive a bonus entry.
					if (characterInfos[i] != null && characterInfos[i].serial > 0)
					{					
						Dictionary<string, object> chara = new Dictionary<string, object>();
						chara["character_seq_num"] = characterInfos[i].serial;
						chara["character_exp"] = expBase;
						characterDatas.Add(chara);
					}
				}
				// The bonus character list is nested under bonus_data, which is the path
				// f_ParseContent reads for bonusCharacterDatas.
				work["character_data"] = characterDatas;
				f_Debug_AddData("bonus_data", work);
			}

			{ //簡易計算
				Dictionary<string, object> work = new Dictionary<string, object>();
				Dictionary<string, object> exp = new Dictionary<string, object>();
				exp["user_level"] = PlayerData.player.level;
				// User EXP becomes the current experience plus the stage's user EXP, e.g. 300 + 50
				// = 350, while user_level is sent unchanged.
				exp["user_exp"] = PlayerData.player.experience + stageDB.get_user_exp;
				work["user_exp_data"] = exp;
				Dictionary<string, object> heart = new Dictionary<string, object>();
				// Hearts are reported unchanged because the stage-start mock already accounted for
				// the spent hearts.
				heart["heart_count"] = PlayerData.player.heart;
				heart["max_heart_count"] = PlayerData.player.max_heart;
				work["heart_data"] = heart;
				f_Debug_AddData("user_data", work);
			}

			// 簡易計算
			List<PlayerData.CharacterInfo> characterInfo = new List<PlayerData.CharacterInfo>();
			// Each bonus dictionary is converted back to CharacterData, and the player's
			// CharacterInfo for that serial is fetched and has the bonus added to its exp, e.g.
			// 120 + 30 = 150; these infos form the top-level character_data.
			for(int i = 0;i < characterDatas.Count; i++)
			{
				ProtocolQuest.CharacterData cast2 = MiniAccessor.f_DictionaryToClass<ProtocolQuest.CharacterData>(characterDatas[i]);
				PlayerData.CharacterInfo cInfo = PlayerData.f_GetCharacterInfo(cast2.character_seq_num);
				cInfo.exp += cast2.character_exp;
				characterInfo.Add(cInfo);
			}
			// Adds the CharacterInfo objects as a class array rather than as dictionaries, and
			// f_ParseContent reads them back as characterInfos.
			this.f_Debug_AddClassArray("character_data", characterInfo.ToArray());

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region バトルデータ取得

	/// <summary>
	/// 送信 バトルデータ取得
	/// </summary>
	/// <param name="_battleInstanceID">対人戦インスタンスID</param>
	/// <param name="_getBattleData">バトルデータを取得するか</param>
	/// <param name="_messageLastTime">未読メッセージ取得用、最終確認時刻（UNIX TIME）</param>
	public class SendBattleData : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 バトルデータ取得
		/// </summary>
		/// <param name="_battleInstanceID">対人戦インスタンスID</param>
		/// <param name="_getBattleData">バトルデータを取得するか</param>
		/// <param name="_messageLastTime">未読メッセージ取得用、最終確認時刻（UNIX TIME）</param>
		public SendBattleData(string _battleInstanceID, bool _getBattleData, long _messageLastTime)
			:
		base(ProtocolBattle.MsgType_BattleData)
		{
			// Every battle-data poll names its battle instance.
			f_AddData("battle_instance_id", _battleInstanceID);

			// get_battle_data_flg is added only when the full battle data is wanted; when false
			// the key is simply absent rather than sent as 0.
			if (_getBattleData)
			{
				f_AddData("get_battle_data_flg", 1);
			}
			// message_last_time is always sent so that only messages newer than the last check are
			// requested.
			f_AddData("message_last_time", _messageLastTime);

			mockServer = BATTLE_MOCK;
			// Marked as a background request like SendRoomData, the other polling message.
			backGround = true;
		}
	}

	/// <summary>
	/// 受信 バトルデータ取得
	/// </summary>
	public class RecvBattleData : Protocol.BaseRecvData
	{
		/// <summary>
		/// 次回ポーリング時刻（Unix Time）
		/// </summary>
		public long nextPollingTime { get { return f_GetValue<long>("next_polling_time", 0); } }

		/// <summary>
		/// バトルデータ
		/// </summary>
		public BattleData battleData { get { return f_GetClass<BattleData>("battle_data"); } }

		/// <summary>
		/// バトル進捗状況データ
		/// </summary>
		public BattlePositionData[] battlePositionDatas { get; private set; }

		/// <summary>
		/// ステージログデータ
		/// </summary>
		public StageData[] stageDatas { get; private set; }

		/// <summary>
		/// 送信済みメッセージログ
		/// </summary>
		public MessageLog[] messageLogs { get; private set; }

		/// <summary>
		/// 受信 バトルデータ取得
		/// </summary>
		public RecvBattleData()
			:
		base(ProtocolBattle.MsgType_BattleData)
		{
		}

		/// <summary>
		/// The three arrays are read once here and keep those values afterwards; battleData, by
		/// contrast, is read through f_GetClass on each property access.
		/// </summary>
		public override void f_ParseContent()
		{
			battlePositionDatas = f_GetClassArray<BattlePositionData>("battle_position_data");
			stageDatas = f_GetClassArray<StageData>("stage_data");
			messageLogs = f_GetClassArray<MessageLog>("message_log");
		}

		/// <summary>
		/// Builds a mock poll response: a next polling time, the full battle data only when the
		/// request flag was 1, and then position, stage and message logs on every call.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			ProtocolBattle.SendBattleData cast = _send as ProtocolBattle.SendBattleData;

			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			// The next poll is scheduled 10 units after the current server Unix time, as in the
			// room-data mock.
			f_Debug_AddData("next_polling_time", PlayerData.f_ServerUnixTime() + 10);

			// The flag check mirrors SendBattleData, which adds get_battle_data_flg with value 1
			// only when full data is requested.
			if (cast.f_DebugGetData<int>("get_battle_data_flg") == 1)
			{
				Dictionary<string, object> battleData = new Dictionary<string, object>();
				battleData["area_id"] = 201001;
				battleData["battle_instance_id"] = cast.f_DebugGetData<string>("battle_instance_id");
				battleData["start_time"] = PlayerData.f_ServerUnixTime();
				// The mock battle expires 600 after its start, in the same units as
				// f_ServerUnixTime.
				battleData["expire_time"] = PlayerData.f_ServerUnixTime() + 600;
				{
					List<Dictionary<string, object>> stage_layout = new List<Dictionary<string, object>>();
					BattleDB.AreaSetting[] areaSettingDBs = BattleDB.f_GetAreaSettingDataArrayByAreaID(201001);
					for (int i = 0; i < areaSettingDBs.Length; i++)
					{ 
						// Only area settings whose player_number is 0 become layout entries.
						if(areaSettingDBs[i].player_number == 0)
						{
							Dictionary<string, object> stage = new Dictionary<string, object>();
							stage["stage_number"] = areaSettingDBs[i].stage_number;
							// Stage IDs are numbered consecutively from the base in the order
							// entries are added: the first gets 201001001 and the second
							// 201001002.
							stage["stage_id"] = 201001001 + stage_layout.Count;
							stage_layout.Add(stage);
						}
					}
					battleData["stage_layout"] = stage_layout;
				}
				{
					List<Dictionary<string, object>> battle_user_data = new List<Dictionary<string, object>>();
					// Four mock players numbered 1 to 4; player 1 uses the local player's ID and
					// the others get "A-" plus their number.
					for (int i = 1; i < 5; i++)
					{
						Dictionary<string, object> user_data = new Dictionary<string, object>();
						if(i == 1)
						{
							user_data["open_user_id"] = PlayerData.player.player_id;
						}
						else
						{
							user_data["open_user_id"] = "A-" + i;
						}
						user_data["user_name"] = "Player" + i;
						// Each player's profile ID steps by 1000 and the high score by 10000:
						// player 3 gets 110005001 and (3 + 5) * 10000 = 80000, and levels run from
						// 21 to 24.
						user_data["profile_character_id"] = 110003001 + (1000 * (i - 1));
						user_data["user_level"] = 20 + i;
						user_data["high_score"] = (i + 5) * 10000;
						user_data["player_number"] = i;
						battle_user_data.Add(user_data);
					}
					battleData["battle_user_data"] = battle_user_data;
				}
				f_Debug_AddData("battle_data", battleData);
			}
			{
				List<Dictionary<string, object>> battlePositionData = new List<Dictionary<string, object>>();
				// Position entries use the same four IDs as battle_user_data, so entries can be
				// matched by open_user_id.
				for (int i = 1; i < 5; i++)
				{
					Dictionary<string, object> user_data = new Dictionary<string, object>();
					if(i == 1)
					{
						user_data["open_user_id"] = PlayerData.player.player_id;
					}
					else
					{
						user_data["open_user_id"] = "A-" + i;
					}
					// The integer Random.Range excludes 10, giving a last played stage from 1 to 9
					// on each poll.
					user_data["last_play_stage_number"] = UnityEngine.Random.Range(1, 10);
					user_data["status"] = 0;		
					battlePositionData.Add(user_data);
				}
				f_Debug_AddData("battle_position_data", battlePositionData);
			}
			{
				List<Dictionary<string, object>> stageData = new List<Dictionary<string, object>>();
				// A single stage log for the local player on stage 2, with a total score of 20000
				// after one play.
				for (int i = 0; i < 1; i++)
				{
					Dictionary<string, object> user_data = new Dictionary<string, object>();
					user_data["stage_number"] = 2;
					user_data["open_user_id"] = PlayerData.player.player_id;
					user_data["total_score"] = 20000;
					user_data["play_count"] = 1;
					stageData.Add(user_data);
				}
				f_Debug_AddData("stage_data", stageData);
			}
			{
				List<Dictionary<string, object>> message_logs = new List<Dictionary<string, object>>();
				// Three message logs from the local player with random message IDs from 1 to 5.
				for (int i = 0; i < 3; i++)
				{
					Dictionary<string, object> user_data = new Dictionary<string, object>();
					user_data["open_user_id"] = PlayerData.player.player_id;
					user_data["message_id"] = UnityEngine.Random.Range(1, 6);
					// Send times are now minus 5, 4 and 3, so the list runs from oldest to newest.
					user_data["send_time"] = PlayerData.f_ServerUnixTime() - (5 - i);
					message_logs.Add(user_data);
				}
				f_Debug_AddData("message_log", message_logs);
			}

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region バトルの状態取得

	/// <summary>
	/// 送信 バトルの状態取得
	/// </summary>
	public class SendBattleStatus : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 バトルの状態取得
		/// </summary>
		public SendBattleStatus()
			:
		base(ProtocolBattle.MsgType_BattleStatus)
		{
			// The status request carries no fields and does not name a battle; the response
			// returns the battle instance ID.
			mockServer = BATTLE_MOCK;
		}
	}

	/// <summary>
	/// 受信 バトルの状態取得
	/// </summary>
	public class RecvBattleStatus : Protocol.BaseRecvData
	{
		/// <summary>
		/// プレイ中のバトルステータス（１：進行中　２：終了）
		/// </summary>
		public int battleStatus { get { return f_GetValue<int>("battle_status", 0); } }

		/// <summary>
		/// 対人戦インスタンスID
		/// </summary>
		public string battleInstanceID { get { return f_GetValue<string>("battle_instance_id"); } }

		/// <summary>
		/// 受信 バトルの状態取得
		/// </summary>
		public RecvBattleStatus()
			:
		base(ProtocolBattle.MsgType_BattleStatus)
		{
		}

		/// <summary>
		/// Mock status reports battle_status 2, which the property documents as finished, together
		/// with a fixed instance ID.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("battle_status", (int)(2));
			f_Debug_AddData("battle_instance_id", "123abc123");

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#region バトルの結果取得

	/// <summary>
	/// 送信 バトルの結果取得
	/// </summary>
	/// <param name="_battleInstanceID">対人戦インスタンスID</param>
	public class SendBattleResult : Protocol.BaseSendData
	{
		/// <summary>
		/// 送信 バトルの結果取得
		/// </summary>
		/// <param name="_battleInstanceID">対人戦インスタンスID</param>
		public SendBattleResult(string _battleInstanceID)
			:
		base(ProtocolBattle.MsgType_BattleResult)
		{
			// Results are requested for a single battle instance.
			f_AddData("battle_instance_id", _battleInstanceID);

			mockServer = BATTLE_MOCK;
		}
	}

	/// <summary>
	/// 受信 バトルの結果取得
	/// </summary>
	public class RecvBattleResult : Protocol.BaseRecvData
	{
		/// <summary>
		/// エリアID
		/// </summary>
		public int areaID { get { return f_GetValue<int>("area_id", 0); } }

		/// <summary>
		/// リザルトデータ
		/// </summary>
		public ResultUserData[] resultUserDatas { get; private set; }

		/// <summary>
		/// 受信 バトルの結果取得
		/// </summary>
		public RecvBattleResult()
			:
		base(ProtocolBattle.MsgType_BattleResult)
		{
		}

		/// <summary>
		/// The result rows are read once from result_data into resultUserDatas.
		/// </summary>
		public override void f_ParseContent()
		{
			resultUserDatas = f_GetClassArray<ResultUserData>("result_data");
		}

		/// <summary>
		/// Builds a mock result for four players ranked in order; the local player is row 0 and
		/// ranked first, and every row copies the local player's profile character and level.
		/// </summary>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			f_Debug_AddData("area_id", 201001);

			List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

			for (int i = 0; i < 4; i++)
			{
				Dictionary<string, object> userData = new Dictionary<string, object>();
				userData["open_user_id"] = (i == 0) ? PlayerData.player.player_id : "a-123" + i;
				userData["user_name"] = (i == 0) ? PlayerData.player.name : "abcsan" + i;
				userData["profile_character_id"] = PlayerData.player.profile_id;
				userData["user_level"] = PlayerData.player.level;
				userData["enable_good"] = 0;
				// Rank and player number are both 1 + i, and the stage count, shooting count and
				// score fall with rank: rank 1 scores 4 * 100000 = 400000 while rank 4 scores
				// 100000.
				userData["rank"] = 1 + i;
				userData["player_number"] = 1 + i;
				userData["stage_count"] = 4 - i;
				userData["total_score"] = (4 - i) * 100000;
				userData["shooting_count"] = (4 - i);
				userData["reward_id"] = 293000001;
				// Every row gets the same reward ID, with a count of (4 - i) * 10, i.e. 40 for
				// first place down to 10 for fourth.
				userData["reward_count"] = (4 - i) * 10;
				result.Add(userData);
			}
			f_Debug_AddData("result_data", result.ToArray());


			base.f_SetDebugData(_send);
		}
	}

	#endregion


	#endregion

}
#endregion
