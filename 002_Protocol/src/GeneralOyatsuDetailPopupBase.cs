/*
 * Shows an oyatsu item's details in a popup with two tabs. One tab lists characters that could
 * take the item into an empty grade slot, and the other lists stages where it can still be
 * obtained. OpenOyatsu stores the item id, resets the toggles to the character tab and fills in
 * the header. Open restores the HUD settings for the remembered tab and calls SetUI, which
 * rebuilds both lists and their scroll views. Character rows read their data back through
 * GetLocalChara.
 */
using UnityEngine;
using System;
using Extra.UI;
using System.Collections.Generic;
using System.Linq;

public class GeneralOyatsuDetailPopupBase : PopupBase
{
    #region --- インスペクターパブリック値 ---

    [UnityEngine.Header("Widgets")]
    public PopupWindow window;                                          // 親となるウィンドウ.

    [UnityEngine.Header("Dialogs")]
    public DialogBackdrop backdrop;                                    // 背景ダイアログ

    [UnityEngine.Header("Extends")]
    public UnityEngine.Events.UnityEvent OnClickLeftButton;             // ボタンを押した際に拡張で呼び出されるイベント.
    public UnityEngine.Events.UnityEvent OnClickCenterButton;           // ボタンを押した際に拡張で呼び出されるイベント.
    public UnityEngine.Events.UnityEvent OnClickRightButton;            // ボタンを押した際に拡張で呼び出されるイベント.

    public bool isRoot;                                                 // フッターを非表示にするかどうか.
    public LayoutElementEco element;
    public ItemScrollView tabCharaOyatsuItemScrollView;
    public UnityEngine.UI.Toggle charaToggle;
    public ItemScrollView tabStageOyatsuItemScrollView;
    public UnityEngine.UI.Toggle stageToggle;
    public WidgetAccessor widgets;

    #endregion --- インスペクターパブリック値 ---

    /// <summary>
    /// キャラクターリスト.
    /// </summary>
    private List<PlayerData.CharacterInfo> listCharacter;

    /// <summary>
    /// おやつを装備できるキャラクターリスト.
    /// </summary>
    private List<PlayerData.CharacterInfo> localCharaList = new List<PlayerData.CharacterInfo>();
    /// <summary>
    /// Holds the last character looked up in SetUI's loop and is used only there.
    /// </summary>
    private PlayerData.CharacterInfo charaInfo;
    private PlayerData.OyatsuInfo oyatsuInfo;

    /// <summary>
    /// ソートタイプ.
    /// </summary>
    private UtilSort.CharacterSortType sortType;

    /// <summary>
    /// ItemID
    /// </summary>
    public int itemID = 0;

    /// <summary>
    /// タブ番号.
    /// </summary>
    private int _tabNum;

    /// <summary>
    /// 取れるステージのリスト.
    /// </summary>
    private List<int> getStageList = new List<int>();

    /// <summary>
    /// 画面を表示.
    /// </summary>
    public virtual void Refresh()
    {
        this.blocksRaycasts = true;

        GeneralRoot.hud.UpsideButtons(true);
    }

    public override void Open()
    {
        base.Open();

        // HUD表示設定（ポイント消さない）
        GeneralRoot.hud.UpsideButtons(true);

        // _tabNum keeps the last chosen tab, so reopening restores its HUD settings. OpenOyatsu
        // turns the character toggle on, but _tabNum changes only through OnTabChara and
        // OnTabStage.
        if (_tabNum == 0)
        {
            this.OnTabChara();
        }
        else
        {
            this.OnTabStage();
        }

        // Both lists are rebuilt on every Open, using the itemID that OpenOyatsu stored.
        this.SetUI();

        window.Open();
    }

    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        // HUD表示設定（ポイント消す）
        GeneralRoot.hud.UpsidePoints(false, false, false, false);

