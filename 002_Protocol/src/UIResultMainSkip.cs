/*
 * Shows the result of a skipped shooting using data from TourCtx.skipShooting. SetParam fills the
 * stage, exp and coin labels and groups the bonus and extra items into the inherited lists.
 * StartResult then runs the drop staging followed by the exp-up staging, both base-class
 * coroutines. Input is blocked until the sequence ends and isFinished is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Extra.UI;

/// <summary>
/// 結果画面/スキップタブ
/// </summary>
public class UIResultMainSkip : UIResultMainBase
{
    public Text skipStageName;                        // ステージ名
    public UIStageThumb skipStageIcon;                // ステージアイコン
    public ItemScrollView skipDropScrollView;         // アイテムスクロールビュー
    public GameObjectList skipDropItemPanelList;      // ドロップアイテムリストパーツ
    public Text skipUserExpText;                      // 獲得経験値
    public Text skipCoinText;                         // 獲得コイン

    void Awake()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void SetParam()
    {
        // Must run before StartResult, because StartBonusDrop uses the lists and scroll elements
        // built here.
        SetParamResult();
    }

    /// <summary>
    /// リザルト開始
    /// </summary>
    public void StartResult()
    {
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("StartResultSequence");
    }

    IEnumerator StartResultSequence()
    {
        // Cleared until both staging steps finish; the raycast block is held over the same span.
        isFinished = false;
        GeneralRoot.foreground.blocksRaycastsSub = true;

        yield return StartCoroutine(StartBonusDrop(skipDropScrollView, 16));  // ドロップ獲得
        yield return StartCoroutine(UserExpUp(TourCtx.skipShooting.bonusData.user_exp, false));   // 経験値増加

        GeneralRoot.foreground.blocksRaycastsSub = false;
        isFinished = true;
    }

    void SetParamResult()
    {
        // The stage name is read from the player's stage info for the skipped stage ID.
        PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(TourCtx.skipShooting.stageID);
        skipStageName.text = stageInfo.stageText.GetLocalizeName();
        skipStageIcon.SetById(TourCtx.skipShooting.stageID);           // ステージアイコン
        skipUserExpText.text = TourCtx.skipShooting.bonusData.user_exp.ToString();  // 獲得経験値
        skipCoinText.text = TourCtx.skipShooting.bonusData.coin.ToString();         // 獲得コイン

        //-------------------------------------
        // ボーナスアイテム
        //-------------------------------------
        {
            // Items are grouped before counting, so the panel choice and element count use the
            // grouped entries.
            listBonusItem = GetGroupingItem(TourCtx.skipShooting.bonusItemDatas);

            // With no grouped items, "NotGet" is shown and no scroll elements are created.
            if ( listBonusItem.Count > 0)
            {
                skipDropItemPanelList.Change("Get");
                skipDropScrollView.CreateElements(listBonusItem.Count);
            }
            else
            {
                skipDropItemPanelList.Change("NotGet");
            }
        }

        //-------------------------------------
        // おまけアイテム
        //-------------------------------------
        {
            // Extra items are grouped into their own inherited list; no panel is switched for them
            // here.
            listBonusOmakeItem = GetGroupingItem(TourCtx.skipShooting.bonusOmakeItemDatas);
        }
    }
}
