/*
 * Shows the result of a character's grade promotion. OpenGradeUpResult stores the serial and the
 * character id from before promotion, then pushes the popup. Open calls SetInfo, which builds a
 * before-state from the old id using the current level and exp. It shows the attack change and the
 * new character's skill. A sound plays when opening finishes, and the left button closes the
 * popup.
 */
using System;
using UnityEngine;

using Protocol;

/// <summary>
/// 星昇格アニメーション
/// </summary>
public class PopupGradeUpResult : PopupBase
{
	//====================================================================================================
	/*!
		@brief	開く
	*/
	public static void OpenGradeUpResult(int _charaSerial, int _beforeCharacterID)
	{
		// If no popup named "GradeUpResult" exists, nothing opens.
		PopupGradeUpResult window = (PopupGradeUpResult)GeneralRoot.popup.Find("GradeUpResult");
		if (window != null)
		{
			// Both fields must be set before PushOpen, because Open calls SetInfo, which reads
			// them.
			window.charaSerial			= _charaSerial;
			window.beforeCharacterID	= _beforeCharacterID;
			GeneralRoot.popup.PushOpen("GradeUpResult");
		}
	}

	//====================================================================================================
	/*!
		@brief	インスペクタ
	*/
	[Header("Widgets")]
	public PopupWindow		window;
	public WidgetAccessor	widgets;

	//====================================================================================================
	/*!
		@brief	フィールド
	*/
	private int		charaSerial			= 0;							//!< キャラクターシリアル
	private int		beforeCharacterID	= 0;							//!< 昇格前キャラクターID

	//====================================================================================================
	/*!
		@brief	開開始通知

		@attention	override
	*/
	public override void Open()
	{
		base.Open();
		// Shows the top HUD buttons while the popup is open; Close restores the default HUD
		// points.
		GeneralRoot.hud.UpsideButtons(true);

		SetInfo();

		window.Open();
	}

	//====================================================================================================
	/*!
		@brief	開完了通知

		@attention	override
	*/
	public override void Opened()
	{

		// Plays once opening has completed, not when it starts.
		AudioManager.f_PlaySE("TamanekoRankup", 1.0f);
	}
	//====================================================================================================
	/*!
		@brief	閉開始通知

		@attention	override
	*/
	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		GeneralRoot.hud.UpsidePointsDefault();

		window.Close(_quick);
	}
	#region Button Events

	//====================================================================================================
	/*!
		@brief	左ボタン通知

		@attention	override
	*/
	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}
	#endregion

	#region Information Function

	//====================================================================================================
	/*!
		@brief	情報設定
	*/
	private void SetInfo()
	{
		// 情報
		PlayerData.CharacterInfo	ciAfter		= PlayerData.f_GetCharacterInfo(charaSerial);
		// Only the character id differs from the after-state, so the comparison shows the effect
		// of promotion alone at the same level and exp.
		PlayerData.CharacterInfo	ciBefore	= new PlayerData.CharacterInfo();
		ciBefore.character_id	= beforeCharacterID;
		ciBefore.level			= ciAfter.level;
		ciBefore.exp			= ciAfter.exp;
		ciBefore.f_CalculateParam();

		// 星昇格情報
		CharacterDB.Parameter	parBefore	= CharacterDB.f_GetParameterByIdGrade(beforeCharacterID, -1);
		CharacterDB.Parameter	parAfter	= CharacterDB.f_GetParameterByIdGrade(ciAfter.character_id, -1);
		
		// キャラクター画像
		UITamaNekoThumb thumb				= widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
		thumb.id							= ciAfter.character_id;

		// パラメータ
		SetParam("ParamValue/Attack", parBefore.attack, parAfter.attack, ciBefore.shooting.attack, ciAfter.shooting.attack);

		// スキル
		SkillDB.Skill skillDB				= SkillDB.f_GetSkillById(ciAfter.charaDB.skill_id);
		// The skill shown is the promoted character's skill, read from its charaDB.
		SkillDB.Localize lSkill				= SkillDB.f_GetLocalizeById(ciAfter.charaDB.skill_id);
		widgets.SetText("Skill/Name",		lSkill.name);
		widgets.SetText("Skill/Type/Value",	SkillDB.f_GetSkillTypeNameByType(skillDB.skill_type));
		// The skill's energy value is written to the "Doon" widget.
		widgets.SetText("Skill/Doon/Value",	string.Format("{0}", skillDB.energy));
		widgets.SetText("Skill/Text",		lSkill.text);
	}

	//====================================================================================================
	/*!
		@brief	パラメータ設定
	*/
	private void SetParam(string _key, float _ratioFrom, float _ratioTo, float _paramFrom, float _paramTo)
	{
		// Values are truncated toward zero before comparing; for example, 120.7 and 125.2 become
		// 120 and 125, which shows "(+5)".
		int vFrom = (int)_paramFrom;
		int	vTo	  = (int)_paramTo;
		if (vFrom < vTo)
		{
			// Increases and decreases use the same colour and differ only by sign.
			widgets.SetText(_key, string.Format(": {0:f1} → {1:f1} <color=#DA0F00>(+{2})</color>", _ratioFrom, _ratioTo, vTo- vFrom));
		}
		else if (vFrom > vTo)
		{
			widgets.SetText(_key, string.Format(": {0:f1} → {1:f1} <color=#DA0F00>(-{2})</color>", _ratioFrom, _ratioTo, vFrom - vTo));
		}
		else
		{
			// When the truncated values are equal, no bracketed difference is shown.
			widgets.SetText(_key, string.Format(": {0:f1} → {1:f1}", _ratioFrom, _ratioTo));
		}
	}
	#endregion
}