        window.Close(_quick);
    }

    public override void Closed() { }

    #region　--- ボタンイベント ---

    /// <summary>
    /// 左側のナビボタンリスナー
    /// </summary>
    public override void LeftButtonListener()
    {
        // パブから開いた場合は常に対象ポップは消していい
        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// 中央側のナビボタンリスナー
    /// </summary>
    public override void CenterButtonListener()
    {
    }

    /// <summary>
    /// 右側のナビボタンリスナー
    /// </summary>
    public override void RightButtonListener()
    {
        // メニューを開く
        GeneralRoot.popup.PushOpen("Menu");
    }



    #endregion　--- ボタンイベント ---

    /// <summary>
    /// キャラクターリストからシリアルを取得.
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    public int GetCharacterSerial(int _index)
    {
        // listCharacter is null until SetUI has run, so this method must be called after Open. An
        // index past the end of the list gives -1.
        if (_index < this.listCharacter.Count)
        {
            return this.listCharacter[_index].serial;
        }

        return -1;
    }

    public List<int> GetStageID(int _itemID)
    {
        // Each call replaces the field with a new list, and SetUI sizes the stage tab from that
        // field.
        getStageList = new List<int>();

        // Drops are looked up by the itemID field.
        StageDropDB.Drop[] list = StageDropDB.f_GetStageIdByItemId(itemID);
        for (int i = 0; i < list.Length; i++)
        {
            // These two stage ids are always left out.
            if (list[i].stage_id == 101000001 || list[i].stage_id == 101000002)
            {
                continue;
            }
            PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(list[i].stage_id);
            if (stageInfo != null)
            {
                // Boss stages that are already cleared are skipped, and so are stages with no
                // player stage info.
                if (stageInfo.stageDB.boss_stage_flg == 1 && stageInfo.status == ProtocolGame.ClearStatus.Done)
                {
                    continue;
                }
                List<int> temp = new List<int>();
                // Each drop entry has 10 item slots. A slot counts when it holds this item and its
                // count is at most the stage's mission clear count. temp holds at most the item
                // id, so each drop entry adds its tour stage id at most once, even when several
                // slots match.
                for (int j = 0; j < 10; j++)
                {
                    if (list[i].items[j] == itemID &&
                        list[i].counts[j] <= stageInfo.mission_clear_count)
                    {
                        TourDB.Stage tourStage = TourDB.f_GetStageDataByStageID(list[i].stage_id);
                        if (!temp.Contains(itemID))
                        {
                            temp.Add(itemID);
                            getStageList.Add(tourStage.stage_id);
                        }
                    }
                }
            }
        }

        return getStageList;
    }

    /// <summary>
    /// おやつを装備できるキャラクターを取得
    /// </summary>
    public PlayerData.CharacterInfo GetLocalChara(int _id)
    {
        // _id is a row index into the filtered, sorted list. It throws if past the end, so the
        // scroll view must be built from localCharaList.Count.
        return localCharaList[_id];
    }

    /// <summary>
    /// アイテムIDの取得
    /// </summary>
    public int GetItemID()
    {
        return itemID;
    }

    /// <summary>
    /// おやつの詳細
    /// </summary>
    public void OpenOyatsu(int _itemId)
    {
        // The toggles are reset so that each opening starts on the character tab.
        this.stageToggle.isOn = false;
        this.charaToggle.isOn = true;

        this.itemID = _itemId;

        this.oyatsuInfo = PlayerData.f_GetOyatsuInfo(itemID);

        this.widgets.SetText("Name", string.Format("{0}", this.oyatsuInfo.name));

        var thumb = this.widgets.GetComponent<UIItemThumb>("UITextArea/UIItemThumb");
        thumb.id = itemID;
        this.widgets.SetText("UITextArea/Explanation ", string.Format("{0}", ItemDB.f_GetLocalizeById(this.itemID).text));
        this.widgets.SetText("UITextArea/ItemCount/Frame/Value", this.oyatsuInfo.oyatsu_count.ToString());

        // レア度の表示
        for (int star = 1; star <= 4; star++)
        {
            // Stars 1 to 4 show up to the item's rarity; for example, rare 2 shows Star1 and Star2
            // and hides the rest.
            this.widgets.SetActive(string.Format("Rarity/Star{0}", star), star <= ItemDB.f_GetItemById(this.itemID).rare);
        }

        GeneralRoot.popup.PushOpen("OyatsuDetail");
    }

    /// <summary>
    /// UIの更新を行う.
    /// </summary>
    private void SetUI()
    {
        this.listCharacter = new List<PlayerData.CharacterInfo>(PlayerData.dicCharacter.Values);

        localCharaList = new List<PlayerData.CharacterInfo>();
        foreach (PlayerData.CharacterInfo val in listCharacter)
        {
            // Characters whose grade data has no grade-up character id are skipped.
            if(val.gradeDB.gradeup_character_id == 0)
            {
                continue;
            }
            CharacterDB.Grade grade = CharacterDB.f_GetGradeById(val.character_id);
            charaInfo = PlayerData.f_GetCharacterInfo(val.serial);
            // A character qualifies when any of its 6 grade slots asks for this item and that slot
            // is still empty. The Contains check keeps the character listed only once when several
            // slots match.
            for (int i = 0; i < 6; i++)
            {
                if (itemID == grade.ItemID[i] && charaInfo.equips[i] == 0)
                {
                    if (localCharaList.Contains(val))
                    {
                        continue;
                    }
                    localCharaList.Add(val);
                }
            }

        }

        // Elements are created for the filtered count, and the list is sorted before the refresh,
        // so row i shows localCharaList[i].
        this.tabCharaOyatsuItemScrollView.CreateElements(localCharaList.Count());

        this.SortList();

        //--- UIの更新処理開始 ---
        this.tabCharaOyatsuItemScrollView.layoutGroupItem.RefreshElements(false);
        //--- UIの更新処理終了 ---

        this.GetStageID(this.itemID);

        // The stage tab is sized from the list that GetStageID has just stored.
        this.tabStageOyatsuItemScrollView.CreateElements(this.getStageList.Count);
        //--- UIの更新処理開始 ---
        this.tabStageOyatsuItemScrollView.layoutGroupItem.RefreshElements(false);
        //--- UIの更新処理終了 ---
    }

    /// <summary>
    /// ソートボタン.
    /// </summary>
    public void OnClickSort()
    {
        // Cycles the sort type through 0 to 5; for example, 5 wraps to (5 + 1 + 6) % 6 = 0. Only
        // the character tab is re-sorted and redrawn.
        this.sortType = (UtilSort.CharacterSortType)(((int)this.sortType + 1 + 6) % 6);

        this.SortList();

        //--- ソートの種類を更新処理開始 ---
        this.SetSortButtonText();
        //--- ソートの種類を更新処理終了 ---

        this.tabCharaOyatsuItemScrollView.layoutGroupItem.RefreshElements(false);
    }


    /// <summary>
    /// タブをキャラに切り替え.
    /// </summary>
    public void OnTabChara()
    {
        // Recording the tab lets Open restore it. The two tabs differ only in the fourth flag
        // passed to UpsidePoints.
        _tabNum = 0;

        // HUD表示設定（ポイント消さない）
        GeneralRoot.hud.UpsidePoints(true, false, false, false);
        GeneralRoot.hud.InteractablePoints(false, true, true, true);
    }

    /// <summary>
    /// タブをクエストに切り替え.
    /// </summary>
    public void OnTabStage()
    {
        _tabNum = 1;
        // HUD表示設定（ポイント消す）
        GeneralRoot.hud.UpsidePoints(true, false, false, true);
        GeneralRoot.hud.InteractablePoints(false, true, true, true);
    }

    /// <summary>
    /// リストのソート.
    /// </summary>
    private void SortList()
    {
        UtilSort.SortCharacter(localCharaList, sortType);
    }

    /// <summary>
    /// ソートの種類を設定する.
    /// </summary>
    private void SetSortButtonText()
    {
        this.widgets.SetText("UITabWindow-Popup/Panel/Widgets/Widgets-Tab3/SortButton/Image/Text", UtilSort.GetCharacterSortName(sortType));
    }
}
