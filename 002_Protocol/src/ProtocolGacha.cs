/*
 * Defines the client side of three gacha requests: listing gachas, fetching one gacha's detail,
 * and playing one. Each request has a send class that packs its fields and a receive class that
 * unpacks the response. Awake registers each message type string with its receive class. Each
 * receive class fills its typed properties in f_ParseContent, and its f_SetDebugData builds a
 * canned response under the same keys f_ParseContent reads. The static playGachaID is written by
 * SendGachaPlay and read back by RecvGachaPlay, linking a play result to the request that caused
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
public class ProtocolGacha : MonoBehaviour
{
	/// <summary>
	/// Copied into mockServer by every send constructor here; with it false, none of these requests
	/// sets that flag.
	/// </summary>
	private const bool GACHA_MOCK = false;

	private void Awake()
	{
		// Each call pairs a type string with the receive class used for that message, so the
		// string and class must match the ones passed to the base constructors below.
		NetworkManager.f_RegisterMessageType( MsgType_GachaList, typeof( RecvGachaList ) );
		NetworkManager.f_RegisterMessageType( MsgType_GachaDetail, typeof( RecvGachaDetail ) );
		NetworkManager.f_RegisterMessageType( MsgType_GachaPlay, typeof( RecvGachaPlay ) );
	}

        //
        // GachaList
        //
	public static string MsgType_GachaList { get { return "gacha/list"; } }
	/// <summary>
	/// Carries nothing beyond the message type; a list request sends no other fields.
	/// </summary>
	public class SendGachaList : Protocol.BaseSendData
	{
		public SendGachaList() : base( MsgType_GachaList )
		{
			mockServer = GACHA_MOCK;
		}
	}
	public class RecvGachaList : Protocol.BaseRecvData
	{
		public RecvGachaList() : base( MsgType_GachaList ) { }

		public long expire_time {
			// Defaults to 0 when next_update_time is absent from the response.
			get { return f_GetValue<long>( "next_update_time", 0 ); }
		}

		public GameData.GachaInfo[] gachaInfos { get; private set; }

        public override void f_ParseContent() {
            // Unlike the detail response, there is no fallback here, so gachaInfos is whatever
            // f_GetClassArray returns for gacha_data.
            gachaInfos = f_GetClassArray<GameData.GachaInfo>("gacha_data");
        }

        /// <summary>
        /// Builds a successful list response in memory, with a refresh time taken from the server
        /// clock and seven sample gachas.
        /// </summary>
        public override void f_SetDebugData(Protocol.NetworkSendData _send) {
            this.f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

            long time = PlayerData.f_ServerUnixTime();
            long end_time = time + 90; // 終了時間は90秒後。
            // The same value is used for the response's next_update_time and the third entry's
            // end_time, so in this data that gacha ends exactly when the list is due to refresh.
            this.f_Debug_AddData<long>("next_update_time", end_time);

            List<GameData.GachaInfo> infos = new List<GameData.GachaInfo>();
            // The samples have distinct gacha_id values and ascending sort_no from 10 to 42. Only
            // the price_type 3 entries carry a nonzero ticket_id, and only the sample with
            // vip_level 5 has max_count 1.
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 100100001,
                description = "小判ガチャ",
                price_type = 1,
                price = 15000,
                ticket_id = 0,
                vip_level = 0,
                max_count = 10,
                message_one = "",
                message_max = "<Color=Yellow>★２</Color>以上おやつ<Color=Yellow>１</Color>個確定！",
                end_time = 0,
                sort_no = 10,
            });
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 200100001,
                description = "ダイヤガチャ",
                price_type = 2,
                price = 50,
                ticket_id = 0,
                vip_level = 0,
                max_count = 10,
                message_one = "<Color=Yellow>★２</Color>以上確定！",
                message_max = "<Color=Yellow>★１</Color>たまねこ\n<Color=Yellow>１</Color>体おまけ！",
                end_time = 0,
                sort_no = 20,
            });
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 200200001,
                description = "めっさつガチャ",
                price_type = 2,
                price = 50,
                ticket_id = 0,
                vip_level = 0,
                max_count = 10,
                message_one = "<Color=Yellow>★２</Color>以上確定！",
                message_max = "<Color=Yellow>★１</Color>たまねこ\n<Color=Yellow>１</Color>体めっさつ！",
                end_time = end_time, // 終了時間で一定時間後に切れる。
                sort_no = 21,
            });
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 210100001,
                description = "VIPガチャ",
                price_type = 2,
                price = 1000,
                ticket_id = 0,
                vip_level = 5,
                max_count = 1,
                message_one = "<Color=Yellow>★３</Color>以上確定！",
                message_max = "",
                end_time = 0,
                sort_no = 30,
            });
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 300100001,
                description = "チケットガチャ１",
                price_type = 3,
                price = 1,
                ticket_id = 230000001,
                vip_level = 0,
                max_count = 10,
                message_one = "",
                message_max = "",
                end_time = 0,
                sort_no = 40,
            });
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 300100002,
                description = "チケットガチャ２",
                price_type = 3,
                price = 1,
                ticket_id = 230000002,
                vip_level = 0,
                max_count = 10,
                message_one = "",
                message_max = "",
                end_time = 0,
                sort_no = 41,
            });
            infos.Add(new GameData.GachaInfo
            {
                gacha_id = 300100003,
                description = "チケットガチャ",
                price_type = 3,
                price = 1,
                ticket_id = 230000003,
                vip_level = 0,
                max_count = 10,
                message_one = "",
                message_max = "",
                end_time = 0,
                sort_no = 42,
            });
            // Stored under gacha_data, the key f_ParseContent reads, so parsing this debug data
            // fills gachaInfos with these seven entries.
            this.f_Debug_AddClassArray<GameData.GachaInfo>("gacha_data", infos.ToArray());

            // Runs after every key has been added, handing the request on to the base class.
            base.f_SetDebugData(_send);
        }
	}

	//
	// GachaDetail
	//
	public static string MsgType_GachaDetail { get { return "gacha/detail"; } }
	public class SendGachaDetail : Protocol.BaseSendData
	{
		public SendGachaDetail( int _gacha_id ) : base( MsgType_GachaDetail )
		{
			mockServer = GACHA_MOCK;
			// Only gacha_id is sent; the debug response reads it back from the same key.
			f_AddData<int>( "gacha_id", _gacha_id );
		}
	}
	public class RecvGachaDetail : Protocol.BaseRecvData
	{
		public RecvGachaDetail() : base( MsgType_GachaDetail ) { }

		public int gachaID {
			get { return f_GetValue<int>( "gacha_id", 0 ); }
		}

        public GameData.GachaDetailTamaneko[] tamanekoDetails { get; private set; }
        public GameData.GachaDetailOyatsu[] oyatsuDetails { get; private set; }
        public GameData.GachaDetailWeight[] weightDetails { get; private set; }
        public GameData.GachaDetailTamaneko[] tamanekoDetailsBonus { get; private set; }
        public GameData.GachaDetailOyatsu[] oyatsuDetailsBonus { get; private set; }
        public GameData.GachaDetailWeight[] weightDetailsBonus { get; private set; }

        /// <summary>
        /// Each bonus array falls back to its normal key when its own key yields null, so a
        /// response without bonus data shows the normal lineup for both. The debug data below fills
        /// only character_data, oyatsu_data and group_weight, so all three bonus arrays come from
        /// those.
        /// </summary>
        public override void f_ParseContent() {
            tamanekoDetails = f_GetClassArray<GameData.GachaDetailTamaneko>("character_data");
            oyatsuDetails = f_GetClassArray<GameData.GachaDetailOyatsu>("oyatsu_data");
            weightDetails = f_GetClassArray<GameData.GachaDetailWeight>("group_weight");

            tamanekoDetailsBonus = f_GetClassArray<GameData.GachaDetailTamaneko>("character_bonus_data");
            oyatsuDetailsBonus = f_GetClassArray<GameData.GachaDetailOyatsu>("oyatsu_bonus_data");
            weightDetailsBonus = f_GetClassArray<GameData.GachaDetailWeight>("group_bonus_weight");
            if(tamanekoDetailsBonus == null) {
                tamanekoDetailsBonus = f_GetClassArray<GameData.GachaDetailTamaneko>("character_data");
            }
            if(oyatsuDetailsBonus == null) {
                oyatsuDetailsBonus = f_GetClassArray<GameData.GachaDetailOyatsu>("oyatsu_data");
            }
            if(weightDetailsBonus == null) {
                weightDetailsBonus = f_GetClassArray<GameData.GachaDetailWeight>("group_weight");
            }
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send) {
            this.f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

            ProtocolGacha.SendGachaDetail send = _send as ProtocolGacha.SendGachaDetail;
            // Reads gacha_id back from the request so the debug response echoes the id that was
            // asked for.
            int gacha_id = send.f_DebugGetData<int>("gacha_id");
            this.f_Debug_AddData<int>("gacha_id", gacha_id);

            // GachaDetailTamaneko
            int level = UnityEngine.Random.Range(1, 5);
            // level comes from the int form of Random.Range, which excludes its upper bound, so it
            // is 1 to 4. With level 1 every character id passes the modulo filter; with level 2
            // only even ids pass, so 10 and 12 are kept but 11 is not.
            List<GameData.GachaDetailTamaneko> tamanekoDetails = new List<GameData.GachaDetailTamaneko>();
            foreach (CharacterDB.Character ch in CharacterDB.characterTable) {
                if (ch.character_id % level == 0) {
                    tamanekoDetails.Add(new GameData.GachaDetailTamaneko {
                        character_id = ch.character_id,
                        level = level,
                    });
                }
            }
            this.f_Debug_AddClassArray<GameData.GachaDetailTamaneko>("character_data", tamanekoDetails.ToArray());

            // GachaDetailOyatsu
            List<GameData.GachaDetailOyatsu> oyatsuDetails = new List<GameData.GachaDetailOyatsu>();
            foreach (ItemDB.Oyatsu oy in ItemDB.oyatsuTable) {
                // The same level filters snacks, so both lists thin out together. Each kept snack
                // gets a count from 1 to 99.
                if (oy.item_id % level == 0) {
                    oyatsuDetails.Add(new GameData.GachaDetailOyatsu {
                        oyatsu_id = oy.item_id,
                        oyatsu_count = Random.Range(1, 100),
                    });
                }
            }
            this.f_Debug_AddClassArray<GameData.GachaDetailOyatsu>("oyatsu_data", oyatsuDetails.ToArray());

            // GachaDetailWeight
            List<GameData.GachaDetailWeight> weightDetails = new List<GameData.GachaDetailWeight>();
            // Two types, each with rarities 1 to 3, whose weights shrink as rarity rises. Rare 1
            // draws 100 to 499 and rare 3 draws 0 to 4, so a rare 3 weight can be 0.
            weightDetails.Add(new GameData.GachaDetailWeight { type = 1, rare = 1, weight = Random.Range(100, 500) });
            weightDetails.Add(new GameData.GachaDetailWeight { type = 1, rare = 2, weight = Random.Range(10, 50) });
            weightDetails.Add(new GameData.GachaDetailWeight { type = 1, rare = 3, weight = Random.Range(0, 5) });
            weightDetails.Add(new GameData.GachaDetailWeight { type = 2, rare = 1, weight = Random.Range(100, 500) });
            weightDetails.Add(new GameData.GachaDetailWeight { type = 2, rare = 2, weight = Random.Range(10, 50) });
            weightDetails.Add(new GameData.GachaDetailWeight { type = 2, rare = 3, weight = Random.Range(0, 5) });
            // The bonus keys are never added, so f_ParseContent fills the bonus arrays from these
            // normal keys.
            this.f_Debug_AddClassArray<GameData.GachaDetailWeight>("group_weight", weightDetails.ToArray());

            base.f_SetDebugData(_send);
        }
	}

	//
	// GachaPlay
	//
  public static int playGachaID = 0;

    /// <summary>
    /// One result of a play, parsed from prize_data or bonus_data. type, id, count and first come
    /// from the response, while isBonus is set by the client after parsing.
    /// </summary>
    public class GachaPrize {
      public int type; // 1:Character,2:Oyatsu
      public int id;
      public int count;
      public int first;
      // ボーナスガチャで出たかどうか、表示制御する。サーバーの担当じゃない。
      public bool isBonus { get; set; }

      // 新規判定
      public bool isNew {
        // Only a first value of exactly 1 counts as new; 0 or any other value does not.
        get { return first == 1;  }
      }

      // キャラ判定
      public bool isChara {
        // Only type 1 counts as a character; type 2 and any other value do not.
        get { return type == 1; }
      }
    }

	public static string MsgType_GachaPlay { get { return "gacha/play"; } }
	public class SendGachaPlay : Protocol.BaseSendData
	{
        /// <summary>
        /// The current jewel and coin balances are read from PlayerData when the request is
        /// constructed, not when it is sent.
        /// </summary>
        public SendGachaPlay(int _gacha_id, int _count) : base( MsgType_GachaPlay ) {
            mockServer = GACHA_MOCK;
            f_AddData<int>( "gacha_id", _gacha_id );
            f_AddData<int>( "gacha_count", _count );
            f_AddData<int>( "jewel_count", PlayerData.player.jewel );
            f_AddData<int>( "coin_count", PlayerData.player.coin );

            // playGachaID is static and shared, so the last SendGachaPlay constructed wins. If two
            // plays are built before the first response arrives, the first result will report the
            // second id.
            playGachaID = _gacha_id;
        }
        public SendGachaPlay(int _gacha_id, int _count, int _ticket_id, int _ticket_count) : base( MsgType_GachaPlay ) {
            mockServer = GACHA_MOCK;
            f_AddData<int>( "gacha_id", _gacha_id );
            f_AddData<int>( "gacha_count", _count );
            f_AddData<int>( "jewel_count", PlayerData.player.jewel );
            f_AddData<int>( "coin_count", PlayerData.player.coin );
            f_AddData<int>( "ticket_id", _ticket_id );
            // Same fields as the two-argument form, plus ticket_id and ticket_count.
            f_AddData<int>( "ticket_count", _ticket_count );

            playGachaID = _gacha_id;
        }
	}
	/// <summary>
	/// Holds the updated coin, jewel and inventory data together with the drawn results, keeping
	/// bonus results in a separate array from normal prizes.
	/// </summary>
	public class RecvGachaPlay : Protocol.BaseRecvData
	{
		public RecvGachaPlay() : base( MsgType_GachaPlay ) { }

    // ResultGachaScene.Action_GachaPlayで必要なのでProtocolGacha.playGachaIDへアクセスすべくプロパティを追加
    public int gachaID {
      // Not taken from the response: it returns the static id of the most recently constructed
      // play request.
      get { return ProtocolGacha.playGachaID; }
    }

    public PlayerData.PlayerCoinData coinData { get; private set; }
    public PlayerData.PlayerJewelData jewelData { get; private set; }
    public PlayerData.ItemInfo[] itemInfos { get; private set; }
    public GachaPrize[] prize { get; private set; }
    public GachaPrize[] bonus { get; private set; }
    public PlayerData.CharacterInfo[] charaInfos { get; private set; }
    public PlayerData.OyatsuInfo[] oyatsuInfos { get; private set; }

    public override void f_ParseContent() {
      coinData = f_GetClass<PlayerData.PlayerCoinData>("coin_data");
      jewelData = f_GetClass<PlayerData.PlayerJewelData>("jewel_data");
      itemInfos = f_GetClassArray<PlayerData.ItemInfo>("item_data");
      prize = f_GetClassArray<GachaPrize>("prize_data");
      bonus = f_GetClassArray<GachaPrize>("bonus_data");
      charaInfos = f_GetClassArray<PlayerData.CharacterInfo>("chara_data");
      oyatsuInfos = f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data");

      // The response carries no isBonus, so it is stamped here after parsing: false for every
      // prize entry and true for every bonus entry. A later merged list can then still tell them
      // apart. Null arrays are skipped.
      if(prize != null) {
        for(int i = 0; i < prize.Length; i++) {
            prize[i].isBonus = false;
        }
      }
      if(bonus != null) {
        for(int i = 0; i < bonus.Length; i++) {
            bonus[i].isBonus = true;
        }
      }
    }

        public override void f_SetDebugData(Protocol.NetworkSendData _send) {
            this.f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success, -1);

            ProtocolGacha.SendGachaPlay send = _send as ProtocolGacha.SendGachaPlay;
            // gacha_count from the request decides how many prizes are drawn and whether a bonus
            // is added.
            int count = send.f_DebugGetData<int>("gacha_count");

            // Coin and jewel data echo the player's current values unchanged, and the item,
            // character and snack arrays are sent empty.
            this.f_Debug_AddClass<PlayerData.PlayerCoinData>("coin_data", PlayerData.player.coin_data);
            this.f_Debug_AddClass<PlayerData.PlayerJewelData>("jewel_data", PlayerData.player.jewel_data);
            List<PlayerData.ItemInfo> itemInfos = new List<PlayerData.ItemInfo>();
            this.f_Debug_AddClassArray<PlayerData.ItemInfo>("item_data", itemInfos.ToArray());

            // ガチャ結果
            int charaCount = CharacterDB.characterTable.Count;
            int oyatsuCount = ItemDB.oyatsuTable.Count;
            int maxCount = charaCount + oyatsuCount;
            List<GachaPrize> prize = new List<GachaPrize>();
            for (int i = 0; i < count; i++) {
                // rand treats both tables as one range. With 3 characters and 2 snacks, maxCount
                // is 5: rand 0 to 2 picks the character at index rand, and rand 3 or 4 picks the
                // snack at index rand minus 3.
                int rand = UnityEngine.Random.Range(0, maxCount);
                if (rand < charaCount) {
                    // A character always comes with count 1, and first is 0 or 1 at random, so
                    // isNew varies from draw to draw.
                    prize.Add(new GachaPrize {
                        type = 1,
                        id = CharacterDB.characterTable[rand].character_id,
                        count = 1,
                        first = UnityEngine.Random.Range(0,2),
                    });
                } else if (rand - charaCount < oyatsuCount) {
                    // Snacks get a count from 1 to 9 and are never marked new.
                    prize.Add(new GachaPrize {
                        type = 2,
                        id = ItemDB.oyatsuTable[rand - charaCount].item_id,
                        count = UnityEngine.Random.Range(1, 10),
                        first = 0,
                    });
                } else {
                    prize.Add(new GachaPrize {
                        type = 2,
                        id = ItemDB.oyatsuTable[0].item_id,
                        count = UnityEngine.Random.Range(1, 10),
                        first = 0,
                    });
                }
            }
            this.f_Debug_AddClassArray<GachaPrize>("prize_data", prize.ToArray());

            // 10連ボーナス
            List<GachaPrize> bonus = new List<GachaPrize>();
            // A count of 10 or more adds exactly one extra result, drawn the same way but with
            // first fixed at 0. Below 10 the bonus list stays empty.
            if (count >= 10) {
                int rand = UnityEngine.Random.Range(0, maxCount);
                if (rand < charaCount) {
                    bonus.Add(new GachaPrize {
                        type = 1,
                        id = CharacterDB.characterTable[rand].character_id,
                        count = 1,
                        first = 0,
                    });
                } else if (rand - charaCount < oyatsuCount) {
                    bonus.Add(new GachaPrize {
                        type = 2,
                        id = ItemDB.oyatsuTable[rand - charaCount].item_id,
                        count = UnityEngine.Random.Range(1, 10),
                        first = 0,
                    });
                } else {
                    bonus.Add(new GachaPrize {
                        type = 2,
                        id = ItemDB.oyatsuTable[0].item_id,
                        count = UnityEngine.Random.Range(1, 10),
                        first = 0,
                    });
                }
            }
            // Sent even when empty, so f_ParseContent receives an empty bonus array and its
            // isBonus loop does nothing.
            this.f_Debug_AddClassArray<GachaPrize>("bonus_data", bonus.ToArray());

            List<PlayerData.CharacterInfo> charaInfos = new List<PlayerData.CharacterInfo>();
            this.f_Debug_AddClassArray<PlayerData.CharacterInfo>("chara_data", charaInfos.ToArray());

            List<PlayerData.OyatsuInfo> oyatsuInfos = new List<PlayerData.OyatsuInfo>();
            this.f_Debug_AddClassArray<PlayerData.OyatsuInfo>("oyatsu_data", oyatsuInfos.ToArray());

            // Runs last, once every key the parser reads is in place.
            base.f_SetDebugData(_send);
		}
	}
}
