/*
 * Declares the request and response classes for the player API calls: user data, rename, profile
 * character, tutorial progress, GOOD and another user's profile. Awake registers each message-type
 * string with NetworkManager together with its response class. Each request class writes its
 * fields in its constructor. Rename, profile-character, tutorial and GOOD requests also copy their
 * argument into a static field of ProtocolPlayer, and the matching response class hands that value
 * back instead of reading it from the reply. Every response class can also build a canned debug
 * reply, marking it successful, filling its payload and then calling the base debug setup.
 */
using UnityEngine;
using static GameData;

public class ProtocolPlayer : MonoBehaviour
{
	#region enum & class

	/// <summary>
	/// ログインステータス
	/// </summary>
	public enum LoginStatus
	{ 
		SUCCESS=0,//!<成功
		ClIENT_ERROR = 1,
	};

	#endregion

	#region property

	/// <summary>
	/// API通信：ユーザー情報取得
	/// </summary>
	public static string MsgType_PlayerInfo
	{
		// Each MsgType_ string names the API path and is passed both to the Send/Recv base
		// constructors and to the registration in Awake, so changing one of these values changes
		// all three places at once.
		get { return "user/get-user-data"; }
	}
	/// <summary>
	/// API通信：ユーザー名変更
	/// </summary>
	public static string MsgType_Rename
	{
		get { return "user/change-user-name"; }
	}
	/// <summary>
	/// API通信：プロフィールキャラ変更
	/// </summary>
	public static string MsgType_ProfileChara
	{
		get { return "user/change-profile-character"; }
	}
	/// <summary>
	/// API通信：チュートリアルフラグ更新
	/// </summary>
	public static string MsgType_TutorialStatus
	{
		get { return "user/update-tutorial-status"; }
	}
	/// <summary>
	/// API通信：GOODにゃん
	/// </summary>
	public static string MsgType_SendGoodNyan
	{
		get { return "user/good"; }
	}
	/// <summary>
	/// API通信：ユーザプロフィール
	/// </summary>
	public static string MsgType_UserProfile
	{
		get { return "user/get-profile-data"; }
	}

	#endregion

	#region method

	/// <summary>
	/// Unity runs Awake when the component is loaded, so all six message types are registered here
	/// before any later frame code on this object runs.
	/// </summary>
	void Awake()
	{
		// Registers the response class for user data; a new API pair needs its own line here as
		// well as its Send/Recv classes.
		NetworkManager.f_RegisterMessageType(MsgType_PlayerInfo, typeof(RecvPlayerInfo));
		NetworkManager.f_RegisterMessageType(MsgType_Rename, typeof(RecvUserRename));
		NetworkManager.f_RegisterMessageType(MsgType_ProfileChara, typeof(RecvProfileCharacter));
		NetworkManager.f_RegisterMessageType(MsgType_TutorialStatus, typeof(RecvTutorialStatus));
		NetworkManager.f_RegisterMessageType(MsgType_SendGoodNyan, typeof(RecvGoodNyan));
		NetworkManager.f_RegisterMessageType(MsgType_UserProfile, typeof(RecvUserProfile));
	}

	#endregion

	#region API


	#region Get PlayerInfo

	/// <summary>
	/// ユーザー情報取得
	/// </summary>
	public class SendPlayerInfo : Protocol.BaseSendData
	{
		/// <summary>
		/// The request carries no fields, only its message type.
		/// </summary>
		public SendPlayerInfo()
			: base(MsgType_PlayerInfo)
		{
		}
	}

	/// <summary>
	/// ユーザー情報取得
	/// </summary>
	public class RecvPlayerInfo : Protocol.BaseRecvData
	{
		/// <summary>
		/// The player property reads the whole PlayerInfo from the response with string.Empty as
		/// the key, the same key the debug builder below stores it under.
		/// </summary>
		public RecvPlayerInfo()
			: base(MsgType_PlayerInfo)
		{ }

		/// <summary>
		/// ユーザーデータ
		/// </summary>
		public PlayerData.PlayerInfo player { get { return f_GetClass<PlayerData.PlayerInfo>(string.Empty); } }

		/// <summary>
		/// デバッグ用データ設定
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			// Marks the canned reply as a success before its payload is filled in.
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

			PlayerData.PlayerInfo player = new PlayerData.PlayerInfo();

