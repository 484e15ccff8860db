/*
 * Drives one character row of the exp-item popup. It previews the character's level and exp as
 * items are applied, either one per tap or in a timed chain while the button is held, and it plays
 * the gauge flash, exp-up and level-up effects. OnRefresh builds a private copy of the character's
 * data, adds any uses already recorded for that serial, and draws the result through SetExp.
 * OnClick and OnClickHold start a use, and Update then advances the hold chain each frame and
 * counts the effects down until they hide. Each successful use goes through UpdateExp, which
 * lowers the popup's shared static item count and records the use with the popup's AddDic so it
 * can be sent later.
 */
using UnityEngine;
using Extra.UI;

public class GeneralExpItemDetailElementEco : MonoBehaviour
{
    private const float TIME_START_USE_CHAIN = 0.5f;        //長押しでの使用チェインを開始するまでの秒数
    private const float TIME_SPAN_USE_CHAIN = 0.03f;         //長押しで使用チェインしている１回の間隔の秒数

    public WidgetAccessor widgets;
    public UnityEngine.UI.ScrollRect scrollView;
    public AnimatorPlayer itemListLvUp;             //レベルアップ演出アニメーション
    public AnimatorPlayer itemListPointUp;          //経験地アップ演出アニメーション
    public GameObject previousGaugeFlashEffect;     //ゲージのエフェクト
    public UnityEngine.UI.Text useButtonText;

    /// <summary>
    /// 演出用データ
    /// </summary>
    private PlayerData.CharacterInfo charaInfo;                                 //キャラ情報
    private CharacterDB.ExpTable expTable;                                      //EXPテーブル情報
    /// <summary>
    /// Stays -1 until OnRefresh derives the cap from the player's level table. Exp is clamped to
    /// this value, and the use checks and the use button compare against it.
    /// </summary>
    private int maxExp = -1;                                                    //最大EXPの値
    private int serial;                                                         //キャラシリアル
    /// <summary>
    /// True from OnClickHold until the mouse button is released or a use check fails. While it is
    /// set, Update calls UseItemHold every frame.
    /// </summary>
    private bool hold;
    /// <summary>
    /// Set by each use and cleared by PreviousGaugeFlashEffect when its 2 second timer runs out.
    /// While it is set, Update keeps that timer ticking.
    /// </summary>
    private bool click;

    /// <summary>
    /// 長押し経過時間
    /// </summary>
    private float startDownTime = -1;                           //ボタン押下開始時間
    /// <summary>
    /// -1 means no chained use has happened yet in the current press, so UseItemHold waits for the
    /// start delay rather than the chain interval.
    /// </summary>
    private float itemUseTime = -1;                             // 前回の使用時間
    /// <summary>
    /// Counts consecutive frames in which the exp-up animator is idle. The effect hides on the
    /// second such frame, and every use or hold frame resets the count to 0.
    /// </summary>
    private int itemListPointUpCount;
    private float timer = 2.0f;

    /// <summary>
    /// 要素
    /// </summary>
    private LayoutElementEco element;
    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // A release anywhere on screen ends the hold and turns vertical scrolling back on. The
        // early return skips the effect updates for that frame.
        if (Input.GetMouseButtonUp(0))
        {
            if (hold)
            {
                PreviousGaugeFlashEffect(false);
            }
            hold = false;
            scrollView.vertical = true;
            return;
        }

        if(hold)
        {
            UseItemHold();
        }

