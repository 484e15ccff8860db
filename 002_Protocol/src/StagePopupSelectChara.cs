/*
 * Runs the character-select popup on the stage-select screen and fills it from the `GeneralStage`
 * it is attached to. `SetParam` is the entry point: it lays out the header and sub-header for the
 * stage's mode, hands the deck to `StageSelectChara`, then lists the stage's score-bonus
 * characters. `Open` and `Refresh` turn input and the HUD buttons back on, and `Close` hides the
 * window. The three HUD button listeners turn input off first and then either pass control to the
 * stage or open the menu popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// ステージ選択画面のポップアップ : キャラクター選択
/// </summary>
public class StagePopupSelectChara : PopupBase
{
    /// <summary>
    /// ポップアップ自体のWidgets
    /// </summary>
    [Header("Widgets")]
    public PopupWindow window;
    /// <summary>
    /// Root that every header, sub-header and bonus widget is looked up under by child path, so
    /// renaming a child in the prefab breaks the matching `Find` call.
    /// </summary>
    public Transform widgetsRoot;

    /// <summary>
    /// 一つ上の階層の処理クラス
    /// </summary>
    [Header("Extends")]
    public GeneralStage stage;

    /// <summary>
    /// Receives the deck IDs and rebuilds its character list inside `SetParamSelectChara`.
    /// </summary>
    public StageSelectChara selectChara;

    /// <summary>
    /// Call this before showing the popup so the widgets match `stage.mode` and the current deck.
    /// </summary>
    public void SetParam(int[] _deckIDs) { SetParamSelectChara(_deckIDs); }

    /// <summary>
    /// Restores input and the HUD without reopening the window. In the tutorial stage the left and
    /// right HUD buttons are kept down.
    /// </summary>
    public void Refresh()
    {
        blocksRaycasts = true;

        GeneralRoot.hud.UpsideButtons(true);
        if(stage.IsTutorialSelectStage())
        {
            GeneralRoot.hud.leftButton.upside = false;
            GeneralRoot.hud.rightButton.upside = false;
        }
    }

    public void OnClick_RankingButton() { stage.OnClick_RankingButton_SelectChara(); }

    /// <summary>
    /// Same input and HUD setup as `Refresh`, plus the window's open animation.
    /// </summary>
    public override void Open()
    {
        base.Open();
        blocksRaycasts = true;

        // ハッド表示
        GeneralRoot.hud.UpsideButtons(true);
        if (stage.IsTutorialSelectStage())
        {
            GeneralRoot.hud.leftButton.upside = false;
            GeneralRoot.hud.rightButton.upside = false;
        }

        // ウインドウ
        window.Open();
    }

    /// <summary>
    /// Closes the base popup and then the window, both with the same quick flag.
    /// </summary>
    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        window.Close(_quick);
    }

    /// <summary>
    /// Stops input here, hides the HUD, lets the stage react, then closes this popup.
    /// </summary>
    public override void LeftButtonListener()
    {
        blocksRaycasts = false;

        // ハッド非表示
        GeneralRoot.hud.UpsideButtons(false);

        // 一つ上の階層のメソッドを呼び出し
        stage.OnClick_LeftButton_SelectChara();

        // ポップアップ閉じ
        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// Unlike the left button, this leaves the popup open; the stage's handler decides what comes
    /// next.
    /// </summary>
    public override void CenterButtonListener()
    {
        blocksRaycasts = false;

        // ハッド非表示
        GeneralRoot.hud.UpsideButtons(false);

        // 一つ上の階層のメソッドを呼び出し
        stage.OnClick_CenterButton_SelectChara();
    }

    /// <summary>
    /// Leaves the HUD up and stacks the "Menu" popup over this one.
    /// </summary>
    public override void RightButtonListener()
    {
        blocksRaycasts = false;

        GeneralRoot.hud.UpsideButtons(true);

        // メニュー
        GeneralRoot.popup.PushOpen("Menu");
    }

    /// <summary>
    /// パラメータ設定 : キャラクター選択
    /// </summary>
    /// <param name="_characterIDs">ステージで選択しているキャラクタデッキID</param>
    void SetParamSelectChara(int[] _characterIDs)
    {
        // Only the four listed modes change the header; any other mode leaves the header and
        // sub-header as they were last set.
        switch (stage.mode)
        {
            case GeneralStage.Mode.Normal: SetParamNormalStage(); break;
            case GeneralStage.Mode.DailyChallengeRanking: SetParamDailyChallengeRanking(); break;
            case GeneralStage.Mode.WeeklyChallengeRanking: SetParamWeeklyChallengeRanking(); break;
            case GeneralStage.Mode.GrowthCharacter: SetParamGrowthCharacter(); break;
        }

        // Runs after the mode switch for every mode. The deck must be set before the list is
        // refreshed so the list reflects it.
        selectChara.SetDeckCharacter(_characterIDs);
        selectChara.RefreshCharacterList();
        SetParamAttackCharacter();
    }

    // 通常ステージ
    void SetParamNormalStage()
    {
        // サブヘッダ表示なし
        widgetsRoot.Find("SubHeader").gameObject.SetActive(false);

        // ヘッダ情報
        widgetsRoot.Find("Header/InfoList").GetComponent<GameObjectList>().Change(stage.stageType < 1 ? "Normal" : "None");
        // The ranking button stays disabled in the tutorial stage.
        widgetsRoot.Find("Header/InfoList/Normal/RankingButton").GetComponent<ButtonEx>().interactable = !stage.IsTutorialSelectStage();
    }

    // デイリーチャレンジ
    void SetParamDailyChallengeRanking()
    {
        TourDB.StageLocalize stageDB = TourDB.f_GetStageLocalizeDataByStageID(stage.currentStage);

        // サブヘッダ表示
        widgetsRoot.Find("SubHeader").gameObject.SetActive(true);

        // サブヘッダ情報
        widgetsRoot.Find("SubHeader/StageName").GetComponent<Text>().text = stageDB.GetLocalizeName();
        widgetsRoot.Find("SubHeader/UIStageThumb").GetComponent<UIStageThumb>().SetById(stage.currentStage);
        widgetsRoot.Find("SubHeader/InfoList").GetComponent<GameObjectList>().Change("None");

        // ヘッダ情報
        widgetsRoot.Find("Header/InfoList").GetComponent<GameObjectList>().Change("Daily");
        // Speech-bubble text comes from the daily-challenge messages; with none the bubble is
        // hidden rather than left with old text.
        var dbList = RankingDB.GetKingTextDataArrayByCategory(RankingDB.KingText.Category.DAILY_CHALLENGE);

        if(dbList.Length > 0)
        {
            widgetsRoot.Find("Header/InfoList/Daily/Fukidashi").gameObject.SetActive(true);
            // The upper bound is exclusive, so with 4 messages the index is 0 to 3.
            int rand = Random.Range(0, dbList.Length);
            widgetsRoot.Find("Header/InfoList/Daily/Fukidashi/Text").GetComponent<Text>().text = dbList[rand].message;
        }
        else
        {
            widgetsRoot.Find("Header/InfoList/Daily/Fukidashi").gameObject.SetActive(false);
        }
    }

    // ウィークリーチャレンジ
    void SetParamWeeklyChallengeRanking()
    {
        // ステージDB取得
        TourDB.StageLocalize stageDB = TourDB.f_GetStageLocalizeDataByStageID(stage.currentStage);

        // サブヘッダ情報
        widgetsRoot.Find("SubHeader").gameObject.SetActive(true);
        widgetsRoot.Find("SubHeader/StageName").GetComponent<Text>().text = stageDB.GetLocalizeName();
        widgetsRoot.Find("SubHeader/UIStageThumb").GetComponent<UIStageThumb>().SetById(stage.currentStage);
        widgetsRoot.Find("SubHeader/InfoList").GetComponent<GameObjectList>().Change("Weekly");
        // The sub-header shows the weekly rival's profile and deck, taken from
        // `stage.weeklyRankingUserInfo`.
        SetParamTargetUserInfo();

        // ヘッダ情報
        var InfoList = widgetsRoot.Find("Header/InfoList").GetComponent<GameObjectList>();
        InfoList.Change("Weekly");
        // The header score comes from the same rival record as the sub-header.
        widgetsRoot.Find("Header/InfoList/Weekly/BG/Score").GetComponent<Text>().text = stage.weeklyRankingUserInfo.score.ToString();
    }

    // 成長計画
    void SetParamGrowthCharacter()
    {
        // ステージDB取得
        GrowthDB.Stage stageDB = GrowthDB.f_GetStageDataByStageID(stage.currentStage);
        GrowthDB.StageLocalize stageTextDB = GrowthDB.f_GetStageLocalizeDataByStageID(stage.currentStage);

        // サブヘッダ情報
        widgetsRoot.Find("SubHeader").gameObject.SetActive(true);
        widgetsRoot.Find("SubHeader/StageName").GetComponent<Text>().text = stageTextDB.japanese;
        // The thumbnail is keyed by the growth stage's `stage_icon`, not the stage ID, and the
        // name is the `japanese` text as stored.
        widgetsRoot.Find("SubHeader/UIStageThumb").GetComponent<UIStageThumb>().SetById(stageDB.stage_icon);
        widgetsRoot.Find("SubHeader/InfoList").GetComponent<GameObjectList>().Change("Growth");

        Transform target = widgetsRoot.Find("SubHeader/InfoList/Growth/ClearScore/Score");
        target.GetComponent<Text>().text = stageDB.target_score.ToString();

        // ヘッダ情報
        widgetsRoot.Find("Header/InfoList").GetComponent<GameObjectList>().Change("None");
    }

    void SetParamTargetUserInfo()
    {
        Transform target = widgetsRoot.Find("SubHeader/InfoList/Weekly");
        PlayerData.WeeklyRankingUserInfo userInfo = this.stage.weeklyRankingUserInfo;

        // プロフィールヌーベコ
        target.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(userInfo.profile_character_id);

        // ユーザ名
        target.Find("UserName").GetComponent<Text>().text = userInfo.user_name;

        // デッキ情報
        for (int i=0;i<userInfo.character_data.Length;++i)
        {
            // Deck slots are named Chara0 upward; a slot whose `character_id` is 0 or less is
            // hidden instead of showing an empty icon.
            Transform child = target.Find("Deck/Chara" + i);

            if (userInfo.character_data[i].character_id > 0)
            {
                child.gameObject.SetActive(true);

                // アイコン
                child.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(userInfo.character_data[i].character_id);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        // 余ったやつを消す
        for(int i=userInfo.character_data.Length;i<3;++i)
        {
            // Hides slots past the rival's data up to Chara2; with 1 entry, Chara1 and Chara2 are
            // hidden.
            target.Find("Deck/Chara" + i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 加算に補正がかかるデッキ
    /// </summary>
    void SetParamAttackCharacter()
    {
        Transform target = widgetsRoot.Find("AttackCharacterInfo");

        // Bonus characters are looked up by the current stage, independently of the deck that was
        // passed in.
        int[] _characterIDs = StageCommonDB.f_GetScoreBonusCharacterIDsByStageID(stage.currentStage);

        // With no bonus characters the whole block is hidden.
        target.gameObject.SetActive(_characterIDs.Length > 0);

        for (int i=0;i<_characterIDs.Length;++i)
        {
            int _charaID = _characterIDs[i];

            // Each bonus thumbnail is shown without battle type or grade.
            Transform child = target.Find("Charas/Chara" + i + "/UITamaNekoThumb");
            child.gameObject.SetActive(true);


            UITamaNekoThumb scpTamaNekoThumb = child.GetComponent<UITamaNekoThumb>();
            scpTamaNekoThumb.SetById(_charaID);
            scpTamaNekoThumb.displayBattleType = false;
            scpTamaNekoThumb.displayGrade = false;
        }

        // Hides the unused slots up to Chara5; with 2 IDs, Chara0 and Chara1 are shown and Chara2
        // to Chara5 are hidden.
        for (int i = _characterIDs.Length; i < 6; ++i)
        {
            target.Find("Charas/Chara" + i + "/UITamaNekoThumb").gameObject.SetActive(false);
        }
    }
}
