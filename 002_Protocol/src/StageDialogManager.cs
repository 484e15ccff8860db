/*
 * Drives the stage screen's modal dialogs. Each Open method fills one dialog's widgets from player
 * data, the game databases and localized text, records that dialog as currentDialog, stores the
 * button callbacks and then opens it. The dialogs' buttons go through OnClick_DialogYes or
 * OnClick_DialogNo, which close whichever dialog is current and run the stored callback. Only one
 * dialog is tracked at a time, so opening another replaces currentDialog and the callback slots.
 * Widgets are found by child path under each dialog's widget root, so renaming a child in the
 * scene breaks the matching lookup.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using Extra.UI;

public class StageDialogManager : MonoBehaviour {

	public GeneralStage stage;

	//------------------------------------------------------
	//ＯＫダイアログ
	//------------------------------------------------------
	public DialogOk dialogOk;
	/// <summary>
	/// Parent under which the OK dialog's Title and Contents children are looked up by name.
	/// </summary>
	public Transform dialogOkWidgets;

	//------------------------------------------------------
	//２選択（ＹＥＳ/ＮＯ）ダイアログ
	//------------------------------------------------------
	public DialogYesNo dialogYesNo;
	public Transform dialogYesNoWidgets;

	//------------------------------------------------------
	//連続ボタンダイアログ
	//------------------------------------------------------
	public StageDialogSkip dialogSkip;
	/// <summary>
	/// Read straight from the skip dialog, so it is the count the player last chose there;
	/// f_SetParam resets that count to 1 on each open.
	/// </summary>
	public int skipCount { get { return dialogSkip.skipCount; } }

	//------------------------------------------------------
	//ねこＯＫダイアログ
	//------------------------------------------------------
	public DialogOk dialogCharaDetail;
	public Transform dialogCharaDetailWidgets;

	//------------------------------------------------------
	//テリトリーランキングダイアログ
	//------------------------------------------------------
	public DialogOk dialogStageRanking;
	public Transform dialogStageRankingWidgets;

	//------------------------------------------------------
	//番ねこ変更じゃよ確認ダイアログ
	//------------------------------------------------------
	public DialogYesNo dialogConfirmKeeper;
	public Transform dialogConfirmKeeperWidgets;

	//------------------------------------------------------
	//テリトリー詳細
	//------------------------------------------------------
	public DialogOk dialogTerritoryDetail;
	public Transform dialogTerritoryDetailWidgets;

	/// <summary>
	/// Callback slots shared by every dialog: each Open method overwrites them, and the click
	/// handlers read them after closing the dialog.
	/// </summary>
	private System.Action callback_dialogYes;
	private System.Action callback_dialogNo;

	/// <summary>
	/// The dialog the click handlers close; each Open method sets it before calling Open on it.
	/// </summary>
	private DialogBase currentDialog;

	void Awake() {
	}

	void Start() {
	}

	void Update() {
	}

	public void OnClick_DialogYes() {
		// Closing comes before the callback, so a callback that opens another dialog leaves
		// currentDialog pointing at the new one, and the new dialog stays open.
		currentDialog.Close();
		if (callback_dialogYes != null) {
			callback_dialogYes();
		}
	}

	public void OnClick_DialogNo() {
		currentDialog.Close();
		if (callback_dialogNo != null) {
			callback_dialogNo();
		}
	}

	public void OpenDialogOk(string _title, string _contents, System.Action _callbackOk = null) {
		// Only the yes slot is assigned here; with a null callback the click just closes the
		// dialog.
		callback_dialogYes = _callbackOk;

		currentDialog = dialogOk;

		// Title and Contents must exist under the widget root: Find returns null for a missing
		// child and the GetComponent call then throws.
		dialogOkWidgets.Find("Title").GetComponent<Text>().text = _title;
		dialogOkWidgets.Find("Contents").GetComponent<Text>().text = _contents;

		currentDialog.Open();
	}

	public void OpenDialogYesNo(string _title, string _contents, System.Action _callbackYes, System.Action _callbackNo) {
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;

		currentDialog = dialogYesNo;

		dialogYesNoWidgets.Find("Title").GetComponent<Text>().text = _title;
		dialogYesNoWidgets.Find("Contents").GetComponent<Text>().text = _contents;

		currentDialog.Open();
	}

	public void OpenDialogSkip(int _stageID, System.Action _callbackYes, System.Action _callbackNo = null) {
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;

		// The panel is opened first, then f_SetParam resets the skip count and slider range from
		// the stage's heart cost and the player's hearts.
		currentDialog = dialogSkip;
		currentDialog.Open();
		dialogSkip.f_SetParam(_stageID);
	}

	public void OpenDialogCharaDetail(int _serial, System.Action _callbackOk, int _stageID) {
		callback_dialogYes = _callbackOk;

		currentDialog = dialogCharaDetail;
		// Every field below comes from this character's stored info; the stage ID only affects the
		// attack bonus.
		PlayerData.CharacterInfo info = PlayerData.f_GetCharacterInfo(_serial);

		dialogCharaDetailWidgets.Find("Title").GetComponent<Text>().text = info.charaText.name;
		dialogCharaDetailWidgets.Find("Icon/UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(info.character_id);
		dialogCharaDetailWidgets.Find("Icon/LV/Value").GetComponent<ImageValue>().value = info.level;
		dialogCharaDetailWidgets.Find("Attack/Attack").GetComponent<Text>().text = ((int)info.shooting.attack).ToString();
		// The stage attack bonus shows as "+N", cast to int, or as "-" when it is zero or less.
		dialogCharaDetailWidgets.Find("Attack/BG/AttackBonus").GetComponent<Text>().text = (info.GetAddAttack(_stageID) > 0) ? "+" + ((int)info.GetAddAttack(_stageID)).ToString() : "-";

		Transform paramRoot = dialogCharaDetailWidgets.Find("Param");
		// Icons switch on the raw numeric type and element values, while the labels come from
		// CharacterDB's text lookups for the same values.
		paramRoot.Find("CharaType/CharaTypeIcon").GetComponent<ImageList>().Change(info.charaDB.battle_type);
		paramRoot.Find("CharaType/CharaTypeText").GetComponent<Text>().text = CharacterDB.GetBattleTypeText((CharacterDB.BattleType)info.charaDB.battle_type);
		paramRoot.Find("ElementType/ElementTypeIcon").GetComponent<ImageList>().Change(info.charaDB.element);
		paramRoot.Find("ElementType/ElementTypeText").GetComponent<Text>().text = CharacterDB.GetElementTypeText((CharacterDB.ElementType)info.charaDB.element);
		paramRoot.Find("GrowType/GrowTypeText").GetComponent<Text>().text = CharacterDB.GetGrowTypeText((CharacterDB.GrowType)info.charaDB.grow_type);

		// The highest grade among all characters sharing this base ID is shown as the maximum
		// grade, e.g. grades 1, 2 and 3 give 3; First needs at least one entry.
		CharacterDB.Character[] evoCharas = CharacterDB.f_GetCharacterListByBaseId(info.charaDB.base_id);
		int maxGrade = evoCharas.OrderByDescending((_c) => {
			return _c.grade;
		}).Select((_c) => {
			return _c.grade;
		}).First();
		paramRoot.Find("MaxGrade/MaxGradeText").GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "CharaDetailGradeMax"), maxGrade);

		Transform skillRoot = dialogCharaDetailWidgets.Find("Skill");
		// The skill panel is switched on at each open before its texts are filled.
		skillRoot.gameObject.SetActive(true);
		skillRoot.Find("SkillName").GetComponent<Text>().text = info.skillText.name;
		SkillDB.SkillTypeLocalize typeLoca = SkillDB.f_GetSkillTypeLocalizeByType(info.skillDB.skill_type);
		skillRoot.Find("SkillType/SkillTypeText").GetComponent<Text>().text = typeLoca.name;
		skillRoot.Find("Energy/EnergyText").GetComponent<Text>().text = info.skillDB.energy.ToString();
		skillRoot.Find("SkillContents").GetComponent<Text>().text = info.skillText.text;

		currentDialog.Open();
	}

    public void OpenDialogStageRanking(int _stageID, System.Action _callbackOk = null) {

        callback_dialogYes = _callbackOk;

        currentDialog = dialogStageRanking;

        var info = PlayerData.f_GetStageRankingInfo(_stageID);
        var rank = dialogStageRankingWidgets.Find("RankingInfo");
        // Without ranking info the whole RankingInfo block is hidden and only the dialog frame
        // opens.
        if (info != null) {

            // These hold the last distinct score and its position so that ties share a rank:
            // scores 500, 500, 300 get ranks 1, 1, 3.
            var befScore = -1;
			var befRank = 0;
			
			for (int rank_i = 0; rank_i < info.ranking_data.Length; rank_i++) {
                // Rows are named Rank0 to Rank2 in the scene; the loop after this one hides the
                // rows past the data length.
                var r = rank.Find("Rank" + rank_i);
                var d = info.ranking_data[rank_i];
				
				r.Find("UserLevel/UserLevelValue").GetComponent<ImageValue>().value = d.user_level;
				r.Find("NameText").GetComponent<Text>().text = d.user_name.ToString();
				r.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(d.profile_character_id);
				// "#,0" adds group separators, e.g. 1234567 becomes 1,234,567.
				r.Find("Score/ScoreText").GetComponent<Text>().text = d.score.ToString("#,0");

				// A new rank starts on the first row or when the score drops below the previous
				// distinct score; an equal score keeps the earlier rank.
				if (befScore > d.score || rank_i == 0) {
					befRank = rank_i+1;
					befScore = d.score;
				}
				r.Find("Rank/Value").GetComponent<ImageValue>().value = befRank;
				
				for (int chara_i = 0; chara_i < d.character_data.Length; chara_i++) {
					var c = r.Find("Charas/Chara" + chara_i);
					// A character ID of zero or less marks an empty slot, and its icon is hidden.
					if (d.character_data[chara_i].character_id > 0) {
						c.gameObject.SetActive(true);
						c.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(d.character_data[chara_i].character_id);
						c.Find("LV/Value").GetComponent<ImageValue>().value = d.character_data[chara_i].level;
					}
					else {
						c.gameObject.SetActive(false);
					}
				}
				// Slots past the data length are hidden, up to Chara2.
				for (int chara_i = d.character_data.Length; chara_i < 3; chara_i++) {
					var c = r.Find("Charas/Chara" + chara_i);
					c.gameObject.SetActive(false);
				}
				
				r.gameObject.SetActive(true);
			}
			// Hides the leftover rows when fewer than three entries came back.
			for (int rank_i = info.ranking_data.Length; rank_i < 3; rank_i++) {
				var r = rank.Find("Rank" + rank_i);
				r.gameObject.SetActive(false);
			}

			rank.gameObject.SetActive(true);
		}
		else {
			rank.gameObject.SetActive(false);
		}

		currentDialog.Open();
	}

	public void OpenDialogConfirmKeeper(int _serial, int _stageID, Action _callbackYes, Action _callbackNo) {
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;

		currentDialog = dialogConfirmKeeper;

		PlayerData.CharacterInfo info = PlayerData.f_GetCharacterInfo(_serial);
		dialogConfirmKeeperWidgets.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(info.character_id);
		
		// Both stage names come from TourDB: first the stage the character keeps now
		// (keeper_stage_id), then the target stage. They fill the message's two placeholders in
		// that order.
		var nowKeeper = TourDB.f_GetStageLocalizeDataByStageID(info.keeper_stage_id);
		var nowKeeperName = nowKeeper.GetLocalizeName();
		var newKeeper = TourDB.f_GetStageLocalizeDataByStageID(_stageID);
		var newKeeperName = newKeeper.GetLocalizeName();
		var message = string.Format(LocalizeDB.f_GetLocalize("world", "ConfirmKeeperMessage"), nowKeeperName, newKeeperName);
		dialogConfirmKeeperWidgets.Find("Contents").GetComponent<Text>().text = message;

		currentDialog.Open();
	}

	public void OpenDialogTerritoryDetail(int _stageID, Action _callbackOk = null) {
		callback_dialogYes = _callbackOk;
		
		currentDialog = dialogTerritoryDetail;
		
		// Stage progress, factory info and all territory grade rows for the stage feed the
		// sections below.
		PlayerData.StageInfo stage = PlayerData.f_GetStageInfo(_stageID);
		PlayerData.StageFactoryInfo factory = PlayerData.f_GetStageFactoryInfo(_stageID);
		TourDB.StageTerritoryGrade[] grades = TourDB.f_GetStageTerritoryGradeAllByStageID(_stageID);

		TourDB.StageTerritoryGrade currentData = null;
		TourDB.StageTerritoryGrade nextData = null;
		// Picks the row for the stage's current grade and the row one grade higher. If no higher
		// row exists, nextData stays null and both score panels switch to their Max state.
		for (int i = 0; i < grades.Length; i++) {
			if (grades[i].territory_grade == stage.territory_grade) {
				currentData = grades[i];
			}
			if (grades[i].territory_grade == stage.territory_grade + 1) {
				nextData = grades[i];
			}
		}

		//------------------------------------------------------
		//タイトル
		//------------------------------------------------------
		Transform title = dialogTerritoryDetailWidgets.Find("Title");
		string stageName = stage.stageText.GetLocalizeName();
		title.GetComponent<Text>().text = stageName;
		title.Find("UIStageThumb").GetComponent<UIStageThumb>().SetById(_stageID);

		//------------------------------------------------------
		//スコア
		//------------------------------------------------------
		dialogTerritoryDetailWidgets.Find("HighScore/ScoreBG/BG/ScoreText").GetComponent<Text>().text = stage.high_score.ToString("#,0");
		dialogTerritoryDetailWidgets.Find("TotalScore/ScoreBG/BG/ScoreText").GetComponent<Text>().text = stage.total_score.ToString("#,0");

		//------------------------------------------------------
		//次のテリトリーノルマスコアまでに必要な情報
		//------------------------------------------------------
		GameObjectList nextTargetScore = dialogTerritoryDetailWidgets.Find("NextTargetScore/ScoreBG").GetComponent<GameObjectList>();
		GameObjectList nextScore = dialogTerritoryDetailWidgets.Find("NextScore/ScoreBG").GetComponent<GameObjectList>();
		if (nextData != null) {
			nextTargetScore.Change("Normal");
			nextTargetScore.transform.Find("Normal/ScoreText").GetComponent<Text>().text = nextData.from_total_score.ToString("#,0");

			nextScore.Change("Normal");
			// Score still needed for the next grade, e.g. a target of 10,000 with 7,500 earned
			// shows 2,500.
			nextScore.transform.Find("Normal/ScoreText").GetComponent<Text>().text = (nextData.from_total_score - stage.total_score).ToString("#,0");
		}
		else {
			nextTargetScore.Change("Max");
			nextScore.Change("Max");
		}

		//------------------------------------------------------
		//テリトリー生産量アップ情報
		//------------------------------------------------------
		TourDB.StageTerritoryGrade factoryNextData = TourDB.f_GetStageTerritoryGradeNextFactoryBonusByStageIDGrade(_stageID, stage.territory_grade);
		GameObject factoryNext = dialogTerritoryDetailWidgets.Find("Factory/Next").gameObject;
		// factory_type 1 shows the heart icon; any other value shows the coin icon.
		dialogTerritoryDetailWidgets.Find("Factory/FactoryText/FactoryIcon").GetComponent<ImageList>().Change((factory.factory_type == 1) ? "Heart" : "Coin");

		// Counts are multiplied by coinFactoryUnit only for factory_type 2; other types show the
		// raw count.
		int hi10 = 1;
		if (factory.factory_type == 2) {
			hi10 = TourDB.coinFactoryUnit;
		}

		// currentData is read without a null check, so the loop above must have found the row for
		// the current grade.
		dialogTerritoryDetailWidgets.Find("Factory/CurrentBG/CurrentText").GetComponent<Text>().text = (currentData.max_create_count * hi10).ToString();
		// When a later grade raises output, the title names that grade and the Next panel shows
		// its count; otherwise the title takes the alternative localized text and the panel is
		// hidden.
		if (factoryNextData != null) {
			dialogTerritoryDetailWidgets.Find("Factory/FactoryTitle/Text").GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "TerritoryGradeDialogNextTerritory"), factoryNextData.territory_grade);
			factoryNext.SetActive(true);
			dialogTerritoryDetailWidgets.Find("Factory/Next/NextBG/NextText").GetComponent<Text>().text = (factoryNextData.max_create_count * hi10).ToString();
		}
		else {
			dialogTerritoryDetailWidgets.Find("Factory/FactoryTitle/Text").GetComponent<Text>().text = LocalizeDB.f_GetLocalize("world", "TerritoryGradeDialogNextTerritoryNothing");
			factoryNext.SetActive(false);
		}

		//------------------------------------------------------
		//テリトリードロップボーナス情報
		//------------------------------------------------------
		TourDB.StageTerritoryGradeBonus dropData = TourDB.f_GetStageTerritoryBonusByGrade(stage.territory_grade);
		TourDB.StageTerritoryGradeBonus dropNextData = TourDB.f_GetStageTerritoryBonusNextDropBonusByGrade(stage.territory_grade);
		GameObject dropNext = dialogTerritoryDetailWidgets.Find("DropBonus/Next").gameObject;
		// The current bonus reads "+N" when positive and "-" otherwise; the next bonus always gets
		// a "+" prefix.
		dialogTerritoryDetailWidgets.Find("DropBonus/CurrentBG/CurrentText").GetComponent<Text>().text = (dropData.drop_bonus_count > 0) ? "+" + dropData.drop_bonus_count : "-";
		if (dropNextData != null) {
			dialogTerritoryDetailWidgets.Find("DropBonus/DropBonusTitle/Text").GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "TerritoryGradeDialogNextTerritory"), dropNextData.territory_grade);
			dropNext.SetActive(true);
			dialogTerritoryDetailWidgets.Find("DropBonus/Next/NextBG/NextText").GetComponent<Text>().text = "+" + dropNextData.drop_bonus_count;
		}
		else {
			dialogTerritoryDetailWidgets.Find("DropBonus/DropBonusTitle/Text").GetComponent<Text>().text = LocalizeDB.f_GetLocalize("world", "TerritoryGradeDialogNextTerritoryNothing");
			dropNext.SetActive(false);
		}

		currentDialog.Open();
	}
}
