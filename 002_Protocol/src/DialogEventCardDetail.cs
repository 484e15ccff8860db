/*
 * Shows the detail of one mass of a bingo event sheet and lets the player switch masses by tapping
 * mini cards. SetParam must run before Open, because UpdateDialog reads the stored sheet, massesDB
 * and index. Open and OnClick_Cards both redraw through UpdateDialog. It marks each card cleared
 * or not by matching mass ids against the sheet's cleared list and highlights the selected card.
 * It then fills the mission text, reward and related stage icon from the selected mass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 各詳細サブメニュー
/// </summary>
public class DialogEventCardDetail : DialogOk {

	// インスペクタ
	[Header("Widgets")]
	public Text					mission;		//!< ミッションセリフ
	public UIStageThumb			stageIcon;		//!< 関連ステージ
	public UIBingoReward		reward;			//!< ゴール報酬
	public UIBingoCard[]		cards;			//!< ミニカード

	// フィールド
	private BingoDB.Mass[]		massesDB;
	/// <summary>
	/// Used as an index into both cards and massesDB, so it must be below the length of each.
	/// </summary>
	private int					index;			//!< 左上0～右下Max

	private GameData.BingoEventSheet sheet;
	//====================================================================================================
	/*!
		@brief	パラメータのセット
	*/
	public void SetParam(GameData.BingoEventSheet _sheet, int _index) {

		sheet =	_sheet;
		// Cached for the mission, reward and stage parts of UpdateDialog; the card loop fetches
		// the same sheet's masses again into a local array.
		massesDB = BingoDB.f_GetMassDataArrayBySheetNum( _sheet.sheet_number );
		index    = _index; 

	}

	//====================================================================================================
	/*!
		@brief	ダイアログの開始
	*/
	public override void Open()
	{
		base.Open();
		UpdateDialog();
	}

	//====================================================================================================
	/*!
		@brief	ダイアログの終了
	*/
	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		
	}
	//====================================================================================================
	/*!
		@brief	ミニカードクリック時
	*/
	public void OnClick_Cards(int _index) {
		index = _index;
		UpdateDialog();
	}
	//====================================================================================================
	/*!
		@brief	CloseButtonクリック時
	*/
	public void OnClick_CloseButton() {
		Close (false);
	}
	    
    #region utility	
	//====================================================================================================
	/*!
		@brief	ダイアログ表示の更新
	*/
    private void UpdateDialog() {
		BingoDB.Mass[]	_masses		= BingoDB.f_GetMassDataArrayBySheetNum(sheet.sheet_number);                    
		//カードのセット＆ハイライト
		bool _isOn = false;
		// The loop indexes cards with the mass position, so cards needs at least as many entries
		// as the sheet has masses.
		for (int _i = 0; _i < _masses.Length; _i++) {
			var _isClear = false;
			if (Array.Exists<int>(sheet.cleared_mass_id, _clearedMass => _clearedMass == _masses[_i].mass_id )) {
				_isClear = true;
			}
			// Every card is first reset to its normal look, so a highlight from an earlier
			// selection does not remain.
			cards[_i].SetNormal (_isClear, string.Empty);
			if (_i == index) {
				// 現在のカードのクリアフラグ
				_isOn = _isClear;		
			}
		}
		// Applied after the loop so it overrides the SetNormal call just made on the selected
		// card, using that card's clear flag.
		cards[index].SetHighlight(_isOn, string.Empty);

		//ミッションの更新
		BingoDB.MassLocalize _missionData =  BingoDB.f_GetMassLocalizeDataByMassID(massesDB[index].mass_id);
		// The mission text always comes from the japanese field of the localize row.
		mission.text = _missionData.japanese;
		
		//達成度の更新
		bool _isClear2 = Array.Exists<int>(sheet.cleared_mass_id, _clearedMass => _clearedMass == massesDB[index].mass_id );
		
		reward.SetReward(massesDB[index].reward_type,massesDB[index].reward_id,massesDB[index].reward_param,_isClear2);
		
		//関連ステージの更新
		if (massesDB[index].target_stage_id > 0)
		{
			// A target_stage_id of zero or below hides the stage thumbnail instead of showing an
			// empty one.
			stageIcon.gameObject.SetActive( true );
			stageIcon.SetById(massesDB[index].target_stage_id);
		}
		else
		{
			stageIcon.gameObject.SetActive( false );
		}	
	}
	#endregion
}
