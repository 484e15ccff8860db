/*
 * Defines request and reply pairs for event messages: the event list, the growth-event roster and
 * character pickup, and bingo sheets, plus a GachaPrize shape. Each Send constructor sets
 * mockServer to false and adds its parameters. Each Recv class parses its array once in
 * f_ParseContent into a property with a private setter, and f_SetDebugData builds a fixed fake
 * reply. The growth pickup pair shares the static sendGrowAcceptEventID, which is written when the
 * request is built and read back through the reply. Awake registers the four message types with
 * NetworkManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtocolEvent : MonoBehaviour
{
	private const bool EVENT_MOCK = false;

	//================================================================
	// 景品
	//================================================================
	public class GachaPrize
	{
		public int type;
		public int id;
		public int count;
		public int first;

		/// <summary>
		/// A prize counts as a character only when type is 1, and as new only when first is 1.
		/// </summary>
		public bool isChara { get { return this.type == 1; } }
		public bool isNew { get { return this.first == 1; } }
	}

	//================================================================
	// イベント一覧
	//================================================================
	public static string MsgType_EventList { get { return "event/get-event-data"; } }
	public class SendEventList : Protocol.BaseSendData
	{
		public SendEventList() : base( MsgType_EventList )
		{
			this.mockServer = false;
		}
	}
	public class RecvEventList : Protocol.BaseRecvData
	{
		public RecvEventList() : base( MsgType_EventList ) { }
		/// <summary>
		/// Read on every access from next_update_time, and gives 0 when it is absent.
		/// </summary>
		public long expire_time { get { return this.f_GetValue<long>( "next_update_time", 0 ); } }
		public GameData.EventInfo[] eventInfos { get; private set; }
		public override void f_ParseContent()
		{
			this.eventInfos = this.f_GetClassArray<GameData.EventInfo>( "event_data" );
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			// すぐにオフにする
			long now = PlayerData.f_ServerUnixTime();
			// The refresh time is 60 * 1 + 30 = 90 seconds ahead, and it is also used as both
			// events' end time.
			long next = now + 60 * 1 + 30;
			this.f_Debug_AddData( "next_update_time", next );

			var tempEvents = new List<GameData.EventInfo>();
			// Type 1 and type 2 events share the same end time as the refresh time. The growth
			// support id 502001 matches the one used by the growth event reply. Both are played
			// from level 1 to 99 once the second area is open (the area before it is the one to clear).
			tempEvents.Add( new GameData.EventInfo{ event_id=501001, event_type=1, end_time=next, need_min_user_level=1, need_max_user_level=99, need_open_area_id=101002 } );
			// 育成応援
			tempEvents.Add( new GameData.EventInfo{ event_id=502001, event_type=2, end_time=next, need_min_user_level=1, need_max_user_level=99, need_open_area_id=101002 } );

			this.f_Debug_AddClassArray( "event_data", tempEvents.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// 育成応援 - 加入キャラクター
	//================================================================
	public static string MsgType_GrowData { get { return "growthEvent/get-event-data"; } }
	public class SendGrowEvent : Protocol.BaseSendData
	{
		public SendGrowEvent() : base( MsgType_GrowData )
		{
			this.mockServer = false;
		}
	}
	public class RecvGrowEvent : Protocol.BaseRecvData
	{
		public RecvGrowEvent() : base( MsgType_GrowData ) { }
		public GameData.GrowEventInfo[] growInfos { get; private set; }
		public override void f_ParseContent()
		{
			this.growInfos = this.f_GetClassArray<GameData.GrowEventInfo>( "growth_event_data" );
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			var tempGrowInfos = new List<GameData.GrowEventInfo>();
			// One growth entry for event 502001, the same id as the debug event list, with an
			// empty growth_data array.
			tempGrowInfos.Add( new GameData.GrowEventInfo{ event_id=502001, growth_data=new GameData.GrowEventChara[0] } );

			this.f_Debug_AddClassArray( "growth_event_data", tempGrowInfos.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// 育成応援 - 入手
	//================================================================
	public static int sendGrowAcceptEventID = -1;
	public static string MsgType_GrowAccept { get { return "growthEvent/recieve-character"; } }
	public class SendGrowAccept : Protocol.BaseSendData
	{
		public SendGrowAccept( int _eventID ) : base( MsgType_GrowAccept )
		{
			this.mockServer = false;

			this.f_AddData( "event_id", _eventID );

			// Each new request overwrites this, so RecvGrowAccept.eventID reports the id of the
			// latest request built rather than one taken from the reply.
			sendGrowAcceptEventID = _eventID;
		}
	}
	public class RecvGrowAccept : Protocol.BaseRecvData
	{
		public RecvGrowAccept() : base( MsgType_GrowAccept ) { }

		public int eventID { get { return sendGrowAcceptEventID; } }

		public PlayerData.CharacterInfo[] charaInfos;

		public override void f_ParseContent()
		{
			this.charaInfos = this.f_GetClassArray<PlayerData.CharacterInfo>( "character_data" );
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			long serverTime = PlayerData.f_ServerUnixTime();
			var tempCharaInfos = new List<PlayerData.CharacterInfo>();
			// 全キャラ
			for( int i = 0, imax = GrowthDB.characterTable.Count; i < imax; ++i )
			{
				var newChara = new PlayerData.CharacterInfo();
				// Sequence numbers start at 929000, a separate range from the 999000 used by the
				// character data debug reply.
				newChara.character_seq_num = 929000 + tempCharaInfos.Count;
				newChara.character_id = GrowthDB.characterTable[i].character_id;
				// Each fake character starts fresh, at level 1 with 0 exp, six empty slots, not
				// marked favorite, and with both times set to now.
				newChara.level = 1;
				newChara.exp = 0;
				// おやつ
				var setOytsus = new PlayerData.SetOyatsu[]
				{
					new PlayerData.SetOyatsu{ position=1, status=0 },
					new PlayerData.SetOyatsu{ position=2, status=0 },
					new PlayerData.SetOyatsu{ position=3, status=0 },
					new PlayerData.SetOyatsu{ position=4, status=0 },
					new PlayerData.SetOyatsu{ position=5, status=0 },
					new PlayerData.SetOyatsu{ position=6, status=0 }
				};
				newChara.set_oyatsu_data = setOytsus;
				// お気に入り
				newChara.favorite = false;
				newChara.keeper_stage_id = 0;
				newChara.first_get_time = serverTime;
				newChara.last_use_time = serverTime;
				tempCharaInfos.Add( newChara );
			}

			this.f_Debug_AddClassArray( "character_data", tempCharaInfos.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// ビンゴイベント情報
	//================================================================
	public static string MsgType_BingoData { get { return "bingoEvent/get-event-data"; } }
	public class SendBingoEvent : Protocol.BaseSendData
	{
		public SendBingoEvent( bool _todayLoginStamp ) : base( MsgType_BingoData )
		{
			this.checkDate = false;
			this.mockServer = false;
			// The bool is sent as 1 or 0.
			this.f_AddData( "today_login_stamp", _todayLoginStamp ? 1 : 0 );
		}
	}
	public class RecvBingoEvent : Protocol.BaseRecvData
	{
		public RecvBingoEvent() : base( MsgType_BingoData ) { }
		public GameData.BingoEventInfo[] bingoEvents { get; private set; }
		public override void f_ParseContent()
		{
			this.bingoEvents = this.f_GetClassArray<GameData.BingoEventInfo>( "bingo_event_data" );
		}
		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			// 開催中のビンゴイベント
			var tempBingoEvents = new List<GameData.BingoEventInfo>();
			// 全ビンゴシート
			var tempBingoSheets = new List<GameData.BingoEventSheet>();
			// 1枚目
			var newSheet = new GameData.BingoEventSheet();
			newSheet.sheet_number = 1;
			// Sheet 1 has masses 1001 to 1008 in cleared_mass_id, 1009 in not_cleared_mass_id, and
			// an empty clear_mass_id.
			newSheet.status = 1;
			newSheet.clear_mass_id = new int[] { };
			newSheet.cleared_mass_id = new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 };// 1~8はOK
			newSheet.not_cleared_mass_id = new int[] { 1009 }; // 9はタスク未達
			tempBingoSheets.Add( newSheet );
			// 登録
			// 開催中のビンゴ
			tempBingoEvents.Add( new GameData.BingoEventInfo { event_id = 501001, bingo_data = tempBingoSheets.ToArray() } );
			this.f_Debug_AddClassArray( "bingo_event_data", tempBingoEvents.ToArray() );

			base.f_SetDebugData( _send );
		}
	}

	/// <summary>
	/// Maps each event message type string to the class used to receive its reply, and does this
	/// when the component wakes.
	/// </summary>
	private void Awake()
	{
		// 受信用のクラスを登録します。
		NetworkManager.f_RegisterMessageType( MsgType_EventList , typeof(RecvEventList) );
		NetworkManager.f_RegisterMessageType( MsgType_GrowData, typeof( RecvGrowEvent ) );
		NetworkManager.f_RegisterMessageType( MsgType_GrowAccept, typeof( RecvGrowAccept ) );
		NetworkManager.f_RegisterMessageType( MsgType_BingoData, typeof( RecvBingoEvent ) );
	}
}