			// ユーザー基本データ
			player.base_data = new PlayerData.PlayerBaseData();
			player.base_data.open_user_id = "1234567890";
			// The debug name and avatar come from local SaveData, falling back to the given
			// defaults when the keys are missing.
			player.base_data.user_name = SaveData.f_GetString("CharacterName", "隣の名無しさん");
			player.base_data.profile_character_id = SaveData.f_GetInt("AvatarID", 110001001);
			// Clamps the saved avatar ID up to the lowest accepted value, e.g. a saved 0 becomes
			// 110001001, while 110002001 passes unchanged.
			if (player.base_data.profile_character_id < 110001001)
				player.base_data.profile_character_id = 110001001;
			player.base_data.tutorial_status = 65535;

			// ユーザーレベル・経験値
			player.user_exp_data = new PlayerData.PlayerUserExpData();
			player.user_exp_data.user_level = 25;
			player.user_exp_data.user_exp = 3350;

			// ハートデータ
			player.heart_data = new PlayerData.PlayerHeartData();
			player.heart_data.heart_count = 10;
			player.heart_data.max_heart_count = 100;

			// ジュエルデータ
			player.jewel_data = new PlayerData.PlayerJewelData();
			player.jewel_data.paid_jewel_count = 123;
			player.jewel_data.free_jewel_count = 456;

			// コインデータ
			player.coin_data = new PlayerData.PlayerCoinData();
			player.coin_data.paid_coin_count = 5678;
			player.coin_data.free_coin_count = 12340000;

			// メダルデータ
			player.medal_data = new PlayerData.PlayerMedalData();
			player.medal_data.medal_count = 100;

			// VIP
			player.vip_data = new PlayerData.PlayerVipData();
			player.vip_data.vip_level = 3;
			player.vip_data.vip_point = 400;

			// Stores the object under the same key that the player property reads.
			f_Debug_AddClass<PlayerData.PlayerInfo>(string.Empty, player);

