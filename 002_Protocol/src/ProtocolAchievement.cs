/*
 * Declares the achievement, daily-task and friend-mission calls to the server, and registers each
 * reply type under its message string when the component wakes. Each Send class passes its message
 * string and any ids to BaseSendData, and the matching Recv class reads the reply's arrays in
 * f_ParseContent. In debug mode each Recv class builds a mock reply in f_SetDebugData. It takes
 * the data from the AchievementDB tables, from the request itself or from PlayerData state, marks
 * the reply successful and adds its arrays. It then calls the base, which adds the shared "info"
 * block.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Protocol;

//===================================================================
//
// Newwork Message Holder
//
public class ProtocolAchievement : MonoBehaviour
{
	//-------------------------------------------------------
	// Const, Readonly
	//
	public static string MsgType_AchievementList { get { return "achievement/get-achievement-data"; } }
	/// <summary>
	/// Each string is both the request path given to a Send class and the key its reply type is
	/// registered under, so it must match the server exactly.
	/// </summary>
	public static string MsgType_ReportAchievement { get { return "achievement/recieve-achievement-reward"; } }
	public static string MsgType_ReportDaily { get { return "achievement/recieve-daily-achievement-reward"; } }

	public static string MsgType_FriendAchievementList { get { return "achievement/get-friend-achievement-data"; } }
	public static string MsgType_StartFriendAchievement { get { return "achievement/start-friend-achievement"; } }
	public static string MsgType_ChallengeFriendAchievement { get { return "achievement/challenge-friend-achievement"; } }
	public static string MsgType_BreakFriendAchievement { get { return "achievement/Break-friend-achievement"; } }
	public static string MsgType_ReportFriendAchievement { get { return "achievement/recieve-friend-achievement-reward"; } }

    //-------------------------------------------------------
    // MonoBehaviour Methods
    //
    void Awake()
    {
		// Pairs each message string with the Recv class that parses its reply; the Recv
		// constructors pass the same strings to their base, so both sides meet at one key.
		NetworkManager.f_RegisterMessageType(MsgType_AchievementList, typeof(RecvAchievementList));
		NetworkManager.f_RegisterMessageType(MsgType_ReportAchievement, typeof(RecvReportAchievement));
		NetworkManager.f_RegisterMessageType(MsgType_ReportDaily, typeof(RecvReportDaily));
		NetworkManager.f_RegisterMessageType(MsgType_FriendAchievementList, typeof(RecvFriendAchievementList));
		NetworkManager.f_RegisterMessageType(MsgType_StartFriendAchievement, typeof(RecvStartFriendAchievement));
		NetworkManager.f_RegisterMessageType(MsgType_ChallengeFriendAchievement, typeof(RecvChallengeFriendAchievement));
		NetworkManager.f_RegisterMessageType (MsgType_BreakFriendAchievement, typeof(RecvBreakFriendAchievement));
		NetworkManager.f_RegisterMessageType (MsgType_ReportFriendAchievement, typeof(RecvReportFriendAchievement));
	}

#region 업적

//===================================================================
//
// 업적 리스트
//
public class SendAchievementList : BaseSendData
{
	/// <summary>
	/// Sends no fields of its own; only the base data, such as the sequence number, goes out.
	/// </summary>
	public SendAchievementList() : base( ProtocolAchievement.MsgType_AchievementList ) {

	}
}
public class RecvAchievementList : BaseRecvData
{
	public PlayerData.AchievementInfo[] achievements;
	public PlayerData.DailyAchievementInfo[] daily_achievements;


	public RecvAchievementList() : base( ProtocolAchievement.MsgType_AchievementList ) {

	}


	public override void f_ParseContent()
	{
		// The regular and the daily lists are read from separate keys of the same reply.
		achievements = this.f_GetClassArray< PlayerData.AchievementInfo >( "achievement_data" );
		daily_achievements = this.f_GetClassArray<PlayerData.DailyAchievementInfo>( "daily_achievement_data" );
	}


	public override void f_SetDebugData(NetworkSendData _send)
	{
		// Each mock reply marks itself successful before any of its data is added.
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );
		
		List< PlayerData.AchievementInfo > achievement_list = new List< PlayerData.AchievementInfo >();
		// Walks the whole table in its stored order, so the mock list keeps that order.
		for ( int i = 0; i < AchievementDB.achievementTable.Count; i++ ) {
			AchievementDB.Achievement _ach = AchievementDB.achievementTable[i];
			PlayerData.AchievementInfo _ach_init = new PlayerData.AchievementInfo();
			
			_ach_init.achievement_id = _ach.achievement_id;
			_ach_init.status = 0;
			
			// Only entries with no pre_achievement_id go into the mock list, so it holds the first
			// step of each chain, all with status 0.
			if ( _ach.pre_achievement_id == 0 ) {
				achievement_list.Add( _ach_init );
			}
		}
		f_Debug_AddClassArray( "achievement_data", achievement_list.ToArray() );
		
		List< PlayerData.DailyAchievementInfo > daily_list = new List< PlayerData.DailyAchievementInfo >();
		for ( int i = 0; i < AchievementDB.dailyTable.Count; i++ ) {
			AchievementDB.Daily _daily = AchievementDB.dailyTable[i];
			PlayerData.DailyAchievementInfo _daily_init = new PlayerData.DailyAchievementInfo();
			
			_daily_init.achievement_id = _daily.achievement_id;
			_daily_init.status = 0;
			
			// status was just set to 0, so progress is random below achievement_count: a count of
			// 5 gives 0 to 4.
			_daily_init.progress = _daily_init.status == 1
				? _daily.achievement_count
				: UnityEngine.Random.Range(0, _daily.achievement_count);
			
			if ( _daily.pre_achievement_id == 0 ) {
				daily_list.Add( _daily_init );
			}
		}
		f_Debug_AddClassArray( "daily_achievement_data", daily_list.ToArray() );
		
		base.f_SetDebugData(_send);
	}
}


//===================================================================
//
// 업적 보상 받기
//
public class SendReportAchievement : BaseSendData
{
	public SendReportAchievement( int[] _achievement_ids ) : base( ProtocolAchievement.MsgType_ReportAchievement ) {
		// The whole id array goes out under one key, so several rewards can be claimed in one
		// call.
		f_AddData( "achievement_id", _achievement_ids );
	}
}
public class RecvReportAchievement : BaseRecvData
{
	public PlayerData.AchievementInfo[] achievements;
	public PlayerData.AchievementInfo[] next_achievements;

	
	public RecvReportAchievement() : base( ProtocolAchievement.MsgType_ReportAchievement ) {
		
	}
	
	
	public override void f_ParseContent()
	{
		achievements = this.f_GetClassArray< PlayerData.AchievementInfo >( "clear_achievement_data" );
		next_achievements = this.f_GetClassArray< PlayerData.AchievementInfo >( "next_achievement_data" );
	}
	
	
	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );
		
		// Reads the ids back from the request that led to this reply; the cast expects a
		// SendReportAchievement.
		SendReportAchievement _report = _send as SendReportAchievement;
		int[] clear_ids = _report.f_DebugGetDataArray<int>("achievement_id");
		
		
		List< PlayerData.AchievementInfo > clear_list = new List< PlayerData.AchievementInfo >();
		List< PlayerData.AchievementInfo > next_list = new List< PlayerData.AchievementInfo >();
		
		for ( int j = 0; j < clear_ids.Length; j++ ) {
			PlayerData.AchievementInfo _ach_clear = new PlayerData.AchievementInfo();
			
			_ach_clear.achievement_id = clear_ids[j];
			// Every requested id comes back cleared, with status 1.
			_ach_clear.status = 1;
			
			clear_list.Add( _ach_clear );
			
			// When AchievementDB.GetPreAchievementById returns an entry for the cleared id, that
			// entry's id is listed as the next step with status 0; otherwise nothing is added for
			// this id. For example, ids {3, 7} where only 3 has such an entry give two cleared
			// entries and one next entry.
			AchievementDB.Achievement _pre = AchievementDB.GetPreAchievementById( _ach_clear.achievement_id );
			if ( _pre != null ) {
				PlayerData.AchievementInfo _ach_init = new PlayerData.AchievementInfo();
				
				_ach_init.achievement_id = _pre.achievement_id;
				_ach_init.status = 0;
				
				next_list.Add( _ach_init );
			}
		}
		f_Debug_AddClassArray( "clear_achievement_data", clear_list.ToArray() );
		f_Debug_AddClassArray( "next_achievement_data", next_list.ToArray() );
		
		base.f_SetDebugData(_send);
	}
}


//===================================================================
//
// 일일과제 보상 받기
//
public class SendReportDaily : BaseSendData
{
	public SendReportDaily( int[] _daily_ids ) : base( ProtocolAchievement.MsgType_ReportDaily ) {
		// Uses the same "achievement_id" key as the regular reward call; only the message string
		// differs.
		f_AddData( "achievement_id", _daily_ids );
	}
}
public class RecvReportDaily : BaseRecvData
{
	public PlayerData.DailyAchievementInfo[] daily_achievements;
	public PlayerData.DailyAchievementInfo[] next_daily_achievements;
	
	
	public RecvReportDaily() : base( ProtocolAchievement.MsgType_ReportDaily ) {
		
	}
	
	
	public override void f_ParseContent()
	{
		// Same reply keys as RecvReportAchievement, read into the daily type, which also carries
		// progress.
		daily_achievements = this.f_GetClassArray< PlayerData.DailyAchievementInfo >( "clear_achievement_data" );
		next_daily_achievements = this.f_GetClassArray< PlayerData.DailyAchievementInfo >( "next_achievement_data" );
	}
	
	
	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );
		
		SendReportDaily _report = _send as SendReportDaily;
		int[] clear_ids = _report.f_DebugGetDataArray<int>("achievement_id");
		
		
		List< PlayerData.DailyAchievementInfo > clear_list = new List< PlayerData.DailyAchievementInfo >();
		List< PlayerData.DailyAchievementInfo > next_list = new List< PlayerData.DailyAchievementInfo >();
		
		for ( int j = 0; j < clear_ids.Length; j++ ) {
			PlayerData.DailyAchievementInfo _ach_clear = new PlayerData.DailyAchievementInfo();
			
			_ach_clear.achievement_id = clear_ids[j];
			_ach_clear.status = 1;
			// Cleared and next daily entries both start with progress 0.
			_ach_clear.progress = 0;
			
			clear_list.Add( _ach_clear );
			
			AchievementDB.Daily _pre = AchievementDB.GetDailyPreAchievementById( _ach_clear.achievement_id );
			if ( _pre != null ) {
				PlayerData.DailyAchievementInfo _ach_init = new PlayerData.DailyAchievementInfo();
				
				_ach_init.achievement_id = _pre.achievement_id;
				_ach_init.status = 0;
				_ach_init.progress = 0;
				
				next_list.Add( _ach_init );
			}
		}
		f_Debug_AddClassArray( "clear_achievement_data", clear_list.ToArray() );
		f_Debug_AddClassArray( "next_achievement_data", next_list.ToArray() );
		
		base.f_SetDebugData(_send);
	}
}
#endregion

#region 친구업적
//===================================================================
//
// 친구 업적 리스트
//
public class SendFriendAchievementList : BaseSendData
{
	public SendFriendAchievementList() : base( ProtocolAchievement.MsgType_FriendAchievementList ) {

	}
}
public class RecvFriendAchievementList : BaseRecvData
{
	public PlayerData.FriendAchievementInfo[] friend_achievements;
	

	public RecvFriendAchievementList() : base( ProtocolAchievement.MsgType_FriendAchievementList ) {

	}


	public override void f_ParseContent()
	{
		friend_achievements = this.f_GetClassArray< PlayerData.FriendAchievementInfo >( "friend_achievement_data" );
	}


	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );
		
		List< PlayerData.FriendAchievementInfo > achievement_list = new List< PlayerData.FriendAchievementInfo >();


		// Friends are taken in the order the dictionary yields them. Index i picks both the friend
		// and the friendTable row, so the two are paired by position.
		List< PlayerData.FriendInfo > friend_list = PlayerData.dicFriend.Values.ToList< PlayerData.FriendInfo >();


		int achievement_count = 0;

		// One entry per friend, so friendTable needs at least as many rows as there are friends.
		for ( int i = 0; i < PlayerData.dicFriend.Count; i++ )
		{
			// Random.Range with ints excludes the upper bound. Until five entries have status 2
			// the value is 0 to 2, and after that only 0 or 1, so at most five mock entries are
			// complete.
			int achievement_status = achievement_count >= 5 ? UnityEngine.Random.Range(0, 2) : UnityEngine.Random.Range(0, 3);


			int challenge_status = 0;
			if (achievement_status == 2)
			{
				// A complete entry gets challenge_status 2 or 3 and full progress. Range(0, 1)
				// below always yields 0, so every other entry gets challenge_status 0 and progress
				// 1.
				challenge_status = UnityEngine.Random.Range(2, 4);
				achievement_count ++;
			} else
			{
				challenge_status = UnityEngine.Random.Range(0, 1);
			}


			AchievementDB.Friend _ach = AchievementDB.friendTable[i];
			PlayerData.FriendAchievementInfo _ach_init = new PlayerData.FriendAchievementInfo();
			
			_ach_init.achievement_id = _ach.achievement_id;
			// Each mock entry and its reward expire 600 seconds (10 minutes) after the current server time.
			_ach_init.expire_time = PlayerData.f_ServerUnixTime() + 600;
			_ach_init.reward_expire_time = PlayerData.f_ServerUnixTime() + 600;
			_ach_init.friend_seq_num = friend_list[i].friend_seq_num;
			_ach_init.user_info = new PlayerData.FriendAchievementUserInfo{ open_user_id = friend_list[i].open_user_id, user_name = friend_list[i].user_name,
				profile_character_id = friend_list[i].profile_character_id, user_level = friend_list[i].user_level, last_login_time = friend_list[i].last_login_time };

			if (achievement_status == 2)
			{
				_ach_init.progress = _ach.achievement_count;
			} else
			{
				_ach_init.progress = 1;
			}


			_ach_init.achievement_status = achievement_status;
			_ach_init.challenge_status = challenge_status;
			
			achievement_list.Add( _ach_init );
		}

		// Orders by achievement_status descending, then challenge_status descending, then
		// expire_time ascending. For example, (2, 3) comes before (2, 2), which comes before (1,
		// 0).
		achievement_list.Sort(
			delegate(PlayerData.FriendAchievementInfo _a1, PlayerData.FriendAchievementInfo _a2)
		{
			if ( _a1.achievement_status != _a2.achievement_status ) {
				return _a2.achievement_status - _a1.achievement_status;

			} else if ( _a1.challenge_status != _a2.challenge_status ) {
				return _a2.challenge_status - _a1.challenge_status;

			} else {
				// expire_time is cast to int before subtracting, so the tie-break compares
				// truncated values.
				return (int)_a1.expire_time - (int)_a2.expire_time;
			}
		});


		f_Debug_AddClassArray( "friend_achievement_data", achievement_list.ToArray() );

		
		base.f_SetDebugData(_send);
	}
}


//===================================================================
//
// 친구 업적 시작
//
public class SendStartFriendAchievement : BaseSendData
{
	public SendStartFriendAchievement(int _friend_seq_num) : base( ProtocolAchievement.MsgType_StartFriendAchievement ) {
		// A single friend number is sent, not an array.
		f_AddData("friend_seq_num", _friend_seq_num);
	}
}
public class RecvStartFriendAchievement : BaseRecvData
{
	public int result;
	public PlayerData.FriendAchievementInfo[] friend_achievements;


	public RecvStartFriendAchievement() : base( ProtocolAchievement.MsgType_StartFriendAchievement ) {

	}


	public override void f_ParseContent()
	{
		// result falls back to 0 when the reply has no such key.
		result = this.f_GetValue< int >( "result", 0 );
		friend_achievements = this.f_GetClassArray< PlayerData.FriendAchievementInfo >( "friend_achievement_data" );
	}


	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );

		// The player's friend missions, the requested friend's started (in challenge).
		PlayerData.f_GetFriendAchievementInfo( (_send as SendStartFriendAchievement).f_DebugGetData<int>( "friend_seq_num" ) ).challenge_status = 1;
		// The mock reply lists every entry from PlayerData, including the one just changed, so
		// parsing it returns the updated state.
		f_Debug_AddClassArray( "friend_achievement_data", PlayerData.dicFriendAchievement.Values.ToArray() );

		base.f_SetDebugData(_send);
	}
}


//===================================================================
//
// 친구 업적 도전
//
public class SendChallengeFriendAchievement : BaseSendData
{
	public SendChallengeFriendAchievement(int _friend_seq_num) : base( ProtocolAchievement.MsgType_ChallengeFriendAchievement ) {
		f_AddData("friend_seq_num", _friend_seq_num);
	}
}
public class RecvChallengeFriendAchievement : BaseRecvData
{
	public int result;
	public PlayerData.FriendAchievementInfo[] friend_achievements;


	public RecvChallengeFriendAchievement() : base( ProtocolAchievement.MsgType_ChallengeFriendAchievement ) {

	}


	public override void f_ParseContent()
	{
		result = this.f_GetValue< int >( "result", 0 );
		friend_achievements = this.f_GetClassArray< PlayerData.FriendAchievementInfo >( "friend_achievement_data" );
	}


	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );
		
		// The player's friend missions, the requested friend's challenged.
		PlayerData.f_GetFriendAchievementInfo( (_send as SendChallengeFriendAchievement).f_DebugGetData<int>( "friend_seq_num" ) ).challenge_status = 2;
		// As in the start call, all of the player's entries are returned, with the changed one
		// included.
		f_Debug_AddClassArray( "friend_achievement_data", PlayerData.dicFriendAchievement.Values.ToArray() );

		base.f_SetDebugData(_send);
	}
}


//===================================================================
//
// 친구 업적 포기
//
public class SendBreakFriendAchievement : BaseSendData
{
	public SendBreakFriendAchievement(int _friend_seq_num) : base( ProtocolAchievement.MsgType_BreakFriendAchievement ) {
		f_AddData("friend_seq_num", _friend_seq_num);
	}
}
public class RecvBreakFriendAchievement : BaseRecvData
{
	public int result;
	public PlayerData.FriendAchievementInfo[] friend_achievements;


	public RecvBreakFriendAchievement() : base( ProtocolAchievement.MsgType_BreakFriendAchievement ) {

	}


	public override void f_ParseContent()
	{
		result = this.f_GetValue< int >( "result", 0 );
		friend_achievements = this.f_GetClassArray< PlayerData.FriendAchievementInfo >( "friend_achievement_data" );
	}


	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );
		
		// The player's friend missions, the requested friend's given up (no challenge).
		PlayerData.f_GetFriendAchievementInfo( (_send as SendBreakFriendAchievement).f_DebugGetData<int>( "friend_seq_num" ) ).challenge_status = 0;
		f_Debug_AddClassArray( "friend_achievement_data", PlayerData.dicFriendAchievement.Values.ToArray() );

		base.f_SetDebugData(_send);
	}
}


//===================================================================
//
// 친구 업적 보상 받기
//
public class SendReportFriendAchievement : BaseSendData
{
	public SendReportFriendAchievement( int[] _friend_seq_num ) : base( ProtocolAchievement.MsgType_ReportFriendAchievement ) {
		// Several friends' rewards can be claimed in one call; the mock reply checks each of its
		// entries against this array.
		f_AddData( "friend_seq_num", _friend_seq_num );
	}
}
public class RecvReportFriendAchievement : BaseRecvData
{
	public PlayerData.RecievedAchievement[] recieved_achievements;
	public PlayerData.FriendAchievementInfo[] friend_achievements;

	
	public RecvReportFriendAchievement() : base( ProtocolAchievement.MsgType_ReportFriendAchievement ) {
		
	}
	
	
	public override void f_ParseContent()
	{
		recieved_achievements = this.f_GetClassArray< PlayerData.RecievedAchievement >( "recieved_achievement_data" );
		friend_achievements = this.f_GetClassArray< PlayerData.FriendAchievementInfo >( "friend_achievement_data" );
	}
	
	
	public override void f_SetDebugData(NetworkSendData _send)
	{
		f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success, -1 );

		// Each requested friend's reward is received, and its mission leaves the player's friend missions.
		int[] seq_nums = (_send as SendReportFriendAchievement).f_DebugGetDataArray<int>( "friend_seq_num" );
		// One received entry per requested number, carrying only friend_seq_num; a duplicate
		// number gives two entries.
		f_Debug_AddClassArray( "recieved_achievement_data", seq_nums.Select( _s => new PlayerData.RecievedAchievement{ friend_seq_num = _s } ).ToArray() );
		// Entries whose friend_seq_num is in the request are left out of the returned list, while
		// PlayerData itself is not changed here.
		f_Debug_AddClassArray( "friend_achievement_data", PlayerData.dicFriendAchievement.Values.Where( _a => ! seq_nums.Contains( _a.friend_seq_num ) ).ToArray() );

		base.f_SetDebugData(_send);
	}
}
#endregion
}
