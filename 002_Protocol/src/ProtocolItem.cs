/*
 * Defines the request and response message pairs for item-related server calls: snack and item
 * lists, spending experience items on characters, the present box and its history, treasure boxes
 * and a library list. Each Send class puts its fields into the post data, either in its
 * constructor or, for SendUseExpItem, just before the body is serialized. Each Recv class reads
 * fields back by key, either on every property access or once in f_ParseContent. Each Recv class
 * also overrides f_SetDebugData to build a successful reply from local tables and PlayerData, and
 * Awake registers every Recv type with NetworkManager under its path.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Itemまわりの通信処理
public class ProtocolItem : MonoBehaviour
{
    /// <summary>
    /// One entry of the item_data array sent when spending experience items; SetUseItemList also
    /// takes these as its dictionary values.
    /// </summary>
    public class UseItem
    {
        public int character_seq_num; // キャラ
        public int item_id; // 使用アイテム
        public int item_count; // 使用数
    }

    // お菓子一覧取得リクエスト
    public class SendOyatsuList : Protocol.BaseSendData
    {
        /// <summary>
        /// A _time of 0 or less leaves last_time out of the request; any positive value is sent
        /// unchanged.
        /// </summary>
        public SendOyatsuList(long _time)
            : base(MsgType_OyatsuList)
        {
            if (_time > 0)
            {
                f_AddData("last_time", _time);
            }
        }
    }

    // お菓子一覧取得レスポンス
    public class RecvOyatsuList : Protocol.BaseRecvData
    {
        public RecvOyatsuList() : base(MsgType_OyatsuList) { }
        /// <summary>
        /// The getter parses "oyatsu_data" again on each access instead of keeping the result,
        /// unlike the classes that fill their properties in f_ParseContent.
        /// </summary>
        public PlayerData.OyatsuInfo[] oyatsuInfos { get { return f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data"); } }
        /// <summary>
        /// Read with no existence check, unlike RecvPresentHistoryList.accessTime, which falls back
        /// to 0 when the key is missing.
        /// </summary>
        public long accessTime { get { return f_GetValue<long>("access_time"); } }

        /// <summary>
        /// The fake reply holds one snack entry per row of ItemDB.oyatsuTable, with random counts
        /// and times, and includes no access_time.
        /// </summary>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            List<PlayerData.OyatsuInfo> tmpList = new List<PlayerData.OyatsuInfo>();
            int tmpUnixTime = (int)PlayerData.f_LocalUnixTime();
            foreach (var i in ItemDB.oyatsuTable)
            {
                // Integer Random.Range excludes its upper bound, so id 210001001 always gets 9999
                // and every other id gets 10 to 9998; both times fall between the fixed lower
                // bound and the current local time minus one.
                tmpList.Add(new PlayerData.OyatsuInfo() { oyatsu_id = i.item_id, oyatsu_count = ((i.item_id == 210001001) ? 9999 : Random.Range(10, 9999)), first_get_time = Random.Range(1449034672, tmpUnixTime), last_update_time = Random.Range(1449034672, tmpUnixTime) });
            }

            f_Debug_AddClassArray("oyatsu_data", tmpList.ToArray());

            // Like every fake reply in this file, the status and data are set before the base call
            // runs.
            base.f_SetDebugData(_send);
        }
    }

    // アイテム一覧取得リクエスト
    public class SendItemList : Protocol.BaseSendData
    {
        /// <summary>
        /// As with the snack list, a _time of 0 or less sends no last_time.
        /// </summary>
        public SendItemList(long _time)
            : base(MsgType_ItemList)
        {
            if (_time > 0)
            {
                f_AddData("last_time", _time);
            }
        }
    }

    // アイテム一覧取得レスポンス
    public class RecvItemList : Protocol.BaseRecvData
    {
        public RecvItemList() : base(MsgType_ItemList) { }
        public PlayerData.ItemInfo[] itemInfos { get { return f_GetClassArray<PlayerData.ItemInfo>("item_data"); } }
        public long accessTime { get { return f_GetValue<long>("access_time"); } }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            List<PlayerData.ItemInfo> tmpList = new List<PlayerData.ItemInfo>();
            int tmpUnixTime = (int)PlayerData.f_LocalUnixTime();
            foreach (var i in ItemDB.consumeTable)
            {   
                // Counts run from 100 to 998, because the upper bound of integer Random.Range is
                // excluded.
                tmpList.Add(new PlayerData.ItemInfo() { item_id = i.item_id, item_count = Random.Range(100, 999), last_update_time = Random.Range(1449034672, tmpUnixTime) });
            }

            f_Debug_AddClassArray("item_data", tmpList.ToArray());

            base.f_SetDebugData(_send);
        }
    }

    // 経験値アイテム使用リクエスト
    public class SendUseExpItem : Protocol.BaseSendData
    {
        /// <summary>
        /// Both SetUseItem and SetUseItemList add entries here; nothing reaches the post data until
        /// f_GetDataPostBinary runs.
        /// </summary>
        List<UseItem> listItems;

        public SendUseExpItem() : base(MsgType_UseExpItem)
        {
            listItems = new List<UseItem>();
        }

        // 使用するアイテムを登録
        public void SetUseItem(int _serial, int _item_id, int _count)
        {
            // Entries are not merged: two calls with the same character and item produce two
            // separate entries.
            listItems.Add(new UseItem() { character_seq_num = _serial, item_id = _item_id, item_count = _count });
        }

        // まとめて登録
        public void SetUseItemList(Dictionary<int, UseItem> _list)
        {
            // The dictionary keys are ignored, and each value is copied into a new UseItem, so
            // later edits to the caller's objects don't change this request.
            foreach(UseItem i in _list.Values)
            {
                listItems.Add(new UseItem() { character_seq_num = i.character_seq_num, item_id = i.item_id, item_count = i.item_count });
            }
        }

        /// <summary>
        /// item_data is added at serialization time, so entries must be registered before this is
        /// called to appear in the body.
        /// </summary>
        public override void f_GetDataPostBinary(out byte[] _postData, out Dictionary<string, string> _dicHeader)
        {
            f_AddClassArray<UseItem>("item_data", listItems.ToArray());

            base.f_GetDataPostBinary(out _postData, out _dicHeader);
        }
    }

    // 経験値アイテム使用レスポンス
    public class RecvUseExpItem : Protocol.BaseRecvData
    {
        public RecvUseExpItem() : base(MsgType_UseExpItem) { }

        /// <summary>
        /// Null until f_ParseContent has run.
        /// </summary>
        public PlayerData.CharacterInfo[] characters{ get; private set; }
        public PlayerData.ItemInfo[] items { get; private set; }

        public override void f_ParseContent()
        {
            characters = f_GetClassArray<PlayerData.CharacterInfo>("character_data");
            items = f_GetClassArray<PlayerData.ItemInfo>("item_data");
        }

        /// <summary>
        /// Simulates the server by reading back the item_data array from the request, lowering item
        /// counts and raising character exp on the objects PlayerData returns, then recomputing
        /// each character's level.
        /// </summary>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // _send must be the SendUseExpItem this reply answers; for any other type sendData is
            // null and the next line throws.
            SendUseExpItem sendData = _send as SendUseExpItem;
            UseItem[] useItems = sendData.f_DebugGetClassArray<UseItem>("item_data");

            // The experience cap depends on the player's level, through that level's
            // max_character_level.
            PlayerDB.LevelTable levelTable = PlayerDB.f_GetLevelTableByLevel(PlayerData.player.level);
            int maxLevel = levelTable.max_character_level;

            // Each item and character is looked up once and then reused, so repeated entries add
            // up on one object; two entries of 3 and 2 for the same item lower its count by 5.
            Dictionary<int, PlayerData.CharacterInfo> dicUseChara = new Dictionary<int, PlayerData.CharacterInfo>();
            Dictionary<int, PlayerData.ItemInfo> dicUseItem = new Dictionary<int, PlayerData.ItemInfo>();

            for(int i = 0; i < useItems.Length; i++)
            {
                UseItem data = useItems[i];

                PlayerData.ItemInfo itemInfo = null;
                PlayerData.CharacterInfo charaInfo = null;
                if (dicUseItem.TryGetValue(data.item_id, out itemInfo) == false){
                    itemInfo = PlayerData.f_GetItemInfo(data.item_id);
                    dicUseItem.Add(data.item_id, itemInfo);
                }
                if (dicUseChara.TryGetValue(data.character_seq_num, out charaInfo) == false){
                    charaInfo = PlayerData.f_GetCharacterInfo(data.character_seq_num);
                    dicUseChara.Add(data.character_seq_num, charaInfo);
                }

                // Row maxLevel + 1 of the character's exp table; its total_exp serves as the
                // ceiling for the clamp below.
                CharacterDB.ExpTable levelTableAct = CharacterDB.f_GetExpTableByTypeLevel(charaInfo.charaDB.exp_type, maxLevel + 1);

                // 個数を減らし、経験値を増やす
                itemInfo.item_count -= data.item_count;
                // Example: with param1 = 100 and a count of 3, the character gains 300 exp.
                charaInfo.exp += itemInfo.consumeDB.param1 * data.item_count; // param1に増やす経験値が入っている。
                // レベルMAXは、除く
                if (charaInfo.exp >= levelTableAct.total_exp)
                {
                    // Example: if that row's total_exp is 5000 and exp reaches 5200, exp becomes
                    // 4999, which keeps the character below that row's level.
                    charaInfo.exp = levelTableAct.total_exp - 1; // レベル最大を超えない様に。
                }
            }
            // キャラクターのレベルを更新
            foreach (int key in dicUseChara.Keys)
            {
                PlayerData.CharacterInfo tmpChara = dicUseChara[key];
                // Each level is worked out once per character, from the total exp left after all
                // entries have been applied.
                CharacterDB.ExpTable tmpLevel = CharacterDB.f_GetExpTableByTypeTotalExp(tmpChara.charaDB.exp_type, tmpChara.exp);

                tmpChara.level = tmpLevel.level;
            }

            // Each character and item that was touched appears once in the reply, with its updated
            // values.
            f_Debug_AddClassArray("character_data", dicUseChara.Values.ToArray());
            f_Debug_AddClassArray("item_data", dicUseItem.Values.ToArray());

            base.f_SetDebugData(_send);
        }
    }

    // プレゼントボックス一覧取得リクエスト
    public class SendPresentList : Protocol.BaseSendData
    {
        /// <summary>
        /// Carries no fields beyond the message type.
        /// </summary>
        public SendPresentList() : base(MsgType_PresentList) { }
    }

    // プレゼントボックス一覧取得レスポンス
    public class RecvPresentList : Protocol.BaseRecvData
    {
        public RecvPresentList() : base(MsgType_PresentList) { }
        public PlayerData.PresentInfo[] presentInfos { get; private set; }
        public override void f_ParseContent()
        {
            // Parsed once here; presentInfos stays null until this runs.
            presentInfos = f_GetClassArray<PlayerData.PresentInfo>("present_box_data");
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            List<PlayerData.PresentInfo> tmpList = new List<PlayerData.PresentInfo>();
            // Builds 25 fake presents whose seq_num and item_count both run from 1 to 25.
            for (int i = 0; i < 25; i++)
            {
                PlayerData.PresentInfo tmpData = new PlayerData.PresentInfo();

                // Ids cycle through four consecutive values: for example i = 5 gives 210001002 and
                // i = 8 gives 210001001.
                tmpData.item_id = (i % 4) + 210001001;
                tmpData.item_count = i + 1;
                tmpData.seq_num = i + 1;
                tmpData.get_date = PlayerData.f_LocalUnixTime() - 1800;
                // Every present was received 30 minutes ago; presents at even indexes expire 30
                // minutes from now, and odd ones get a limit_date of 0.
                tmpData.limit_date = (i % 2 == 0) ? PlayerData.f_LocalUnixTime() + 1800 : 0;
                tmpData.message = "test-";

                tmpList.Add(tmpData);
            }

            f_Debug_AddClassArray("present_box_data", tmpList.ToArray());

            base.f_SetDebugData(_send);
        }
    }

    // プレゼントボックスから受け取るリクエスト
    public class SendGetPresent : Protocol.BaseSendData
    {
        public SendGetPresent(int[] _seqNums) : base(MsgType_GetPresent)
        {
            // The whole array is sent under the single key present_seq_num.
            f_AddData("present_seq_num", _seqNums);
        }
    }

    /// <summary>
    /// Reply to receiving presents, holding the received entries, the remaining box and the player
    /// data they change.
    /// </summary>
    public class RecvGetPresent : Protocol.BaseRecvData
    {
        public class GetPresentInfo
        {
            public int seq_num; // プレゼントボックス通し番号
            public int item_id; // 受け取ったアイテムID
            public int item_count; // 受け取ったアイテム個数
        }

        public RecvGetPresent() : base(MsgType_GetPresent) { }

        /// <summary>
        /// In the fake reply, 0 means success and 1 means failure.
        /// </summary>
        public int result { get { return f_GetValue<int>("result"); } }
        public GetPresentInfo[] getPresentInfos { get; private set; }
        public PlayerData.PresentInfo[] presentInfos { get; private set; }
        public PlayerData.ItemInfo[] itemInfos { get; private set; }
        public PlayerData.OyatsuInfo[] oyatsuInfos { get; private set;}
        public PlayerData.CharacterInfo[] charaInfos { get; private set; }
        public PlayerData.PlayerHeartData heartData { get { return f_GetClass<PlayerData.PlayerHeartData>("heart_data"); } }
        public PlayerData.PlayerCoinData coinData { get { return f_GetClass<PlayerData.PlayerCoinData>("coin_data"); } }
        public PlayerData.PlayerJewelData jewelData { get { return f_GetClass<PlayerData.PlayerJewelData>("jewel_data"); } }
        public PlayerData.PlayerMedalData medalData { get { return f_GetClass<PlayerData.PlayerMedalData>("medal_data"); } }

        public override void f_ParseContent()
        {
            getPresentInfos = f_GetClassArray<GetPresentInfo>("get_present_box_data");
            presentInfos = f_GetClassArray<PlayerData.PresentInfo>("present_box_data");
            itemInfos = f_GetClassArray<PlayerData.ItemInfo>("item_data");
            // oyatsu_data may be missing; an empty array is used then, so callers can loop over it
            // without a null check. The other arrays are read without this check.
            oyatsuInfos = f_IsExist("oyatsu_data") ? f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data") : new PlayerData.OyatsuInfo[]{};
            charaInfos = f_GetClassArray<PlayerData.CharacterInfo>("character_data");
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // Random.Range(0, 100) gives 0 to 99, so values below 80, about 80 percent of calls,
            // succeed.
            int result = (Random.Range(0, 100) < 80) ? 0 : 1;
            f_Debug_AddData("result", result);

            SendGetPresent sendData = _send as SendGetPresent;
            // The seq numbers are read back from the request, so _send must be a SendGetPresent.
            int[] seqNums = sendData.f_DebugGetData<int[]>("present_seq_num");

            List<GetPresentInfo> tmpGetList = new List<GetPresentInfo>();

            // A copy is used so that removing received presents doesn't change
            // PlayerData.dicPresent; the entries still point to the same PresentInfo objects.
            Dictionary<int,PlayerData.PresentInfo> tmpDicPresents = new Dictionary<int, PlayerData.PresentInfo>(PlayerData.dicPresent);

            // A failed receive (result 1) takes nothing: it lists no received items and leaves the
            // box as it is.
            for (int i = 0; i < seqNums.Length && result == 0; i++ )
            {
                PlayerData.PresentInfo tmpInfo = null;

                // Unknown seq numbers are skipped, and a number sent twice is taken only once,
                // because the first match removes it.
                if (tmpDicPresents.TryGetValue(seqNums[i], out tmpInfo ) == true)
                {
                    tmpDicPresents.Remove(seqNums[i]);

                    GetPresentInfo tmpGetPresentInfo = new GetPresentInfo();

                    tmpGetPresentInfo.item_id = tmpInfo.item_id;
                    tmpGetPresentInfo.item_count = tmpInfo.item_count;
                    tmpGetPresentInfo.seq_num = tmpInfo.seq_num;

                    tmpGetList.Add(tmpGetPresentInfo);
                }
            }

            // データを同じアイテムはまとめる
            List<PlayerData.ItemInfo> tmpItemList = new List<PlayerData.ItemInfo>();
            List<PlayerData.OyatsuInfo> tmpOyatsuList = new List<PlayerData.OyatsuInfo>();
            // Counts go onto the objects PlayerData returns, so two presents of the same item both
            // add to one object, and the list holds that object once per present.
            for (int i = 0; i < tmpGetList.Count; i++)
            {
                // Snacks come back as snack data, as the item data holds only the other items.
                if (ItemDB.f_GetItemById(tmpGetList[i].item_id).type == (int)ItemDB.ItemType.Oyatsu)
                {
                    // When the player has no entry for this snack, a new one starts at a count of
                    // 0 and gets the received amount.
                    PlayerData.OyatsuInfo tmpOyatsu = PlayerData.f_GetOyatsuInfo(tmpGetList[i].item_id) ?? new PlayerData.OyatsuInfo { oyatsu_id = tmpGetList[i].item_id };
                    tmpOyatsu.oyatsu_count += tmpGetList[i].item_count;
                    tmpOyatsuList.Add(tmpOyatsu);
                    continue;
                }

                // Null when the player owns none of this item; the new entry then carries only the
                // received count and no update time.
                PlayerData.ItemInfo tmpInfo = PlayerData.f_GetItemInfo(tmpGetList[i].item_id);

                if (tmpInfo != null)
                {
                    tmpInfo.item_count += tmpGetList[i].item_count;
                }
                else
                {
                    tmpInfo = new PlayerData.ItemInfo();

                    tmpInfo.item_id = tmpGetList[i].item_id;
                    tmpInfo.item_count = tmpGetList[i].item_count;
                }

                tmpItemList.Add(tmpInfo);
            }

            // This list stays empty, so the fake reply never returns characters.
            List<PlayerData.CharacterInfo> tmpGetCharaList = new List<PlayerData.CharacterInfo>();
            
            f_Debug_AddClassArray("get_present_box_data", tmpGetList.ToArray());

            // The presents left after removal form the new box contents.
            List<PlayerData.PresentInfo> tmpPresentInfo = new List<PlayerData.PresentInfo>(tmpDicPresents.Values);
            f_Debug_AddClassArray("present_box_data", tmpPresentInfo.ToArray());
        
            f_Debug_AddClassArray("item_data", tmpItemList.ToArray() );
            f_Debug_AddClassArray("oyatsu_data", tmpOyatsuList.ToArray());
            f_Debug_AddClassArray("character_data", tmpGetCharaList.ToArray());
            // The reply replaces the player's heart, coin, jewel and medal data; the mock returns them unchanged.
            f_Debug_AddClass("heart_data", PlayerData.player.heart_data);
            f_Debug_AddClass("coin_data", PlayerData.player.coin_data);
            f_Debug_AddClass("jewel_data", PlayerData.player.jewel_data);
            f_Debug_AddClass("medal_data", PlayerData.player.medal_data);

            base.f_SetDebugData(_send);
        }
    }

    // プレゼントボックス履歴一覧取得リクエスト
    public class SendPresentHistoryList : Protocol.BaseSendData
    {
        /// <summary>
        /// last_time is always sent, even when 0, unlike the snack and item list requests.
        /// </summary>
        public SendPresentHistoryList(long _time) : base(MsgType_PresentHistoryList)
        {
            f_AddData("last_time", _time);
        }
    }

    public class RecvPresentHistoryList : Protocol.BaseRecvData
    {
        public RecvPresentHistoryList() : base(MsgType_PresentHistoryList) { }
        /// <summary>
        /// Returns 0 when access_time is missing from the reply.
        /// </summary>
        public long accessTime { get { return (f_IsExist("access_time")) ? f_GetValue<long>("access_time") : 0; } }
        public PlayerData.PresentInfo[] presentHistoryInfos { get; private set; }
        public override void f_ParseContent()
        {
            presentHistoryInfos = f_GetClassArray<PlayerData.PresentInfo>("present_box_data");
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            List<PlayerData.PresentInfo> tmpList = new List<PlayerData.PresentInfo>();
            for (int i = 0; i < 30; i++ )
            {
                PlayerData.PresentInfo tmpData = new PlayerData.PresentInfo();

                // Example: i = 0 gives 210001001, i = 1 gives 210002002 and i = 4 gives 210005001.
                tmpData.item_id = 210000000 + ((i + 1) * 1000) + ((i % 4) + 1);
                tmpData.item_count = i + 1;
                tmpData.seq_num = i + 1;
                tmpData.message = "test-";

                tmpList.Add(tmpData);
            }

            f_Debug_AddClassArray("present_box_data", tmpList.ToArray());

            base.f_SetDebugData(_send);
        }

    }

    // 宝箱受取リクエスト
    public class SendGetTreasureBox : Protocol.BaseSendData
    {
        /// <summary>
        /// Sets the base class's checkDate flag to false; no other request in this file changes it.
        /// </summary>
        public SendGetTreasureBox() : base(MsgType_GetTreasureBox)
        {
            checkDate = false;
        }
    }

    // 宝箱受け取りレスポンス
    public class RecvGetTreasureBox : Protocol.BaseRecvData
    {
        // 開けた宝箱内容
        public class TreasureBoxData
        {
            public int item_id;
            public int item_count;
        }

        public RecvGetTreasureBox() : base(MsgType_GetTreasureBox) { }

        // 受け取る事ができたか
        public int isAccept { get { return f_GetValue<int>("is_accept"); } }
        // 宝箱を空けたユーザーID
        public string openUserID { get { return f_GetValue<string>("open_user_id"); } }
        // 宝箱を空けたユーザー名
        public string userName { get { return f_GetValue<string>("user_name"); } }
        // 宝箱を空けたユーザーのプロフ設定キャラ
        public int profileCharacterID { get { return f_GetValue<int>("profile_character_id"); } }
        // 宝箱を開けたユーザーにいいねを送る事可能かどうか（0：不可、1：可能)
        public int enableSendGood { get { return f_GetValue<int>("enable_send_good"); } }
        // 宝箱の内容。宝箱を受け取れた時のみ存在
        public TreasureBoxData treasureBoxData { get { return f_GetClass<TreasureBoxData>("treasure_box_data"); } }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // Random.Range(0, 10000) % 10 is the last digit of 0 to 9999, and only 8 or 9 pass, so
            // about 20 percent of calls are accepted.
            bool tmpAccept = (Random.Range(0, 10000) % 10) > 7;
            if (tmpAccept) // 受取OK
            {
                f_Debug_AddData("is_accept", 1);
                f_Debug_AddData("open_user_id", "a-123456");
                f_Debug_AddData("user_name", "sampleuser");
                f_Debug_AddData("profile_character_id", 110001003);
                // Random.Range(0, 10000) % 2 gives 0 or 1 with about equal odds.
                f_Debug_AddData("enable_send_good", Random.Range(0, 10000) % 2);

                TreasureBoxData tmpBox = new TreasureBoxData();
                tmpBox.item_id = 210001001;
                tmpBox.item_count = 1;
                f_Debug_AddClass("treasure_box_data", tmpBox);
            }
            else // 受取NG
            {
                // A refusal sets only is_accept, so the other getters read keys that the fake
                // reply doesn't contain.
                f_Debug_AddData("is_accept", 0);
            }

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// Request for the library list; last_time is always sent, even when 0.
    /// </summary>
    public class SendLibraryMarunekoList : Protocol.BaseSendData
    {
        public SendLibraryMarunekoList(long _lastTime) : base(MsgType_LibraryMarunekoList)
        {
            f_AddData("last_time", _lastTime);
        }
    }

    /// <summary>
    /// Reply to the library request: an access time and one entry per library item.
    /// </summary>
    public class RecvLibraryMarunekoList : Protocol.BaseRecvData
    {
        public RecvLibraryMarunekoList() : base(MsgType_LibraryMarunekoList) { }

        public long accessTime { get { return f_GetValue<long>("access_time"); } }
        public PlayerData.LibraryMarunekoInfo[] marunekoInfos { get; private set; }

        public override void f_ParseContent()
        {
            marunekoInfos = f_GetClassArray<PlayerData.LibraryMarunekoInfo>("maruneko_data");
        }

        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            // This fake reply sets access_time from server time; the snack and item list fake
            // replies leave it out.
            f_Debug_AddData("access_time", PlayerData.f_ServerUnixTime());

            List<PlayerData.LibraryMarunekoInfo> tmpList = new List<PlayerData.LibraryMarunekoInfo>();
            for(int i = 0; i < NekoDB.marunekoTable.Count; i++)
            {
                PlayerData.LibraryMarunekoInfo tmpItem = new PlayerData.LibraryMarunekoInfo();
                tmpItem.maruneko_id = NekoDB.marunekoTable[i].maruneko_id;
                // Counts alternate 1, 2, 1, and so on, and each first_get_time is one second later
                // than the one before, starting from the current server time.
                tmpItem.maruneko_count = 1 + (i % 2);
                tmpItem.first_get_time = PlayerData.f_ServerUnixTime() + i;

                tmpList.Add(tmpItem);
            }

            f_Debug_AddClassArray<PlayerData.LibraryMarunekoInfo>("maruneko_data", tmpList.ToArray());

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// Maps each message path to its Recv type, so NetworkManager can match replies on these paths
    /// to the classes in this file.
    /// </summary>
    private void Awake()
    {
        NetworkManager.f_RegisterMessageType(MsgType_OyatsuList, typeof(RecvOyatsuList));
        NetworkManager.f_RegisterMessageType(MsgType_ItemList, typeof(RecvItemList));
        NetworkManager.f_RegisterMessageType(MsgType_UseExpItem, typeof(RecvUseExpItem));
        NetworkManager.f_RegisterMessageType(MsgType_PresentList, typeof(RecvPresentList));
        NetworkManager.f_RegisterMessageType(MsgType_GetPresent, typeof(RecvGetPresent));
        NetworkManager.f_RegisterMessageType(MsgType_PresentHistoryList, typeof(RecvPresentHistoryList));
        NetworkManager.f_RegisterMessageType(MsgType_GetTreasureBox, typeof(RecvGetTreasureBox));
        NetworkManager.f_RegisterMessageType(MsgType_LibraryMarunekoList, typeof(RecvLibraryMarunekoList));
    }

    /// <summary>
    /// Each path is both the message type given to the base constructors and the key used for
    /// registration in Awake.
    /// </summary>
    public static string MsgType_OyatsuList { get { return "item/get-oyatsu-data"; } }
    public static string MsgType_ItemList { get { return "item/get-item-data"; } }
    public static string MsgType_UseExpItem { get { return "item/use-character-exp-ticket"; } }
    public static string MsgType_PresentList { get { return "item/get-present-box-data"; } }
    public static string MsgType_GetPresent { get { return "item/get-present-box"; } }
    public static string MsgType_PresentHistoryList { get { return "item/get-lost-present-box-data"; } }
    public static string MsgType_GetTreasureBox { get { return "item/get-treasure-box-data"; } }
    public static string MsgType_LibraryMarunekoList { get { return "item/get-maruneko-data"; } }
}