			// The base call comes last, after the payload is complete, the same order every debug
			// builder in this class follows.
			base.f_SetDebugData(_send);
		}
	}


	#endregion

	#region Rename

	/// <summary>
	/// ユーザー名前変更
	/// </summary>
	public class SendUserRename : Protocol.BaseSendData
	{
		public SendUserRename(string _name)
			: base(MsgType_Rename)
		{
			// Sent to the server under the key "user_name".
			f_AddData<string>("user_name", _name);

			// Also kept in the static sendName so RecvUserRename.new_name can return the requested
			// name.
			sendName = _name;
		}
	}

	/// <summary>
	/// ユーザー名前変更
	/// </summary>
	public class RecvUserRename : Protocol.BaseRecvData
	{
		/// <summary>
		/// checkRename is true when "result" equals 0. The same 0 is passed as the fallback to
		/// f_GetValue.
		/// </summary>
		public RecvUserRename()
			: base(MsgType_Rename)
		{ }

		/// <summary>
		/// 変更できるかチェック Trueで変更オーケー
		/// </summary>
		public bool checkRename { get { return f_GetValue<int>("result", 0) == 0; } }
		/// <summary>
		/// 登録用の名前
		/// </summary>
		public string new_name { get { return sendName; } }

		/// <summary>
		/// デバッグ用データ設定
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

			SendUserRename send = _send as SendUserRename;

			f_Debug_AddData<string>("name", send.f_DebugGetData<string>("name"));

			base.f_SetDebugData(_send);
		}
	}

	/// <summary>
	/// Holds the name from the most recent SendUserRename; a second rename request before the first
	/// reply overwrites it.
	/// </summary>
	private static string sendName = string.Empty;

	#endregion

	#region ProfileCharacter

	/// <summary>
	/// プロフィールinfo
	/// </summary>
	public class SendProfileCharacter : Protocol.BaseSendData
	{
		public SendProfileCharacter(int _characterID)
			: base(MsgType_ProfileChara)
		{
			// Sent under "character_id", the same key the debug reply reads back.
			f_AddData<int>("character_id", _characterID);

			// Saved in the static field so RecvProfileCharacter.profileCharacterID reports the ID
			// that was requested, not one from the reply.
			sendProfileCharacterID = _characterID;
		}
	}

	/// <summary>
	/// プロフィール情報
	/// </summary>
	public class RecvProfileCharacter : Protocol.BaseRecvData
	{
		/// <summary>
		/// The only value exposed is the ID stored by the last SendProfileCharacter.
		/// </summary>
		public RecvProfileCharacter()
			: base(MsgType_ProfileChara)
		{ }

		/// <summary>
		/// プロフィールキャラ変更ID
		/// </summary>
		public int  profileCharacterID{ get { return sendProfileCharacterID; } }

		/// <summary>
		/// デバッグ用データ設定
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

			SendProfileCharacter send = _send as SendProfileCharacter;

			// The debug reply echoes the requested character ID back unchanged.
			f_Debug_AddData<int>("character_id", send.f_DebugGetData<int>("character_id"));

			base.f_SetDebugData(_send);
		}
	}

	/// <summary>
	/// Written by SendProfileCharacter and read by RecvProfileCharacter; it holds only the latest
	/// request.
	/// </summary>
	private static int sendProfileCharacterID;
	#endregion

	#region TutorialStatus

	/// <summary>
	/// チュートリアル進行状況
	/// </summary>
	public class SendTutorialStatus : Protocol.BaseSendData
	{
		public SendTutorialStatus(int _scenarioID)
			: base(MsgType_TutorialStatus)
		{
			// The scenario ID travels under the key "enum", which the debug builder below reads
			// back.
			f_AddData<int>("enum", _scenarioID);

			// Stored in the static scenarioID, which RecvTutorialStatus.scenarioID returns.
			scenarioID = _scenarioID;
		}
	}

	/// <summary>
	/// チュートリアル進行状況
	/// </summary>
	public class RecvTutorialStatus : Protocol.BaseRecvData
	{
		/// <summary>
		/// charaInfos checks f_IsExist first and returns an empty array when "character_data" is
		/// absent, so callers can loop over it without a null check.
		/// </summary>
		public RecvTutorialStatus()
			: base(MsgType_TutorialStatus)
		{ }

		/// <summary>
		/// 結果
		/// </summary>
		public int result { get { return f_GetValue<int>("result", 0); } }
		/// <summary>
		/// チュートリアル進行状況
		/// </summary>
		public int tutorialStatus { get { return f_GetValue<int>("tutorial_status", 0); } }
		/// <summary>
		/// 獲得キャラ情報
		/// </summary>
		public PlayerData.CharacterInfo[] charaInfos { get { return f_IsExist("character_data") ? f_GetClassArray<PlayerData.CharacterInfo>("character_data") : new PlayerData.CharacterInfo[0]; } }

		/// <summary>
		/// view状況
		/// </summary>
		public int scenarioID { get { return ProtocolPlayer.scenarioID; } }

		/// <summary>
		/// デバッグ用データ設定
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

			SendTutorialStatus sendTutorial = _send as SendTutorialStatus;

			// チュートリアルステータス
			int flg_Tutorial = sendTutorial.f_DebugGetData<int>("enum");

			f_Debug_AddData<int>("result", 0);
			// Sets bit flg_Tutorial on the player's current flags, e.g. tutorial 5 (binary 101)
			// with flg_Tutorial 1 gives 5 | 2 = 7. C# masks an int shift count to its low five
			// bits, so 33 acts like 1.
			f_Debug_AddData<int>("tutorial_status", PlayerData.player.tutorial | (1 << flg_Tutorial));

			// 対象のステータスに応じてキャラ獲得を入れる
			System.Collections.Generic.List<PlayerData.CharacterInfo> charaInfo = new System.Collections.Generic.List<PlayerData.CharacterInfo>();

			PlayerData.CharacterInfo paste_data = new PlayerData.CharacterInfo();
			// Only step 1 grants a character in the debug reply. Every other step yields an empty
			// character_data array.
			if (flg_Tutorial == 1)
			{
				paste_data.character_seq_num	= 123456;
				paste_data.character_id			= 110004001;
				paste_data.level				= 1;
				paste_data.exp					= 0;
				PlayerData.CharacterInfo defaultChara = paste_data;
				defaultChara.set_oyatsu_data = new PlayerData.SetOyatsu[]
				{
					new PlayerData.SetOyatsu(){ position = 1, status = 0 },
					new PlayerData.SetOyatsu(){ position = 2, status = 0 },
					new PlayerData.SetOyatsu(){ position = 3, status = 0 },
					new PlayerData.SetOyatsu(){ position = 4, status = 0 },
					new PlayerData.SetOyatsu(){ position = 5, status = 0 },
					new PlayerData.SetOyatsu(){ position = 6, status = 0 },
				};
				paste_data.keeper_stage_id		= 0;
				paste_data.favorite_flg			= 0;
				// Both timestamps use the server clock from PlayerData, so the new character's
				// first-get and last-use times are equal.
				paste_data.first_get_time		= PlayerData.f_ServerUnixTime();
				paste_data.last_use_time		= PlayerData.f_ServerUnixTime();

				charaInfo.Add(paste_data);
			}
			// The list is always written, even when empty, so f_IsExist("character_data") is true
			// for every debug reply.
			f_Debug_AddClassArray<PlayerData.CharacterInfo>("character_data", charaInfo.ToArray());

			base.f_SetDebugData(_send);
		}
	}

	/// <summary>
	/// Written by SendTutorialStatus and returned by RecvTutorialStatus.scenarioID; only the latest
	/// request is kept.
	/// </summary>
	private static int scenarioID;

	#endregion

	#region SendGoodNyan

	public class SendGoodNyan : Protocol.BaseSendData
	{
		public SendGoodNyan(string _open_id)
			: base(MsgType_SendGoodNyan)
		{
			// The target's open user ID is the only field sent.
			f_AddData<string>("target_open_user_id", _open_id);
			// Kept in sendGoodID so RecvGoodNyan.sendOpenID can report whom the GOOD went to.
			sendGoodID = _open_id;
		}
	}

	public class RecvGoodNyan : Protocol.BaseRecvData
	{
		/// <summary>
		/// result is true when "result" is 0, and good_count falls back to 0 when the field is
		/// absent.
		/// </summary>
		public RecvGoodNyan()
			: base(MsgType_SendGoodNyan)
		{ }

		/// <summary>
		/// GOODを送った相手のID
		/// </summary>
		public string sendOpenID { get { return sendGoodID; } }
		/// <summary>
		/// 失敗しなかった時Trueが返る
		/// </summary>
		public bool result { get { return f_GetValue<int>("result", 0) == 0; } }
		/// <summary>
		/// 現在のgood数
		/// </summary>
		public int good_count { get { return f_GetValue<int>("good_count", 0); } }

		/// <summary>
		/// デバッグ用データ設定
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

			// A result of 0 makes RecvGoodNyan.result read true.
			f_Debug_AddData<int>("result", 0);
			f_Debug_AddData<int>("good_count", 123);

			base.f_SetDebugData(_send);
		}
	}

	/// <summary>
	/// Holds the open ID from the most recent SendGoodNyan.
	/// </summary>
	private static string sendGoodID = string.Empty;

	#endregion

	#region GetUserProfile

	public class SendUserProfile : Protocol.BaseSendData
	{
		public SendUserProfile(string _open_id)
			: base(MsgType_UserProfile)
		{
			// Unlike the other requests, the target ID is not stored in a static field. The debug
			// reply reads it back from the request instead.
			f_AddData<string>("target_open_user_id", _open_id);
		}
	}

	public class RecvUserProfile : Protocol.BaseRecvData
	{
		/// <summary>
		/// userProfile is read from "profile_data", the key the debug builder writes.
		/// </summary>
		public RecvUserProfile()
			: base(MsgType_UserProfile)
		{ }

		/// <summary>
		/// ユーザープロフィール
		/// </summary>
		public UserProfileInfo userProfile { get { return f_GetClass<UserProfileInfo>("profile_data"); } }
		/// <summary>
		/// デバッグ用データ設定
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

			SendUserProfile send = _send as SendUserProfile;
			UserProfileInfo profileInfo = new UserProfileInfo();

			// The debug profile takes the requested ID. The name, character, level and GOOD count
			// come from the local player, with "α" appended to the name.
			profileInfo.open_user_id				= send.f_DebugGetData<string>("target_open_user_id");
			profileInfo.user_name					= PlayerData.player.name + "α";
			profileInfo.profile_character_id		= PlayerData.player.profile_id;
			profileInfo.user_level					= PlayerData.player.level;
			profileInfo.reached_stage_id			= 101001006;
			profileInfo.high_score					= 123456;
			profileInfo.high_score_stage_id			= 101001006;
			profileInfo.daily_high_score			= 12345;
			profileInfo.daily_high_score_stage_id	= 101001005;
			profileInfo.good_count					= PlayerData.player.good_count;

			f_Debug_AddClass<UserProfileInfo>("profile_data", profileInfo);

			base.f_SetDebugData(_send);
		}
	}

	#endregion

	#endregion
}
