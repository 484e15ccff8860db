/*
 * Popup that shows one battle map stage. OpenStageDetail pushes it onto the popup stack by name,
 * then fills its texts from the map layout, the battle database and the user who opened the stage.
 * Open and Close also drive the inner window, and Open turns on raycast blocking and the HUD's
 * upper buttons. Each button listener turns raycast blocking off first. Left closes the popup,
 * center hands control to the stage, and right pushes the Menu popup while keeping the upper
 * buttons shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagePopupBattleMapStageDetail : PopupBase {

	//------------------------------------------------------
	//Widgets
	//------------------------------------------------------
	[Header( "Widgets" )]
	public PopupWindow window;

	public Text titleText;

	public Text heartCountText;

	public UITamaNekoThumb userIcon;
	public Text userNameText;
	
	public Text totalScoreText;
	
	public Text playCountText;

	public Text hintText;

	public void OpenStageDetail( int _stageNumber )
	{
		GeneralRoot.popup.PushOpen( "StageBattleMapStageDetail" );
		SetParamStageDetail( _stageNumber );
	}

	//-------------------------------------------------------------------
	//ポップアップオープン時の処理
	//-------------------------------------------------------------------
	public override void Open()
	{
		base.Open();

		blocksRaycasts = true;
		GeneralRoot.hud.UpsideButtons( true );

		window.Open();
	}

	public override void Close( bool _quick = false )
	{
		base.Close( _quick );

		window.Close( _quick );
	}

	//-------------------------------------------------------------------
	//ボタンのリスナー
	//-------------------------------------------------------------------
	public override void LeftButtonListener()
	{
		blocksRaycasts = false;
		GeneralRoot.hud.UpsideButtons( false );

		GeneralRoot.popup.ClosePop();
	}
	public override void CenterButtonListener()
	{
		blocksRaycasts = false;
		GeneralRoot.hud.UpsideButtons( false );

		GeneralRoot.stage.OnClick_CenterButton_BattleMapStageDetail();
	}
	public override void RightButtonListener()
	{
		blocksRaycasts = false;
		GeneralRoot.hud.UpsideButtons( true );

		GeneralRoot.popup.PushOpen( "Menu" );
	}

	//-------------------------------------------------------------------
	//ステージ詳細
	//-------------------------------------------------------------------
	private void SetParamStageDetail( int _stageNumber )
	{
		ProtocolBattle.StageLayout data = BattleMapData.Instance.GetStageInfo( _stageNumber );
		BattleDB.Stage db_stageData = BattleDB.f_GetStageDataByStageID( data.stage_id );
		BattleDB.StageLocalize loc_stageData = BattleDB.f_GetStageLocalizeDataByStageID( data.stage_id );

		// Stays null when the stage has no stageData or the user lookup finds nobody; the icon is
		// then hidden and the name cleared.
		ProtocolBattle.BattleUserData userData = null;
		if( data.stageData != null )
		{
			userData = BattleMapData.Instance.GetUserInfoByUserID( data.stageData.open_user_id );
		}

		titleText.text = loc_stageData.GetLocalizeName();
		
		heartCountText.text = db_stageData.use_heart_count.ToString();

		if( userData != null )
		{
			userIcon.gameObject.SetActive( true );
			userIcon.SetById( userData.profile_character_id );
			userNameText.text = userData.user_name;
		}
		else
		{
			userIcon.gameObject.SetActive( false );
			userNameText.text = string.Empty;
		}

		// Without stageData, the total score and play count show as 0.
		if( data.stageData != null )
		{
			totalScoreText.text = data.stageData.total_score.ToString();
			playCountText.text = data.stageData.play_count.ToString();
		}
		else
		{
			totalScoreText.text = "0";
			playCountText.text = "0";
		}

		// The hint is read from the japanese_hint field, while the title goes through
		// GetLocalizeName.
		hintText.text = loc_stageData.japanese_hint;
	}
}
