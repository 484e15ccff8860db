/*
 * Registers each login-related message path with NetworkManager against its response class and
 * defines the matching request and response classes. Each request class derives from BaseSendData
 * and adds its fields by key. Each response class derives from BaseRecvData and reads fields with
 * f_GetValue, using a default when a key is absent and a string array as a nested key path. Each
 * response class overrides f_SetDebugData to build a simulated successful reply before calling the
 * base method. The login-bonus simulation keeps its counters in SaveData, so its output depends on
 * earlier runs. Registration happens in Awake, so these paths are registered only once an instance
 * of the component has woken.
 */
using UnityEngine;
using System.Collections.Generic;

using Protocol;
using static GameData;

/// <summary>
/// プロトコル(ログイン)
/// </summary>
public class ProtocolLogin : MonoBehaviour
{
	// メッセージタイプ
	public static string MsgType_UserEntry { get { return "user/entry"; } }
	/// <summary>
	/// The login request uses the get-session-data path, while MsgType_LoginBonus below uses the
	/// user/login path, so pick the constant by its role and not by the wording of the path.
	/// </summary>
	public static string MsgType_Login { get { return "user/get-session-data"; } }
	public static string MsgType_LoginBonus { get { return "user/login"; } }
	public static string MsgType_Transfer { get { return "user/transfer"; } }
	public static string MsgType_GetTransferCode { get { return "user/get-transfer-code"; } }

	
	/// <summary>
	/// Each path is paired with its Recv class here, so any new Send/Recv pair needs its own
	/// registration line.
	/// </summary>
	void Awake()
	{
		// メッセージ登録
		NetworkManager.f_RegisterMessageType( MsgType_UserEntry, typeof(RecvUserEntry) );
		NetworkManager.f_RegisterMessageType( MsgType_Login, typeof(RecvLogin) );
		NetworkManager.f_RegisterMessageType( MsgType_LoginBonus, typeof(RecvLoginBonus) );
		NetworkManager.f_RegisterMessageType( MsgType_Transfer, typeof(RecvTransfer) );
		NetworkManager.f_RegisterMessageType( MsgType_GetTransferCode, typeof(RecvGetTransferCode) );
	}


