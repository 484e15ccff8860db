/*
 * Drives the quest result screen for three kinds of result: a normal stage, a boss stage and a
 * growth stage. A SetParam overload stores the server's end-of-shooting response, resets and fills
 * the widgets, and picks a ResultMode; StartResult then launches the matching coroutine sequence.
 * Each sequence chains its steps one after another, waiting on count-ups, animations, dialogs and
 * tutorials before moving on. Setup and the sequences share state in private fields: the stored
 * response, isClear, toScore, toCoin, isTerritoryUp and the spawned character model. Input is held
 * by foreground.blocksRaycastsSub for the whole sequence and handed back only while a tutorial
 * scenario runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Extra;
using Extra.UI;

public class UIResultMainNormal : UIResultMainBase
{
	#region Enum

	/// <summary>
	/// Normal and Boss come from the regular shooting response, chosen by the stage's boss flag;
	/// Growth comes from the growth response; ResultModeMax is the unset value.
	/// </summary>
	public enum ResultMode
	{
		Normal = 0,
		Boss,
		Growth,

		ResultModeMax
	};

	#endregion

	#region Public Fields

	/// <summary>
	/// These GameObjectList fields switch which child panel is visible by a name string passed to
	/// Change, so the names used below must exist in each list.
	/// </summary>
	public GameObjectList	stageInfoList;
	public GameObjectList	dropInfoList;
	public GameObjectList	missionOrRewardList;
	public GameObjectList	torusCharaList;

	public Animator			statusResult;
	public GameObjectList	status;
	public GameObject		particleClear;
	public GameObjectList	stageNameList;
	public Text				normalStageName;
	public UIStageThumb		normalStageIcon;
	public Text				bossStageName;
	public ImageValue		scoreValue;
	public Text				bossName;
	public Transform		missionRoot;
	public Text				targetScoreText;
	public ImageValue		hitRateValue;
	public GameObject		hitRateBonus;
	public GameObject		effectHitRateBonusStar;
	public ImageValue		comboCountValue;
	public GameObject		comboBonus;
	public GameObject		effectComboBonusStar;
	public GameObject		effectBonusScore;
	public UITerritoryGrade	territoryGrade;
	public Text				userExpText;
	public Text				normalCoinText;
	public Text				bossCoinText;
	public ItemScrollView	dropScrollView;
	public GameObjectList	dropItemPanelList;

	/// <summary>
	/// Parent for the boss model, which is destroyed and rebuilt on every boss setup.
	/// </summary>
	public Transform		bossModelParent;

	public GameObjectList	growthClearRewardList;
	public UIItemThumb		growthClearRewardIcon;
	public Text				growthClearRewardCountText;

	public GameObject		growthBG;
	public Transform		growthModelParent;

	#endregion

	#region Properties

	/// <summary>
	/// Reports true when no model exists, as on a normal stage, so callers only wait on loading for
	/// boss and growth results.
	/// </summary>
	public bool	isLoaded	{get{ return model == null ? true : model.isLoaded; }}

	#endregion

	#region Public Methods

	#region UnityEngine methods

	void Awake()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}

	#endregion

	/// <summary> シューティング結果の情報をセットします </summary>
	/// <param name="_endShooting"> 終了情報 </param>
	public void SetParam(ProtocolQuest.RecvEndShooting _endShooting)
	{
		recvEndShooting = _endShooting;

		// Reads recvEndShooting, so the field must be assigned first.
		SetParamResult();
	}

	public void SetParam(ProtocolQuest.RecvEndGrowthShooting _endGrowthShooting)
	{
		recvEndGrowthShooting = _endGrowthShooting;

		// The growth overload fills recvEndGrowthShooting and leaves recvEndShooting as it was.
		SetParamResultGrowth();
	}

	/// <summary> 結果演出を開始 </summary>
	public void StartResult()
	{
		// The coroutines are started by name string, so renaming any of them silently breaks the
		// sequence. If no SetParam overload has been called, resultMode is still ResultModeMax and
		// nothing starts. A skip left from an earlier result of this reused screen is cleared.
		isSkip = false;
		switch( resultMode )
		{
		case ResultMode.Normal:
			StartCoroutine(	"StartResultNormalSequence" );
			break;
		case ResultMode.Boss:
			StartCoroutine(	"StartResultBossSequence" );
			break;
		case ResultMode.Growth:
			StartCoroutine(	"StartResultGrowthSequence" );
			break;
		}
	}

	#endregion

	#region Main Private Methods
	/// <summary>
	/// True only on the first clear of one fixed stage ID; passed to CharacterExpUp as its third
	/// argument.
	/// </summary>
	private bool	IsExpTutorialStage()
	{
		return ( recvEndShooting.isFirstClear == 1 && recvEndShooting.stageID == 101001002 );
	}

	/// <summary>
	/// Normal order: show the ranking panel, count score from 0 to ShootingCtx.score, then the
	/// hit-rate and combo bonuses toward toScore, clear/fail status, particle, territory, drops,
	/// user and character exp, weekly high score, and finally missions.
	/// </summary>
	IEnumerator	StartResultNormalSequence()
	{
		isFinished = false;
		GeneralRoot.foreground.blocksRaycastsSub = true;

		yield return StartCoroutine(	"SetResult" );

		yield return StartCoroutine(	ScoreCountUp( scoreValue, 0, ShootingCtx.score, effectBonusScore ) );
		yield return StartCoroutine(	HitRateCountUp( hitRateValue, hitRateBonus, scoreValue, effectHitRateBonusStar, effectBonusScore ) );
		yield return StartCoroutine(	ComboCountUp( comboCountValue, comboBonus, scoreValue, toScore, effectComboBonusStar, effectBonusScore ) );

		yield return StartCoroutine(	SetStatus( true ) );

		yield return StartCoroutine(	"StartClearParticle" );

		yield return new WaitForSeconds(	1f );

		yield return StartCoroutine(	"TerritoryUp" );

		yield return StartCoroutine(	"DispDrop" );

		yield return StartCoroutine(	UserExpUp( recvEndShooting.bonusData.user_exp, false ) );
		yield return StartCoroutine(	CharacterExpUp( recvEndShooting.bonusCharacterDatas, recvEndShooting.characterInfos, IsExpTutorialStage(), false ) );
		yield return StartCoroutine(	HighScore( scene.oldWeeklyScore, recvEndShooting.score, recvEndShooting.isWeeklyHighScore == 1, 1 ) );

		yield return StartCoroutine(	"MissionClear" );

		GeneralRoot.foreground.blocksRaycastsSub = false;
		isFinished = true;
	}

	/// <summary>
	/// The boss sequence has no score count-up, so SetStatus(false) skips the ranking fade-out,
	/// because SetResult never showed that panel here; drops were already built during setup.
	/// </summary>
	IEnumerator	StartResultBossSequence()
	{
		isFinished = false;

		GeneralRoot.foreground.blocksRaycastsSub = true;

		yield return StartCoroutine(	"SetBossStatus" );
		yield return StartCoroutine(	SetStatus( false ) );

		yield return StartCoroutine(	"StartClearParticle" );

		GeneralRoot.foreground.blocksRaycastsSub = false;
		isFinished = true;
	}

	IEnumerator	StartResultGrowthSequence()
	{
		isFinished = false;

		GeneralRoot.foreground.blocksRaycastsSub = true;

		yield return StartCoroutine(	"SetResult" );

		// Unlike the normal sequence, no bonus-score effect object is passed for the plain score
		// count.
		yield return StartCoroutine(	ScoreCountUp( scoreValue, 0, ShootingCtx.score, null ) );
		yield return StartCoroutine(	HitRateCountUp( hitRateValue, hitRateBonus, scoreValue, effectHitRateBonusStar, effectBonusScore ) );
		yield return StartCoroutine(	ComboCountUp( comboCountValue, comboBonus, scoreValue, toScore, effectComboBonusStar, effectBonusScore ) );

		yield return StartCoroutine(	"SetGrowthCharaStatus" );
		yield return StartCoroutine(	SetStatus( true ) );

		yield return StartCoroutine(	"StartClearParticle" );

		yield return new WaitForSeconds(	1f );

		yield return StartCoroutine(	"DispDrop" );
		yield return StartCoroutine(	"ClearReward" );

		yield return StartCoroutine(	UserExpUp( recvEndGrowthShooting.bonusData.user_exp, false ) );
		// The first exp pass receives the target-character bonus array only when it is non-empty,
		// otherwise null; the second pass below then animates those target bonuses on their own
		// with the last flag true.
		yield return StartCoroutine(	CharacterExpUp( recvEndGrowthShooting.bonusCharacterDatas, recvEndGrowthShooting.characterInfos, false, false,
										( recvEndGrowthShooting.bonusTargetCharacterDatas != null && recvEndGrowthShooting.bonusTargetCharacterDatas.Length > 0 ) ? recvEndGrowthShooting.bonusTargetCharacterDatas : null
										 ) );

		if( recvEndGrowthShooting.bonusTargetCharacterDatas != null && recvEndGrowthShooting.bonusTargetCharacterDatas.Length > 0 )
		{
			yield return StartCoroutine(	CharacterExpUp( recvEndGrowthShooting.bonusTargetCharacterDatas, recvEndGrowthShooting.characterInfos, false, true ) );
		}

		GeneralRoot.foreground.blocksRaycastsSub = false;
		isFinished = true;
	}

	/// <summary>
	/// Poses the boss model that SetParamResultBoss created, then holds for half a second before
	/// the status appears.
	/// </summary>
	IEnumerator	SetBossStatus()
	{
		if( isClear )
		{
			model.ChangeState( "down_loop_front", true );
		}
		else
		{
			model.ChangeState( "laugh_front", true );
		}

		yield return new WaitForSeconds( 0.5f );
	}

	/// <summary>
	/// Same as the boss pose step, but on the growth character model built in SetParamResultGrowth.
	/// </summary>
	IEnumerator	SetGrowthCharaStatus()
	{
		if( isClear )
		{
			model.ChangeState( "idle_win", true );
		}
		else
		{
			model.ChangeState( "idle_down", true );
		}

		yield return new WaitForSeconds( 0.5f );
	}

	IEnumerator	SetResult()
	{
		statusResult.gameObject.SetActive( true );

		yield return new WaitForSeconds( 0.5f );
	}

	/// <summary>
	/// With _isResultAnime the ranking panel fades out for half a second before the Clear or Failed
	/// panel and its sound effect replace it.
	/// </summary>
	IEnumerator	SetStatus( bool _isResultAnime = false )
	{
		if( _isResultAnime )
		{
			statusResult.CrossFade( "UIResultRanking_Disappear", 0.05f );
			yield return new WaitForSeconds( 0.5f );
		}

		if( isClear )
		{
			AudioManager.f_PlaySE( "StageClear" );
			status.Change("Clear");
		}
		else
		{
			AudioManager.f_PlaySE( "StageFail" );
			status.Change("Failed");
		}
	}

	/// <summary> クリアパーティクル </summary>
	IEnumerator	StartClearParticle()
	{
		// On failure the particle object is switched off so none is left showing from an earlier
		// clear.
		if( isClear )
		{
			particleClear.SetActive( true );
			yield return new WaitForSeconds( 0f );
		}
		else
		{
			particleClear.SetActive( false );
		}
	}

	/// <summary> 領土の上昇演出 </summary>
	IEnumerator	TerritoryUp()
	{
		// The first-clear path counts up from the start, opens the territory-gained dialog and
		// then a tutorial; later clears count up only when add_score is positive and open the
		// level-up dialog only if SetParamResultNormal found a grade rise.
		if( recvEndShooting.isFirstClear == 1 )
		{
			territoryGrade.StartCountUpFirstClear( 1, 0 );
			while( !territoryGrade.isFinished )
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds( 0f );

			scene.dialogManager.OpenGetTerritory( recvEndShooting.stageID );
			while( !scene.dialogManager.isClosed )
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds( 0f );

			// Input blocking is lifted so the tutorial can take touches; the finish callback
			// blocks input again before the loop lets the sequence go on.
			GeneralRoot.foreground.blocksRaycastsSub = false;
			bool _isEnd = false;
			GeneralRoot.tutorial.RunScenario( GeneralTutorial.ScenarioId.GetNyawabari,
				(GeneralTutorial.FinishedRecv _recv) => { GeneralRoot.foreground.blocksRaycastsSub = true; _isEnd = true; } );
			while( !_isEnd )
			{
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			if( recvEndShooting.bonusStageData.add_score > 0 )
			{
				PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo( recvEndShooting.stageID );
				int _startScore = _stageInfo.total_score;
				int _endScore = _startScore + recvEndShooting.bonusStageData.add_score;
				// Counts from the stored total to the total plus this run's add_score, e.g.
				// total_score 500 and add_score 120 count from 500 to 620.
				territoryGrade.StartCountUpTerritory( recvEndShooting.stageID, _startScore, _endScore, 1, 0 );
				while( !territoryGrade.isFinished )
				{
					yield return new WaitForEndOfFrame();
				}

				yield return new WaitForSeconds( 0f );
			}

			if( isTerritoryUp )
			{
				scene.dialogManager.OpenTerritoryUp( recvEndShooting.stageID, recvEndShooting.bonusStageData.add_score );
				while( !scene.dialogManager.isClosed )
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds( 0f );

				GeneralRoot.foreground.blocksRaycastsSub = false;
				bool _isEnd = false;
				GeneralRoot.tutorial.RunScenario( GeneralTutorial.ScenarioId.NyawabariUp,
					(GeneralTutorial.FinishedRecv _recv) => { GeneralRoot.foreground.blocksRaycastsSub = true; _isEnd = true; } );
				while( !_isEnd )
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}

	/// <summary> ミッションクリア演出 </summary>
	IEnumerator MissionClear()
	{
		// On a mission clear the icons show one more cleared mission than the stored count; with
		// mission_clear_count 1, icons 0 and 1 become Clear and icon 2 NotClear. The loop covers
		// three icons only.
		if( recvEndShooting.isMissionClear == 1 )
		{
			PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo( recvEndShooting.stageID );
			int _clearedMissionCount = _stageInfo.mission_clear_count + 1;

			for( int _i = 0; _i < 3; _i ++ )
			{
				missionRoot.Find( "MissionIcon" + _i ).GetComponent<ImageList>().Change( _clearedMissionCount > _i ? "Clear" : "NotClear" );
			}

			yield return new WaitForSeconds( 0f );

			scene.dialogManager.OpenMissionClear( recvEndShooting.stageID );
			while( !scene.dialogManager.isClosed )
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds( 0f );

			GeneralRoot.foreground.blocksRaycastsSub = false;
			bool _isEnd = false;
			GeneralRoot.tutorial.RunScenario( GeneralTutorial.ScenarioId.ClearMission,
				(GeneralTutorial.FinishedRecv _recv) => { GeneralRoot.foreground.blocksRaycastsSub = true; _isEnd = true; } );
			while( !_isEnd )
			{
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			if( recvEndShooting.isClear == 1 )
			{
				PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo( recvEndShooting.stageID );

				// Without a mission clear, the failed-mission dialog opens only on a stage clear
				// where the stage is in challenge mode with fewer than three missions cleared, and
				// it is given the run's score.
				if( _stageInfo.is_challenge_mission && _stageInfo.mission_clear_count < 3 )
				{
					scene.dialogManager.OpenMissionFailed( recvEndShooting.stageID, toScore );
					while( !scene.dialogManager.isClosed )
					{
						yield return new WaitForEndOfFrame();
					}
					yield return new WaitForSeconds( 0f );
				}
			}
		}
	}

	/// <summary> ドロップ演出 </summary>
	IEnumerator DispDrop()
	{
		// The coin text counts up from 0 to toCoin only on a clear; a failed run keeps the "0"
		// written during setup.
		if( isClear )
		{
			yield return StartCoroutine( CountUpText( normalCoinText, 0, toCoin, countUpTime ) );
		}

		SetDrop();

		// Animates the drop list built by SetDrop, so SetDrop must run first.
		yield return StartCoroutine( StartBonusDrop( dropScrollView, 8 ) );

		yield return new WaitForSeconds( 0f );
	}

	/// <summary> 姫からの一言演出 </summary>
	IEnumerator ClearReward()
	{
		// Picks a random princess line from category 1 on a clear or 2 on a failure; with no lines
		// found it only logs a warning and no dialog opens.
		GrowthDB.PrincessText[] _princessTextDBs = GrowthDB.f_GetPrincessTextDataArrayByCategory( (isClear == true ? 1 : 2 ) );

		if( _princessTextDBs.Length > 0 )
		{
			int _index = Random.Range( 0, _princessTextDBs.Length );
			string _message = string.Empty;
			int _rewardItemID = 0;
			int _rewardItemCount = 0;

			if( isClear )
			{
				// isClear 1 時のみメッセージを変更する

				string _itemName = string.Empty;

				if( recvEndGrowthShooting.clearBonusItemDatas != null && recvEndGrowthShooting.clearBonusItemDatas.Length > 0 )
				{
					// Only the first clear-bonus item is named and rewarded.
					ItemDB.Localize _itemDB = ItemDB.f_GetLocalizeById( recvEndGrowthShooting.clearBonusItemDatas[ 0 ].item_id );
					_itemName = _itemDB.name;

					_rewardItemID = recvEndGrowthShooting.clearBonusItemDatas[ 0 ].item_id;
					_rewardItemCount = recvEndGrowthShooting.clearBonusItemDatas[ 0 ].item_count;
				}
				else
				{
					Debug.LogWarning( "API mada!" );
					_itemName = "dummy";
					_rewardItemID = 210001001;
					_rewardItemCount = 1;
				}

				// The chosen message is a format string whose first placeholder takes the reward
				// item's name.
				_message = string.Format( _princessTextDBs[ _index ].message, _itemName );
			}
			else
			{
				// On a failure the message is used as is, and the reward item ID and count passed
				// to the dialog stay 0.
				_message = _princessTextDBs[ _index ].message;
			}

			scene.dialogManager.OpenGrowthReward( isClear, _message, _rewardItemID, _rewardItemCount );

			while( !scene.dialogManager.isClosed )
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds( 0f );
		}
		else
		{
			Debug.LogWarning( "Princess Text Not Found!" );
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// A boss_stage_flg of 0 selects the normal layout, any other value the boss layout; the shared
	/// status, drop lists and result values are filled afterwards for both.
	/// </summary>
	private void SetParamResult()
	{
		TourDB.Stage _stage = TourDB.f_GetStageDataByStageID( recvEndShooting.stageID );

		if( _stage.boss_stage_flg == 0 )
		{
			SetParamResultNormal();
		}
		else
		{
			SetParamResultBoss();
		}

		status.Change("None");

		// Bonus items are grouped before SetDrop reads listBonusItem; the extra omake list is
		// grouped here and not in the growth setup.
		listBonusItem = GetGroupingItem( recvEndShooting.bonusItemDatas );
		listBonusOmakeItem = GetGroupingItem( recvEndShooting.bonusOmakeItemDatas );

		// アイテム
		dropItemPanelList.Change("None");

		isClear = recvEndShooting.isClear == 1;
		toCoin = recvEndShooting.bonusData.coin;
		toScore = recvEndShooting.score;

		if( _stage.boss_stage_flg != 0 )
		{
			// Boss results build the drop list right away because the boss sequence never runs
			// DispDrop.
			SetDrop();
		}
	}

	/// <summary>
	/// Resets every counter to zero for the count-ups and shows the mission icons from the stored
	/// count, before this run is added.
	/// </summary>
	private void SetParamResultNormal()
	{
		PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo( recvEndShooting.stageID );

		growthBG.SetActive( false );

		stageInfoList.Change("Normal");
		dropInfoList.Change("Normal");
		stageNameList.Change("Normal");
		missionOrRewardList.Change("Mission");
		torusCharaList.Change("Torus");

		SetTitleNormal( recvEndShooting.stageID );

		scoreValue.value = 0;
		targetScoreText.text = _stageInfo.stageDB.target_score.ToString();

		// ミッション
		int _clearedMissionCount = _stageInfo.mission_clear_count;
		for( int _i = 0; _i < 3; _i ++ )
		{
			missionRoot.Find( "MissionIcon" + _i ).GetComponent<ImageList>().Change( _clearedMissionCount > _i ? "Clear" : "NotClear" );
		}

		hitRateValue.value = 0;

		comboCountValue.value = 0;

		// 領土
		territoryGrade.SetTerritory( recvEndShooting.stageID, _stageInfo.total_score, 0 );
		territoryGrade.SetEnableButton( false );

		// 経験値
		userExpText.text = recvEndShooting.bonusData.user_exp.ToString();

		// コイン
		normalCoinText.text = "0";

		TourDB.StageTerritoryGrade _startTerritory = TourDB.f_GetStageTerritoryGradeByStageID( recvEndShooting.stageID, _stageInfo.total_score );
		// A grade rise is detected by comparing grades before and after add_score; if either
		// lookup returns null or the grade stays equal, isTerritoryUp is not set here.
		TourDB.StageTerritoryGrade _endTerritory = TourDB.f_GetStageTerritoryGradeByStageID( recvEndShooting.stageID, _stageInfo.total_score + recvEndShooting.bonusStageData.add_score );

		if( _startTerritory != null &&
		    _endTerritory != null &&
		    _startTerritory.territory_grade < _endTerritory.territory_grade )
		{
			isTerritoryUp = true;
		}

		resultMode = ResultMode.Normal;
	}

	/// <summary>
	/// Titles use the boss stage itself when boss_stage_flg is 1 and TourCtx.jumpStageID for other
	/// non-zero values.
	/// </summary>
	private void SetParamResultBoss()
	{
		TourDB.Stage _stage = TourDB.f_GetStageDataByStageID( recvEndShooting.stageID );

		stageInfoList.Change("Boss");
		dropInfoList.Change("Boss");

		if( _stage.boss_stage_flg == 1 )
		{
			stageNameList.Change("Normal");
			SetTitleNormal( recvEndShooting.stageID );
		}
		else
		{
			stageNameList.Change("Normal");
			SetTitleNormal( TourCtx.jumpStageID );
		}

		// モンスター
		int _matoBossNo = ( _stage.boss_model_id % 10000000 ) / 100;
		// The localized boss ID is rebuilt from the model ID: boss_model_id 110012345 gives 12345
		// after the modulo, 123 after dividing by 100, and 120012300 after the multiply and add.
		int _matoBossID = _matoBossNo * 100 + 120000000;
		NekoDB.LocalizeMatoBoss _matoboss =  NekoDB.f_GetLocalizeMatoBossById( _matoBossID );

		bossName.text = _matoboss.name;

		// Any model from an earlier result is destroyed first, so only one model is ever held.
		if( model != null )
		{
			Destroy( model.gameObject );
			model = null;
		}

		// Boss results never show a territory rise, so the flag is cleared for TourCtx-independent
		// reuse of the screen.
		model = CharacterModel.NewByModelID( _stage.boss_model_id, bossModelParent, new Vector3( 0, 0.5f, 0 ), new Vector3( 1.8f, 1.8f, 1.8f ) );

		bossCoinText.text = recvEndShooting.bonusData.coin.ToString();

		isTerritoryUp = false;

		resultMode = ResultMode.Boss;
	}

	/// <summary>
	/// Writes the localized stage name and sets the thumbnail from the same stage ID.
	/// </summary>
	private void SetTitleNormal( int _stageID )
	{
		TourDB.StageLocalize _stageDB = TourDB.f_GetStageLocalizeDataByStageID( _stageID );
		normalStageName.text =  _stageDB.GetLocalizeName();

		normalStageIcon.SetById( _stageID );
	}

	/// <summary>
	/// Writes only the boss stage name label; the thumbnail is left as it is.
	/// </summary>
	private void SetTitleBoss( int _stageID )
	{
		TourDB.StageLocalize _stageDB = TourDB.f_GetStageLocalizeDataByStageID( _stageID );
		bossStageName.text =  _stageDB.GetLocalizeName();
	}

	/// <summary>
	/// Uses the normal layout panels but shows the character panel instead of missions, names the
	/// stage from the growth localize table and sets the icon from stage_icon rather than the stage
	/// ID.
	/// </summary>
	private void SetParamResultGrowth()
	{
		GrowthDB.Stage _growthStage = GrowthDB.f_GetStageDataByStageID( recvEndGrowthShooting.stageID );
		GrowthDB.StageLocalize _growthStageLocalize = GrowthDB.f_GetStageLocalizeDataByStageID( recvEndGrowthShooting.stageID );

		growthBG.SetActive( true );

		stageInfoList.Change("Normal");
		dropInfoList.Change("Normal");
		stageNameList.Change("Normal");

		normalStageName.text = _growthStageLocalize.japanese;
		normalStageIcon.SetById( _growthStage.stage_icon );

		missionOrRewardList.Change("None");
		torusCharaList.Change("Chara");

		scoreValue.value = 0;
		targetScoreText.text = _growthStage.target_score.ToString();

		hitRateValue.value = 0;

		comboCountValue.value = 0;

		// 経験値
		userExpText.text = recvEndGrowthShooting.bonusData.user_exp.ToString();

		// コイン
		normalCoinText.text = "0";

		if( model != null )
		{
			Destroy( model.gameObject );
			model = null;
		}
		// The growth model is built from the character whose serial is stored in
		// ShootingCtx.growthCharacterSerial.
		PlayerData.CharacterInfo _charaInfo = PlayerData.f_GetCharacterInfo( ShootingCtx.growthCharacterSerial );
		model = CharacterModel.NewByCharaID( _charaInfo.character_id, growthModelParent, new Vector3( 0, -0.3f, 0 ), new Vector3( 2.5f, 2.5f, 2.5f ) );

		// アイテム
		listBonusItem = GetGroupingItem( recvEndGrowthShooting.bonusItemDatas );

		dropItemPanelList.Change("None");

		isClear = recvEndGrowthShooting.isClear == 1;
		toCoin = recvEndGrowthShooting.bonusData.coin;
		toScore = recvEndGrowthShooting.score;

		resultMode = ResultMode.Growth;
	}

	/// <summary> ドロップ作成 </summary>
	private void SetDrop()
	{
		if( listBonusItem.Count > 0 )
		{
			dropItemPanelList.Change("Get");
			dropScrollView.CreateElements( listBonusItem.Count );
		}
		else
		{
			dropItemPanelList.Change("NotGet");
		}
	}

	#endregion

	#region Private Fields

	/// <summary>
	/// Stays ResultModeMax until a SetParam overload runs, which keeps StartResult from starting
	/// any sequence.
	/// </summary>
	private ResultMode					resultMode			= ResultMode.ResultModeMax;
	private ProtocolQuest.RecvEndShooting	recvEndShooting		= null;
	private ProtocolQuest.RecvEndGrowthShooting	recvEndGrowthShooting = null;
	private bool						isTerritoryUp		= false;
	/// <summary>
	/// Owned by this screen: each setup destroys the previous model before creating a new one.
	/// </summary>
	private CharacterModel				model				= null;
	private bool						isClear				= false;
	/// <summary>
	/// Target values for the score and coin count-ups, copied from the response during setup.
	/// </summary>
	private int							toScore				= 0;
	private int							toCoin				= 0;

	#endregion
}
