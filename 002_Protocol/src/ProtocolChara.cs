/*
 * Defines the request and reply pairs for character messages: fetching character data, equipping
 * oyatsu, grade up, sale, favorite flags, and the two library lists. Each Send class writes its
 * parameters into the base send data under fixed keys. Each Recv class reads the reply by the same
 * kind of keys, either once in f_ParseContent or again on every property access. Every Recv class
 * also overrides f_SetDebugData to build a fake successful reply, often by changing the
 * CharacterInfo and OyatsuInfo objects returned from PlayerData, and then calls the base method.
 * Awake registers each message type string with NetworkManager against its Recv class.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ProtocolChara : MonoBehaviour
{
	//================================================================
	// キャラ情報
	//================================================================
	public static string MsgType_CharaData { get { return "character/get-character-data"; } }
	public class SendCharaData : Protocol.BaseSendData
	{
		/// <summary>
		/// A _time of zero or below leaves last_time out, so the request then carries no
		/// parameters. Any positive value is sent as last_time.
		/// </summary>
		public SendCharaData( long _time ) : base( MsgType_CharaData )
		{
			if( _time > 0 )
				this.f_AddData( "last_time", _time );
		}
	}
	public class RecvCharaData : Protocol.BaseRecvData
	{
		public RecvCharaData() : base( MsgType_CharaData ) { }
		/// <summary>
		/// Filled by f_ParseContent from the character_data array of the reply.
		/// </summary>
		public PlayerData.CharacterInfo[] charaInfos;
		public override void f_ParseContent()
		{
			this.charaInfos = this.f_GetClassArray<PlayerData.CharacterInfo>( "character_data" );
		}

		/// <summary>
		/// Builds one fake character for each row of CharacterDB.characterTable, in table order,
		/// and reports success.
		/// </summary>
		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			const int debugChrMaxLevel = 100;
			long serverTime = PlayerData.f_ServerUnixTime();
			// Fake levels are capped at the player's level, or at 100 when no player is loaded
			// yet.
			int debugZakuLevel = (PlayerData.player == null) ? debugChrMaxLevel : PlayerData.player.level;

			var tempCharaInfos = new List<PlayerData.CharacterInfo>();
			foreach( var chrDB in CharacterDB.characterTable )
			{
				var newChara = new PlayerData.CharacterInfo();
				// Sequence numbers count up from 999000 in table order, so the third row gets
				// 999002.
				newChara.character_seq_num = 999000 + tempCharaInfos.Count;
				newChara.character_id = chrDB.character_id;
				// ざくレベル最大限界
				newChara.level = ( newChara.serial % debugZakuLevel ) + 1;
				// The level above lands in 1..cap. For example, a serial of 999005 with a player
				// level of 30 gives 999005 % 30 = 5, so the level is 6. exp is then drawn between
				// that level's total_exp and the next level's, so the character sits inside its
				// level band.
				var expTable = CharacterDB.f_GetExpTableByTypeLevel( chrDB.exp_type, newChara.level );
				var nextExpTable = CharacterDB.f_GetExpTableByTypeLevel( chrDB.exp_type, newChara.level + 1 );
				newChara.exp = UnityEngine.Random.Range( expTable.total_exp, nextExpTable.total_exp );
				// おやつ
				var setOytsus = new PlayerData.SetOyatsu[]
				{
					new PlayerData.SetOyatsu{ position=1, status=UnityEngine.Random.Range( 0, 2 ) },
					new PlayerData.SetOyatsu{ position=2, status=UnityEngine.Random.Range( 0, 2 ) },
					new PlayerData.SetOyatsu{ position=3, status=UnityEngine.Random.Range( 0, 2 ) },
					new PlayerData.SetOyatsu{ position=4, status=UnityEngine.Random.Range( 0, 2 ) },
					new PlayerData.SetOyatsu{ position=5, status=UnityEngine.Random.Range( 0, 2 ) },
					new PlayerData.SetOyatsu{ position=6, status=UnityEngine.Random.Range( 0, 2 ) }
				};
				// There are six slots with positions 1 to 6, each randomly 0 or 1, because the int
				// form of Random.Range excludes its upper bound.
				newChara.set_oyatsu_data = setOytsus;
				// お気に入り
				newChara.favorite = tempCharaInfos.Count % 3 == 0;
				// Every third generated character, starting with the first (counts 0, 3, 6 and so
				// on), is marked favorite by the line above.
				newChara.keeper_stage_id = 0;
				// first_get_time falls 48 to 168 hours before server time, and last_use_time falls
				// 1 to 24 hours before it. So the last use always comes after the first get.
				newChara.first_get_time = serverTime - UnityEngine.Random.Range( 48 * 3600, 168 * 3600 );
				newChara.last_use_time = serverTime - UnityEngine.Random.Range( 1 * 3600, 24 * 3600 );
				tempCharaInfos.Add( newChara );
			}

			// Stored under the same key that f_ParseContent reads, so the fake reply parses like a
			// real one.
			this.f_Debug_AddClassArray( "character_data", tempCharaInfos.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// おやつ装備
	//================================================================
	public static string MsgType_EquipItem { get { return "character/set-oyatsu"; } }
	public class SendEquipItem : Protocol.BaseSendData
	{
		/// <summary>
		/// _index is the 1-based slot position compared against SetOyatsu.position in the debug
		/// reply.
		/// </summary>
		public SendEquipItem( int _serial, int _index, int _itemID ) : base( MsgType_EquipItem )
		{
			this.f_AddData( "character_seq_num", _serial );
			this.f_AddData( "position", _index );
			this.f_AddData( "oyatsu_id", _itemID );
		}
	}
	public class RecvEquipItem : Protocol.BaseRecvData
	{
		public RecvEquipItem() : base( MsgType_EquipItem ) { }

		public PlayerData.CharacterInfo[] charaInfos;
		public PlayerData.OyatsuInfo[] oyatsus;
		public override void f_ParseContent()
		{
			this.charaInfos = this.f_GetClassArray<PlayerData.CharacterInfo>( "character_data" );

			var tempOyatsus = new List<PlayerData.OyatsuInfo>();
			// 一つのキャラクターのオヤツの情報を個数分受け取る(個数が変わるため)
			var recvItems = this.f_GetClassArray<PlayerData.ItemInfo>( "item_data" );
			// When item_data yields null, for example on the failed debug reply that adds no
			// item_data, oyatsus ends up an empty array rather than null.
			if( recvItems != null )
			{
				for( int i = 0, imax = recvItems.Length; i < imax; ++i )
				{
					var newOyatsu = new PlayerData.OyatsuInfo();
					// Copies each ItemInfo field by field into an OyatsuInfo, with item_id
					// becoming oyatsu_id and item_count becoming oyatsu_count.
					newOyatsu.oyatsu_id = recvItems[ i ].item_id;
					newOyatsu.oyatsu_count = recvItems[ i ].item_count;
					newOyatsu.first_get_time = recvItems[ i ].first_get_time;
					newOyatsu.last_update_time = recvItems[ i ].last_update_time;

					tempOyatsus.Add( newOyatsu );
				}
			}

			this.oyatsus = tempOyatsus.ToArray();
		}

		/// <summary>
		/// Applies the equip directly to the local character and oyatsu objects, then echoes them
		/// back as the reply.
		/// </summary>
		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			// おやつ装備
			var reqData = _send as ProtocolChara.SendEquipItem;
			// _send is expected to be a SendEquipItem, and its three values are read back under
			// the keys its constructor wrote.
			int serial = reqData.f_DebugGetData<int>( "character_seq_num" );
			int index = reqData.f_DebugGetData<int>( "position" );
			int itemID = reqData.f_DebugGetData<int>( "oyatsu_id" );

			var tempCharaInfos = new List<PlayerData.CharacterInfo>();
			var tempItems = new List<PlayerData.ItemInfo>();
			var chara = PlayerData.f_GetCharacterInfo( serial );
			var oyatsu = PlayerData.f_GetOyatsuInfo( itemID );
			// If either the serial or the oyatsu id is unknown, the reply gets Failed status and
			// carries no character_data or item_data.
			if( chara != null && oyatsu != null )
			{
				// 装備成功
				for( int i = 0, imax = chara.set_oyatsu_data.Length; i < imax; ++i )
				{
					// Matches on position, not on array index, so the order of set_oyatsu_data
					// does not matter. Status 1 marks the slot as filled.
					if( chara.set_oyatsu_data[ i ].position == index )
					{
						chara.set_oyatsu_data[ i ].status = 1;
					}
				}
				// おやつ減らす
				oyatsu.oyatsu_count -= chara.gradeDB.ItemCount[ index - 1 ];
				// The amount taken away above comes from the character's grade table at index - 1,
				// because positions start at 1. Equipping position 3 subtracts ItemCount[2].
				oyatsu.last_update_time = PlayerData.f_LocalUnixTime();
				// デバッグ情報
				tempCharaInfos.Add( chara);
				// Only the changed character is returned in character_data.
				this.f_Debug_AddClassArray( "character_data", tempCharaInfos.ToArray() );
				// おやつ情報
				var recvItem = new PlayerData.ItemInfo();
				// item_data is built from the oyatsu after the deduction, so the reply carries the
				// reduced count, which f_ParseContent maps back into OyatsuInfo.
				recvItem.item_id = oyatsu.oyatsu_id;
				recvItem.item_count = oyatsu.oyatsu_count;
				recvItem.first_get_time = oyatsu.first_get_time;
				recvItem.last_update_time = oyatsu.last_update_time;
				tempItems.Add( recvItem );

				this.f_Debug_AddClassArray( "item_data", tempItems.ToArray() );
			}
			else
			{
				// 装備失敗
				this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Failed, -1 );
			}

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// キャラ進化
	//================================================================
	public static string MsgType_GradeUp { get { return "character/upgrade"; } }
	public class SendGradeUp : Protocol.BaseSendData
	{
		public SendGradeUp( int _serial ) : base( MsgType_GradeUp )
		{
			this.f_AddData( "character_seq_num", _serial );
		}
	}
	public class RecvGradeUp : Protocol.BaseRecvData
	{
		public RecvGradeUp() : base( MsgType_GradeUp ) { }
		public PlayerData.CharacterInfo[] charaInfos;
		/// <summary>
		/// These are read from coin_data on every access, and give 0 when the key is absent.
		/// </summary>
		public int paid_coin { get { return this.f_GetValue<int>( new string[] { "coin_data", "paid_coin_count" }, 0 ); } }
		public int free_coin { get { return this.f_GetValue<int>( new string[] { "coin_data", "free_coin_count" }, 0 ); } }
		/// <summary>
		/// Re-read from the reply on every access rather than cached in f_ParseContent.
		/// </summary>
		public PlayerData.StageFactoryInfo[] stageFactories { get { return this.f_GetClassArray<PlayerData.StageFactoryInfo>( "stage_factory_data" ); } }
		public override void f_ParseContent()
		{
			this.charaInfos = this.f_GetClassArray<PlayerData.CharacterInfo>( "character_data" );
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			var reqData = _send as ProtocolChara.SendGradeUp;
			// The character found here is used without a null check, so the serial must belong to
			// a known character. Its character_id is then replaced by the grade table's
			// gradeup_character_id.
			var chara = PlayerData.f_GetCharacterInfo( reqData.f_DebugGetData<int>( "character_seq_num" ) );
			// 進化
			chara.character_id = chara.gradeDB.gradeup_character_id;
			// おやつ外す
			for( int i = 0, imax = chara.set_oyatsu_data.Length; i < imax; ++i )
			{
				// Every slot is reset to 0, so a grade-up leaves no oyatsu equipped.
				chara.set_oyatsu_data[ i ].status = 0;
			}
			// コイン減らす
			// 有償コイン優先
			int paidCoin = PlayerData.player.coin_data.paid_coin_count;
			int freeCoin = PlayerData.player.coin_data.free_coin_count;
			if( PlayerData.player.coin_data.paid_coin_count >= chara.gradeDB.coin )
			{
				paidCoin = PlayerData.player.coin_data.paid_coin_count - chara.gradeDB.coin;
			}
			else
			{
				paidCoin = 0;
				freeCoin = PlayerData.player.coin_data.free_coin_count - ( chara.gradeDB.coin - PlayerData.player.coin_data.paid_coin_count );
			}
			this.f_Debug_AddData( new string[] { "coin_data", "paid_coin_count" }, paidCoin );
			this.f_Debug_AddData( new string[] { "coin_data", "free_coin_count" }, freeCoin );

			// デバッグ情報
			var tempCharaInfos = new List<PlayerData.CharacterInfo>();
			tempCharaInfos.Add( chara);
			this.f_Debug_AddClassArray( "character_data", tempCharaInfos.ToArray() ); // キャラ

			// An empty array is sent so that stageFactories still finds the key.
			var debugFactories = new PlayerData.StageFactoryInfo[ 0 ];
			this.f_Debug_AddClassArray( "stage_factory_data", debugFactories );

			base.f_SetDebugData( _send );
		}
	}
	// ================================================================
	// キャラ売却
	//================================================================
	public static string MsgType_Sale { get { return "character/sale"; } }
    public class SendSale : Protocol.BaseSendData
    {
        /// <summary>
        /// All serials go as a single array value under character_seq_num.
        /// </summary>
        public SendSale(int[] _serials) : base(MsgType_Sale)
        {
            this.f_AddData("character_seq_num", _serials);
        }
    }
    public class RecvSale : Protocol.BaseRecvData
    {
        public RecvSale() : base(MsgType_Sale) { }
        /// <summary>
        /// There is no f_ParseContent override here. Every value is read from the reply on access,
        /// and gives 0 when it is absent.
        /// </summary>
        public int sale_coin { get { return this.f_GetValue<int>("sale_coin", 0); } }
        public int sale_medal { get { return this.f_GetValue<int>("sale_medal", 0); } }
        /// <summary>
        /// Reads having_medal, the medal total after the sale.
        /// </summary>
        public int total_medal { get { return this.f_GetValue<int>("having_medal", 0); } }
        public int paid_coin { get { return this.f_GetValue<int>(new string[] { "coin_data", "paid_coin_count" }, 0); } }
        public int free_coin { get { return this.f_GetValue<int>(new string[] { "coin_data", "free_coin_count" }, 0); } }
        public int[] delete_serials { get { return this.f_GetValueArray<int>("sale_character_seq_num"); } }
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            this.f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

            // 売却
            var reqData = _send as ProtocolChara.SendSale;

            int totalCoin = 0;
            int totalMedal = 0;
            var serials = reqData.f_DebugGetDataArray<int>("character_seq_num");
            // Two serials of the same character type each add that type's sale_coin and
            // sale_medal, so the totals grow with the number sold.
            for (int i = 0, imax = serials.Length; i < imax; ++i)
            {
                var chara = PlayerData.f_GetCharacterInfo(serials[i]);
                // レアリティ単位のキャラクター売却情報のため、シリアル単位じゃない
                totalCoin += chara.charaDB.sale_coin;
                totalMedal += chara.charaDB.sale_medal;
            }

            // 所持メダル
            this.f_Debug_AddData("sale_coin", totalCoin);
            this.f_Debug_AddData("sale_medal", totalMedal);
            // having_medal is the player's current medal count plus the medals from the sale.
            this.f_Debug_AddData("having_medal", PlayerData.player.medal + totalMedal);

            // Paid coins stay unchanged and sale coins go to free coins only. For example, free
            // 100 plus a sale of 30 gives 130.
            this.f_Debug_AddData(new string[] { "coin_data", "paid_coin_count" }, PlayerData.player.coin_data.paid_coin_count);
            this.f_Debug_AddData(new string[] { "coin_data", "free_coin_count" }, PlayerData.player.coin_data.free_coin_count + totalCoin);

            // The requested serials are echoed back as delete_serials.
            this.f_Debug_AddData("sale_character_seq_num", serials);

            base.f_SetDebugData(_send);
        }
    }

	//================================================================
	// お気に入り
	//================================================================
	private class FavoriteCharacter
	{
		/// <summary>
		/// Wire shape of one character_favorite_data entry, where favorite_flg is 1 for on and 0
		/// for off.
		/// </summary>
		public int character_seq_num;
		public int favorite_flg;
	}
	public static string MsgType_Favorite { get { return "character/set-favorite"; } }
	public class SendFavorite : Protocol.BaseSendData
	{
		public SendFavorite( int[] _onSerials, int[] _offSerials ) : base( MsgType_Favorite )
		{
			// On entries come first, then off entries. A serial present in both lists yields two
			// entries, and the debug reply leaves it off because the later entry is applied last.
			var serials = new List<FavoriteCharacter>();
			for( int i = 0, imax = _onSerials.Length; i < imax; ++i )
			{
				serials.Add( new FavoriteCharacter { character_seq_num = _onSerials[ i ], favorite_flg = 1 } );
			}
			for( int i = 0, imax = _offSerials.Length; i < imax; ++i )
			{
				serials.Add( new FavoriteCharacter { character_seq_num = _offSerials[ i ], favorite_flg = 0 } );
			}

			this.f_AddClassArray( "character_favorite_data", serials.ToArray() );
		}
	}
	public class RecvFavorite : Protocol.BaseRecvData
	{
		public RecvFavorite() : base( MsgType_Favorite ) { }
		public PlayerData.CharacterInfo[] charaInfos;
		public override void f_ParseContent()
		{
			this.charaInfos = this.f_GetClassArray<PlayerData.CharacterInfo>( "character_data" );
		}

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			var reqData = _send as ProtocolChara.SendFavorite;
			// Reads back the entries written by the SendFavorite constructor.
			var serials = reqData.f_DebugGetClassArray<FavoriteCharacter>( "character_favorite_data" );

			var tempCharaInfos = new List<PlayerData.CharacterInfo>();
			for( int i = 0, imax = serials.Length; i < imax; ++i )
			{
				// The character is used without a null check, so every serial must belong to a
				// known character. Any flag other than 1 counts as off.
				var chara = PlayerData.f_GetCharacterInfo( serials[ i ].character_seq_num );
				chara.favorite = serials[ i ].favorite_flg == 1;
				tempCharaInfos.Add( chara );
			}

			this.f_Debug_AddClassArray( "character_data", tempCharaInfos.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// 図鑑 - キャラ一覧
	//================================================================
	public static string MsgType_LibraryCharacterList { get { return "character/get-dictionary"; } }
	public class SendLibraryCharacterList : Protocol.BaseSendData
	{
		public SendLibraryCharacterList() : base( MsgType_LibraryCharacterList ) { }
	}
	public class RecvLibraryCharacterList : Protocol.BaseRecvData
	{
		public RecvLibraryCharacterList() : base( MsgType_LibraryCharacterList ) { }
		/// <summary>
		/// Re-read from character_dictionary_data on every access.
		/// </summary>
		public PlayerData.LibraryCharacterInfo[] charaInfos { get { return this.f_GetClassArray<PlayerData.LibraryCharacterInfo>( "character_dictionary_data" ); } }

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			var tempInfos = new List<PlayerData.LibraryCharacterInfo>();
			// 全キャラ
			for( int i = 0, imax = CharacterDB.characterTable.Count; i < imax; ++i )
			{
				var newInfo = new PlayerData.LibraryCharacterInfo();
				newInfo.character_id = CharacterDB.characterTable[ i ].character_id;
				// Each entry's time is offset by its index, so the times are distinct and increase
				// in table order.
				newInfo.first_get_time = PlayerData.f_ServerUnixTime() + i;
				tempInfos.Add( newInfo );
			}
			this.f_Debug_AddClassArray( "character_dictionary_data", tempInfos.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	//================================================================
	// 図鑑 - 待ち猫武将一覧
	//================================================================
	public static string MsgType_LibraryMatonekoList { get { return "character/get-matoneko-data"; } }
	public class SendLibraryMatonekoList : Protocol.BaseSendData
	{
		public SendLibraryMatonekoList() : base( MsgType_LibraryMatonekoList ) { }
	}
	public class RecvLibraryMatonekoList : Protocol.BaseRecvData
	{
		public RecvLibraryMatonekoList() : base( MsgType_LibraryMatonekoList ) { }
		public PlayerData.LibraryMatonekoInfo[] matonekoInfos { get { return this.f_GetClassArray<PlayerData.LibraryMatonekoInfo>( "matoneko_data" ); } }

		public override void f_SetDebugData( Protocol.NetworkSendData _send )
		{
			this.f_SetDebugStatus( Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1 );

			var tempInfos = new List<PlayerData.LibraryMatonekoInfo>();
			// 全待ち猫
			for( int i = 0, imax = NekoDB.matonekoTable.Count; i < imax; ++i )
			{
				var newInfo = new PlayerData.LibraryMatonekoInfo();
				newInfo.matoneko_id = NekoDB.matonekoTable[ i ].matoneko_id;
				// Counts run 1, 2, 3 and so on in table order.
				newInfo.matoneko_count = 1 + i;
				newInfo.first_get_time = PlayerData.f_ServerUnixTime() + i;
				tempInfos.Add( newInfo );
			}
			// ボス
			for( int i = 0, imax = NekoDB.matobossTable.Count; i < imax; ++i )
			{
				// Boss entries go into the same list and key, with matoboss_id stored in
				// matoneko_id. Their counts and times restart at 1 and at server time, so they
				// repeat the values of the first matoneko entries.
				var newInfo = new PlayerData.LibraryMatonekoInfo();
				newInfo.matoneko_id = NekoDB.matobossTable[ i ].matoboss_id;
				newInfo.matoneko_count = 1 + i;
				newInfo.first_get_time = PlayerData.f_ServerUnixTime() + i;
				tempInfos.Add( newInfo );
			}
			this.f_Debug_AddClassArray( "matoneko_data", tempInfos.ToArray() );

			base.f_SetDebugData( _send );
		}
	}

	/// <summary>
	/// Maps each message type string to the class used to receive its reply, and does this when the
	/// component wakes.
	/// </summary>
	private void Awake()
	{
		// 受信用のクラスを登録します。
		NetworkManager.f_RegisterMessageType( MsgType_CharaData , typeof( RecvCharaData ) );
		NetworkManager.f_RegisterMessageType( MsgType_EquipItem , typeof( RecvEquipItem ) );
		NetworkManager.f_RegisterMessageType( MsgType_GradeUp, typeof( RecvGradeUp ) );
		NetworkManager.f_RegisterMessageType( MsgType_Sale, typeof( RecvSale ) );
		NetworkManager.f_RegisterMessageType( MsgType_Favorite, typeof( RecvFavorite ) );
		NetworkManager.f_RegisterMessageType( MsgType_LibraryCharacterList, typeof( RecvLibraryCharacterList ) );
		NetworkManager.f_RegisterMessageType( MsgType_LibraryMatonekoList, typeof( RecvLibraryMatonekoList ) );
	}
}