	/// <summary>
	/// リクエスト(アカウント登録)
	/// </summary>
	public class SendUserEntry : BaseSendData
	{
		/// <summary>
		/// The session, platform and sequence flags are cleared before any data is added, as in
		/// SendLogin and SendTransfer; SendLoginBonus and SendGetTransferCode leave them at the
		/// base defaults.
		/// </summary>
		public SendUserEntry() : base(MsgType_UserEntry)
		{
			this.addSession = false;
			this.addPlatform = false;
			this.addSequence = false;

			// os_type is 1 on iOS and 2 on Android. On any other platform, such as the editor,
			// only an error is logged and the request is built without an os_type field.
			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
				this.f_AddData<int>( "os_type", 1 );
			} else if( Application.platform == RuntimePlatform.Android ) {
				this.f_AddData<int>( "os_type", 2 );
			} else {
				Debug.LogError( "Platform Error! Application.platform:" + Application.platform );  
			}
		}
	}

	/// <summary>
	/// レスポンス(アカウント登録)
	/// </summary>
	public class RecvUserEntry : BaseRecvData
	{
		public RecvUserEntry() : base(MsgType_UserEntry)
		{
		}

		/// <summary>
		/// Falls back to 0 when result is absent, which is also the value the simulated reply
		/// sends.
		/// </summary>
		public int result {
			get {
				return f_GetValue<int>( "result", 0 );
			}
		}
		/// <summary>
		/// Both credentials come from the nested login_data object and are null if missing. They
		/// are the same two values that SendLogin sends as user_hash_key and password.
		/// </summary>
		public string accountID {
			get {
				return f_GetValue<string>( new string[]{"login_data", "user_hash_key"}, null );
			}
		}
		public string password {
			get {
				return f_GetValue<string>( new string[]{"login_data", "password"}, null );
			}
		}


		/// <summary>
		/// The status is set to Success and the fields are added first, and the base method is
		/// called last, after the reply content is in place.
		/// </summary>
		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );
			
			this.f_Debug_AddData<int>( "result", 0 );
			this.f_Debug_AddData<string>( new string[]{"login_data", "user_hash_key"}, "hash_key_dayo" );
			this.f_Debug_AddData<string>( new string[]{"login_data", "password"}, "password_dayo" );

			base.f_SetDebugData( _send );
		}
	}

	/// <summary>
	/// リクエスト(ログイン)
	/// </summary>
	public class SendLogin : BaseSendData
	{
		/// <summary>
		/// The account ID is sent under the user_hash_key key, the same name RecvUserEntry and
		/// RecvTransfer read it from.
		/// </summary>
		public SendLogin( string _accountID, string _password) : base(MsgType_Login)
		{
			this.addSession = false;
			this.addPlatform = false;
			this.addSequence = false;

			this.f_AddData<string>( "user_hash_key", _accountID );
			this.f_AddData<string>( "password", _password );
		}
	}

	/// <summary>
	/// レスポンス(ログイン)
	/// </summary>
	public class RecvLogin : BaseRecvData
	{
		public RecvLogin() : base(MsgType_Login)
		{
		}

		/// <summary>
		/// セッションキー
		/// </summary>
		public string sessionKey {
			get {
				// Null when session_key is absent.
				return f_GetValue<string>( "session_key", null );
			}
		}

		/// <summary>
		/// セッションキーの有効時間(秒単位)
		/// </summary>
		public int expireSeconds {
			get {
				// Defaults to 0 when absent; the simulated reply gives 86400, one day.
				return f_GetValue<int>( "expire_seconds", 0 );
			}
		}

		/// <summary>
		/// Defaults to 0, which matches no UserStatus member; the simulated reply gives 1,
		/// UserStatus.Normal.
		/// </summary>
		public int userStatus {
			get {
				return f_GetValue<int>( "user_status", 0 );
			}
		}


		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );
			
			this.f_Debug_AddData<string>( "session_key", "session_key_dayo" );
			this.f_Debug_AddData<int>( "expire_seconds", 86400 );
			this.f_Debug_AddData<int>( "user_status", 1 );

			base.f_SetDebugData( _send );
		}
	}

	
	/// <summary>
	/// リクエスト(ログインボーナス)
	/// </summary>
	public class SendLoginBonus : BaseSendData
	{
		/// <summary>
		/// The add flags are not cleared here, so the base class defaults apply.
		/// </summary>
		public SendLoginBonus() : base(MsgType_LoginBonus)
		{
		}
	}

	/// <summary>
	/// レスポンス(ログインボーナス)
	/// </summary>
	public class RecvLoginBonus : BaseRecvData
	{
		public RecvLoginBonus() : base(MsgType_LoginBonus)
		{
		}

		// 累計ログイン日数
		public int totalLoginCount {
			get {
				// The property name says count, but it is read from the total_login_days key.
				return f_GetValue<int>( "total_login_days", 0 );
			}
		}

		// 有料ジュエル
		public int paid_jewel {
			get {
				// Both jewel counts are read from the nested jewel_data object and default to 0.
				return f_GetValue<int>( new string[]{"jewel_data", "paid_jewel_count"}, 0 );
			}
		}

		// 無料ジュエル
		public int free_jewel {
			get {
				return f_GetValue<int>( new string[]{"jewel_data", "free_jewel_count"}, 0 );
			}
		}


		// ログインボーナス情報
		public PlayerData.LoginBonusInfo[] loginBonus;

		// 月額ジュエル付与情報
		public PlayerData.MonthlyJewelInfo[] monthlyJewels;

		/// <summary>
		/// The two arrays stay null until this runs. It reads the same two keys the simulated reply
		/// writes.
		/// </summary>
		public override void f_ParseContent()
		{
			this.loginBonus = f_GetClassArray<PlayerData.LoginBonusInfo>( "login_bonus_data" );
			this.monthlyJewels = f_GetClassArray<PlayerData.MonthlyJewelInfo>( "recieve_jewel_data" );
		}

		
		/// <summary>
		/// The simulated state persists across runs through the SaveData keys DebugMock_LoginCount
		/// and DebugMock_LastLogin, so repeated calls on the same day give the same count.
		/// </summary>
		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );

			bool isNewDay = false;
			
			// 累計ログイン回数
			int totalLoginCount = SaveData.f_GetInt( "DebugMock_LoginCount", 1 );
			// -1 marks a first run. In that case isNewDay is set, but the count stays at its
			// default of 1.
			int lastLogin = SaveData.f_GetInt( "DebugMock_LastLogin", -1 );
			long timeNow = PlayerData.f_LocalUnixTime();
			System.DateTime dtNow = PlayerData.f_ConvertDateTime( timeNow );
			if( lastLogin > 0 ) {
				System.DateTime dtLast = PlayerData.f_ConvertDateTime( lastLogin );
				// Only the day-of-month fields are compared. The 5th of one month and the 5th of
				// the next count as the same day, and a gap of several days still adds just one.
				if( dtNow.Day != dtLast.Day ) {
					isNewDay = true;
					totalLoginCount++;
				}
			} else {
				isNewDay = true;
			}
			SaveData.f_SetInt( "DebugMock_LoginCount", totalLoginCount );
			// Reads the local clock again and stores it as an int, so the saved time can differ
			// slightly from timeNow.
			SaveData.f_SetInt( "DebugMock_LastLogin", (int)PlayerData.f_LocalUnixTime() );
			this.f_Debug_AddData<int>( "total_login_days", totalLoginCount );


			// ログインボーナス
			List<PlayerData.LoginBonusInfo> infoLoginBonus = new List<PlayerData.LoginBonusInfo>();
			// Builds three campaigns lasting 7, 14 and 21 days (totalDays = 7 * iBonus).
			for( int iBonus = 1; iBonus <= 3; ++iBonus ) {
				int totalDays = 7 * iBonus;
				PlayerData.LoginBonusInfo bonusInfo = new PlayerData.LoginBonusInfo();
				bonusInfo.sort_no = bonusInfo.bonus_id = iBonus;
				// Cycles login_days through 1..totalDays. For example, with totalLoginCount 5,
				// campaign 1 gives (5+1)%7+1 = 7, campaign 2 gives (5+2)%14+1 = 8, and campaign 3
				// gives (5+3)%21+1 = 9.
				bonusInfo.login_days = (totalLoginCount + iBonus) % totalDays + 1;
				switch( iBonus ) {
				case 1:
					bonusInfo.title = "ログインボーナス(テスト)";
					// Only campaign 1 switches text on the final day, when login_days equals
					// totalDays.
					if( bonusInfo.login_days < totalDays ) {
						bonusInfo.comment = "本日の銃士支援品は\n「<TodayReward>」\nになりますわ！\n\n次回の銃士支援品は\n「<NextReward>」\nになりますので\nまたわたくしに会いに来てくださいね♪";
					} else {
						bonusInfo.comment = "本日の銃士支援品は\n「<TodayReward>」\nになりますわ！\n\n日々ありがとうございました！\nまたわたくしに会いに来てくださいね♪";
					}
					break;
				case 2:
					bonusInfo.title = "スタートダッシュキャンペーン(テスト)";
					bonusInfo.comment = "マンマミーア！\n新人銃士様には\n「<TodayReward>」を\nさしあげますので\nまんまるの「まるねこ」達を\n救ってくださいね♪";
					break;
				case 3:
					bonusInfo.title = "祝！１億ダウンロード！！(テスト)";
					bonusInfo.comment = "超絶マンマミーア！\n１億ダウンロードのお祝いとして\n「<TodayReward>」を\nそのまんまさしあげますわ！";
					break;
				}
			
				// These two lines reduce to now + 86400 * (14 - 2 * login_days). login_days 3
				// expires 8 days ahead, login_days 7 expires now, and larger values give a time
				// already past.
				long timeBase = timeNow - 86400 * bonusInfo.login_days;
				bonusInfo.expire_time = timeBase + 86400 * (14 - bonusInfo.login_days);

				List<PlayerData.LoginBonusReward> infoReward = new List<PlayerData.LoginBonusReward>();
				// Adds one reward per campaign day, from day 1 through totalDays.
				for( int iReward = 1; iReward <= totalDays; ++iReward ) {
					PlayerData.LoginBonusReward rewardInfo = new PlayerData.LoginBonusReward();
					rewardInfo.reward_days = iReward;
					// Days after login_days get status 1 and earlier days get 2. Today's entry
					// gets 3 only on a new day; a repeat call the same day marks it 2.
					if( iReward > bonusInfo.login_days ) {
						rewardInfo.status = 1;
					} else if( iReward < bonusInfo.login_days ) {
						rewardInfo.status = 2;
					} else {
						rewardInfo.status = isNewDay ? 3 : 2;
					}
					// The reward type cycles with the day: day 1 gives type 2, day 5 gives 6, and
					// day 6 wraps to 1.
					rewardInfo.reward_type = iReward % 6 + 1;
					switch( rewardInfo.reward_type ) {
					case 1:
					case 2:
					case 3:
						// Types 1–3 scale with the day, so day 2 (type 3) gets count 20 and VIP
						// amount 40.
						rewardInfo.reward_id = 0;
						rewardInfo.reward_count = iReward * 10;
						rewardInfo.vip_reward_amount = iReward * 10 * 2;
						rewardInfo.description = "素敵なもの";
						break;
					case 4:
						rewardInfo.reward_id = 220100001;
						rewardInfo.reward_count = iReward;
						rewardInfo.vip_reward_amount = iReward * 2;
						rewardInfo.description = "";
						break;
					case 5:
						rewardInfo.reward_id = 210001001;
						rewardInfo.reward_count = iReward;
						rewardInfo.vip_reward_amount = iReward * 2;
						rewardInfo.description = "";
						break;
					case 6:
						rewardInfo.reward_id = 110001001;
						rewardInfo.reward_count = 1;
						rewardInfo.vip_reward_amount = 0;
						rewardInfo.description = "";
						break;
					}
					// The VIP level threshold rises with the day: day 1 gives level 0 and day 7
					// gives level 6.
					rewardInfo.vip_reward_level = iReward - 1;
					infoReward.Add( rewardInfo );
				}
				bonusInfo.reward_data = infoReward.ToArray();
				infoLoginBonus.Add( bonusInfo );
			}
			// Written under the login_bonus_data key that f_ParseContent reads.
			this.f_Debug_AddClassArray<PlayerData.LoginBonusInfo>( "login_bonus_data", infoLoginBonus.ToArray() );


			// 月額ジュエル付与
			List<PlayerData.MonthlyJewelInfo> infoJewel = new List<PlayerData.MonthlyJewelInfo>();
			// A monthly jewel entry is produced only on a new day; otherwise an empty array is
			// sent.
			if( isNewDay ) {
				PlayerData.MonthlyJewelInfo jewelInfo = new PlayerData.MonthlyJewelInfo();
				jewelInfo.free_jewel_count = 25;
				jewelInfo.bonus_count = 1;
				jewelInfo.purchasable_remain_days = 7;
				// Unity's integer Random.Range excludes its maximum, so this yields 5, 6 or 7.
				jewelInfo.remain_days = UnityEngine.Random.Range(5,8);
				jewelInfo.description = "とくとくチケット";
				infoJewel.Add( jewelInfo );
			}
			this.f_Debug_AddClassArray<PlayerData.MonthlyJewelInfo>( "recieve_jewel_data", infoJewel.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	
	/// <summary>
	/// リクエスト(アジト引継ぎ)
	/// </summary>
	public class SendTransfer : BaseSendData
	{
		public SendTransfer( string _code ) : base(MsgType_Transfer)
		{
			this.addSession = false;
			this.addPlatform = false;
			this.addSequence = false;

			// The transfer request has the same flags and os_type rule as SendUserEntry, with the
			// code added.
			this.f_AddData<string>( "transfer_code", _code );

			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
				this.f_AddData<int>( "os_type", 1 );
			} else if( Application.platform == RuntimePlatform.Android ) {
				this.f_AddData<int>( "os_type", 2 );
			} else {
				Debug.LogError( "Platform Error! Application.platform:" + Application.platform );  
			}
		}
	}

	/// <summary>
	/// レスポンス(アジト引継ぎ)
	/// </summary>
	public class RecvTransfer : BaseRecvData
	{
		public RecvTransfer() : base(MsgType_Transfer)
		{
		}

		/// <summary>
		/// The fields match RecvUserEntry, so the credentials returned by a transfer can be passed
		/// to SendLogin in the same way.
		/// </summary>
		public int result {
			get {
				return f_GetValue<int>( "result", 0 );
			}
		}
		public string accountID {
			get {
				return f_GetValue<string>( new string[]{"login_data", "user_hash_key"}, null );
			}
		}
		public string password {
			get {
				return f_GetValue<string>( new string[]{"login_data", "password"}, null );
			}
		}


		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );
			
			this.f_Debug_AddData<int>( "result", 0 );
			this.f_Debug_AddData<string>( new string[]{"login_data", "user_hash_key"}, "hash_key_dayo" );
			this.f_Debug_AddData<string>( new string[]{"login_data", "password"}, "password_dayo" );

			base.f_SetDebugData( _send );
		}
	}
	
	/// <summary>
	/// リクエスト(アジト引継ぎコード取得)
	/// </summary>
	public class SendGetTransferCode : BaseSendData
	{
		public SendGetTransferCode() : base(MsgType_GetTransferCode)
		{
		}
	}

	/// <summary>
	/// レスポンス(アジト引継ぎコード取得)
	/// </summary>
	public class RecvGetTransferCode : BaseRecvData
	{
		public RecvGetTransferCode() : base(MsgType_GetTransferCode)
		{
		}

		public string transfer_code {
			get {
				// Null when transfer_code is absent.
				return f_GetValue<string>( "transfer_code", null );
			}
		}

		/// <summary>
		/// Read as an int from the expire_date field: the server unix time the code expires at (the
		/// simulated reply gives 48 hours from now).
		/// </summary>
		public int expire_time {
			get {
				return f_GetValue<int>( "expire_date", 0 );
			}
		}
		
		
		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );
			
			this.f_Debug_AddData<string>( "transfer_code", "ABCDEFGHIJKLMN" );
			// Uses the server clock, unlike the login-bonus simulation, which uses the local
			// clock.
			this.f_Debug_AddData<int>( "expire_date", (int)PlayerData.f_ServerUnixTime() + 172800 );

			base.f_SetDebugData( _send );
		}
	}

	/// <summary>
	/// ステータス:定義
	/// </summary>
	public enum LoginStatus
	{
		SUCCESS			= 0,	// 成功
		ClIENT_ERROR	= 1,	// クライアントのエラー
		ACCOUNT_BAN		= 2,	// 利用停止中
	}

	/// <summary>
	/// ユーザステータス
	/// </summary>
	public enum UserStatus
	{
		Normal	= 1,	// 通常ユーザ
		Staff	= 5,	// スタッフペルソナ
		Ban		= 9,	// ステータス停止中
	}
}