        if(click)
        {
            PreviousGaugeFlashEffect(false);
        }
        // Both effect handlers are polled every frame with false, so each hides its effect once
        // the animation stops.
        ItemListPointUpEffect(false);
        ItemListLvUpEffect(false);
    }

    /// <summary>
    /// リフレッシュ
    /// </summary>
    /// <param name="element"></param>
    public void OnRefresh(LayoutElementEco _element)
    {
        this.widgets.SetActive("Lv/ItemListLvUp", false);
        this.widgets.SetActive("Exp/ItemListPointUp", false);
        previousGaugeFlashEffect.SetActive(false);

        this.startDownTime = -1;
        this.itemUseTime = -1;

        this.element = _element;

        // The serial comes from the popup's character list at this row's index, so the row follows
        // the order left by the last sort. An index past the end of the list gives -1.
        this.serial = GeneralRoot.item.generalExpItemDetail.GetCharacterSerial(_element.index);

        
        //--- データ生成開始 ---
        var data = PlayerData.f_GetCharacterInfo(this.serial);
        // A new CharacterInfo is filled from the stored one, so preview gains change only this
        // copy. f_CalculateParam runs after level and exp are set, and runs again whenever they
        // change below.
        this.charaInfo = new PlayerData.CharacterInfo();
        this.charaInfo.character_id = data.character_id;
        this.charaInfo.level = data.level;
        this.charaInfo.exp = data.exp;
        this.charaInfo.f_CalculateParam();
        this.charaInfo.favorite = data.favorite;
        this.charaInfo.keeper_stage_id = data.keeper_stage_id;
        //--- データ生成終了 ---
        //経験値テーブル
        this.expTable = CharacterDB.f_GetExpTableByTypeLevel(this.charaInfo.charaDB.exp_type, this.charaInfo.level + 1);
        var levelTable = PlayerDB.f_GetLevelTableByLevel(PlayerData.player.level);
        // The cap comes from the highest character level the player's level allows. If a row
        // exists for the level above that cap, maxExp is one below its total_exp. For example, a
        // cap of 30 and a level-31 total_exp of 5000 give 4999, so the character can fill level 30
        // but never reach 31.
        var expLevel = CharacterDB.f_GetExpTableByTypeLevel(this.charaInfo.charaDB.exp_type, levelTable.max_character_level + 1);
        if (expLevel != null)
        {
            this.maxExp = expLevel.total_exp - 1;
        }
        else
        {
            // When no row exists above the cap level, that level's own total_exp is the limit.
            expLevel = CharacterDB.f_GetExpTableByTypeLevel(this.charaInfo.charaDB.exp_type, levelTable.max_character_level);
            this.maxExp = expLevel.total_exp;
        }

        var thumb = this.widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
        thumb.id = this.charaInfo.character_id;
        this.widgets.SetText("Name", this.charaInfo.name);
        this.widgets.SetActive("UITamaNekoThumb/Favorite", this.charaInfo.favorite);
        this.widgets.SetActive("UITamaNekoThumb/Keeper", this.charaInfo.keeper_stage_id > 0);

        // Uses already recorded for this serial are applied again here, so a row redrawn before
        // the request is sent still shows them. For example, with param1 100 and item_count 3, exp
        // rises by 300. It is then clamped to maxExp, and the level and next-level row are
        // re-derived from the new total.
        if (GeneralExpItemDetailPopupBase._dicUseItem.ContainsKey(this.serial))
        {
            PlayerData.ItemInfo item = PlayerData.f_GetItemInfo(GeneralExpItemDetailPopupBase._dicUseItem[this.serial].item_id);
            int GetExp = item.consumeDB.param1 * GeneralExpItemDetailPopupBase._dicUseItem[this.serial].item_count;

            this.charaInfo.exp += GetExp;
            this.charaInfo.exp = this.charaInfo.exp > this.maxExp ? this.maxExp : this.charaInfo.exp;

            this.expTable = CharacterDB.f_GetExpTableByTypeTotalExp(this.charaInfo.charaDB.exp_type, this.charaInfo.exp);
            this.charaInfo.level = this.expTable.level;
            this.expTable = CharacterDB.f_GetExpTableByTypeLevel(this.charaInfo.charaDB.exp_type, this.charaInfo.level + 1);
            this.charaInfo.f_CalculateParam();
        }
       

        this.SetExp();
    }

    /// <summary>
    /// クリック
    /// </summary>
    public void OnClick()
    {
        this.startDownTime = Time.fixedTime;
        this.itemUseTime = -1;

        this.UseItem();
    }

    /// <summary>
    /// 長押し
    /// </summary>
    public void OnClickHold()
    {
        this.startDownTime = Time.fixedTime;
        this.itemUseTime = -1;

        this.itemListPointUpCount = 0;

        // No item is used here; this only marks the hold. Update calls UseItemHold each frame, and
        // that method waits TIME_START_USE_CHAIN seconds before the first use. Vertical scrolling
        // stays off until release so the press does not scroll the list.
        this.hold = true;
        this.scrollView.vertical = false;
    }

    /// <summary>
    /// EXP設定
    /// </summary>
    private void SetExp()
    {
        //ゲージ
        float gauge = 0;

        //レベル
        this.widgets.SetImageValue("Lv/Value", this.charaInfo.level);

        // The values and the partial gauge show only while the character is under the cap and
        // now_exp differs from next_exp. Otherwise the Max label and a full gauge replace them.
        if(this.charaInfo.now_exp != this.charaInfo.next_exp && charaInfo.exp < this.maxExp)
        {
            //経験値
            this.widgets.SetImageValue("Exp/Values/NowValue", this.charaInfo.now_exp);
            this.widgets.SetImageValue("Exp/Values/MaxValue", this.charaInfo.next_exp);
            this.widgets.SetActive("Exp/Values", true);
            this.widgets.SetActive("Exp/Max", false);

            // The gauge shows the fraction of the current level that is filled; for example,
            // now_exp 30 of next_exp 120 gives 0.25. A next_exp of zero gives 0 rather than a
            // division by zero.
            gauge = this.charaInfo.next_exp != 0 ? (float)this.charaInfo.now_exp / (float)this.charaInfo.next_exp : 0.0f;
        }
        else
        {
            this.widgets.SetActive("Exp/Values", false);
            this.widgets.SetActive("Exp/Max", true);

            gauge = 1.0f;
        }



        //ゲージ
        this.widgets.SetSlider("Exp", gauge);

        // The use button stays enabled only while items remain and the character is still under
        // the cap.
        bool isActive = GeneralExpItemDetailPopupBase.itemCount > 0 && this.maxExp > this.charaInfo.exp;

        this.widgets.SetButton("UseButton", isActive);
    }

    /// <summary>
    /// アイテム使用(ホールド)
    /// </summary>
    private void UseItemHold()
    {
        // The checks match UseItem. A failed check ends the hold, so the fail sound plays once.
        if (GeneralExpItemDetailPopupBase.itemCount == 0)
        {
            this.hold = false;
            this.CancelUseItem();
            AudioManager.f_PlaySE("ItemExpFail", 1.0f);
            return;
        }

        if (this.maxExp <= this.charaInfo.exp)
        {
            this.hold = false;
            this.CancelUseItem();
            AudioManager.f_PlaySE("ItemExpFail", 1.0f);
            return;
        }

        this.click = true;
        // Resetting this on every hold frame keeps the exp-up effect from reaching its
        // two-idle-frame hide count while the button is held.
        this.itemListPointUpCount = 0;

        // Chain timing uses Time.fixedTime. With a press at 10.0, the first use comes on the first
        // frame after 10.5, and each later use comes on the first frame more than 0.03 s after the
        // previous one. At most one use happens per frame.
        if (this.itemUseTime > 0)
        {
            if ((this.itemUseTime + TIME_SPAN_USE_CHAIN) < Time.fixedTime)
            {
                this.UpdateExp();

                this.itemUseTime = Time.fixedTime;
            }
        }
        else if ((this.startDownTime + TIME_START_USE_CHAIN) < Time.fixedTime)
        {
            this.UpdateExp();

            this.itemUseTime = Time.fixedTime;
        }

    }

    /// <summary>
    /// アイテム使用
    /// </summary>
    private void UseItem()
    {
        if(GeneralExpItemDetailPopupBase.itemCount == 0)
        {
            this.CancelUseItem();
            AudioManager.f_PlaySE("ItemExpFail", 1.0f);
            return;
        }

        if(this.maxExp <= this.charaInfo.exp)
        {
            this.CancelUseItem();
            AudioManager.f_PlaySE("ItemExpFail", 1.0f);
            return;
        }

        AudioManager.f_PlaySE("ItemExpup", 1.0f);

        this.itemListPointUpCount = 0;

        this.click = true;

        this.UpdateExp();
    }

    /// <summary>
    /// 経験値を更新する
    /// </summary>
    private void UpdateExp()
    {

        // Each use restarts the 2 second flash countdown that Update runs down while click is set.
        this.timer = 2.0f;

        PreviousGaugeFlashEffect(true);

        var itemInfo = PlayerData.f_GetItemInfo(GeneralExpItemDetailPopupBase.itemID);
        // Each item adds the consume table's param1 for the popup's current item. If the full gain
        // would pass maxExp, exp is set to the cap and the Exp list switches to its Max entry, so
        // the last item may be only partly used.
        if(this.maxExp >= this.charaInfo.exp + itemInfo.consumeDB.param1)
        {
            this.charaInfo.exp += itemInfo.consumeDB.param1;

            this.widgets.GetComponent<GameObjectList>("Exp").Change("Value");
        }
        else
        {
            this.charaInfo.exp = this.maxExp;

            this.widgets.GetComponent<GameObjectList>("Exp").Change("Max");
        }

        // Reaching the next level's total_exp counts as a level-up. The new level is read from the
        // table by total exp, so one item can raise several levels. The effects are switched off
        // here and switched back on by the calls below, and expTable moves to the level after the
        // new one.
        if (this.charaInfo.exp >= this.expTable.total_exp)
        {
            this.previousGaugeFlashEffect.SetActive(false);
            this.widgets.SetActive("Exp/ItemListPointUp", false);
            this.widgets.SetActive("Lv/ItemListLvUp", false);
            this.expTable = CharacterDB.f_GetExpTableByTypeTotalExp(this.charaInfo.charaDB.exp_type, this.charaInfo.exp);
            this.charaInfo.level = this.expTable.level;
            this.expTable = CharacterDB.f_GetExpTableByTypeLevel(this.charaInfo.charaDB.exp_type, this.charaInfo.level + 1);

            this.ItemListPointUpEffect(true);
            this.ItemListLvUpEffect(true);
            AudioManager.f_PlaySE("Levelup", 1.0f);
        }
        this.charaInfo.f_CalculateParam();


        // The shared count and the popup's count label are lowered before SetExp, so the use
        // button reflects the items left. AddDic then records the use against this row's serial.
        GeneralExpItemDetailPopupBase.itemCount--;
        GeneralRoot.item.generalExpItemDetail.widgets.SetText("UITextArea/ItemCount/Frame/Value", GeneralExpItemDetailPopupBase.itemCount.ToString());

        GeneralRoot.item.generalExpItemDetail.AddDic(this.element);

        this.SetExp();
    }

    /// <summary>
    /// ゲージが減る前のエフェクト
    /// </summary>
    private void PreviousGaugeFlashEffect(bool _enable)
    {
        if(_enable)
        {
            previousGaugeFlashEffect.SetActive(true);
        }
        else
        {
            // With false, the timer counts down by frame time. At zero or below, the flash hides,
            // click is cleared so Update stops calling this method, and the timer resets to 2.
            this.timer -= Time.deltaTime;
            if(0.0f >= this.timer)
            {
                this.previousGaugeFlashEffect.SetActive(false);
                click = false;
                this.timer = 2.0f;
            }
        }
    }

    /// <summary>
    /// レベルが上がったときのエフェクト
    /// </summary>
    private void ItemListLvUpEffect(bool _enable)
    {
        if (_enable)
        {
            this.widgets.SetActive("Lv/ItemListLvUp", true);
        }
        else
        {
            // The level-up effect hides on the first frame its animator is active but no longer
            // playing.
            if (itemListLvUp.isActiveAndEnabled)
            {
                if (!itemListLvUp.isPlaying)
                {
                    this.widgets.SetActive("Lv/ItemListLvUp", false);
                }
            }
        }
    }

    /// <summary>
    /// 経験地が増えたときのエフェクト
    /// </summary>
    private void ItemListPointUpEffect(bool _enable)
    {
        if (_enable)
        {
            this.widgets.SetActive("Exp/ItemListPointUp", true);
        }
        else
        {
            // This effect hides only after two idle frames in a row. Any use resets the count, so
            // a fast chain keeps the effect visible.
            if (itemListPointUp.isActiveAndEnabled)
            {
                if (!itemListPointUp.isPlaying)
                {
                    itemListPointUpCount++;
                    if (itemListPointUpCount >= 2)
                    {
                        itemListPointUpCount = 0;
                        this.widgets.SetActive("Exp/ItemListPointUp", false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// アイテム使用キャンセル
    /// </summary>
    private void CancelUseItem()
    {
        this.startDownTime = -1;
        this.itemUseTime = -1;
    }
}
