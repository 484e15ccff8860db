//---------------------------------------------
// Stage の管理
//--------------------------------------------------
//	機能
//	・ヘッダーのポップアップの管理
//	・選択したステージの詳細設定
//--------------------------------------------------
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Stage selection controller. Each Open* entry point resets the shared state, sets the mode and
/// stage IDs, loads data over the network and then opens a popup. The button handlers check hearts
/// and the deck, then send the start request that matches the mode. The receive handlers registered
/// in Start turn a zero result into the move to the shooting or result scene.
/// </summary>
public class GeneralStage : GeneralScene
{
	// インスペクタ設定
	[Header("Popups")]
	public StagePopupStageDetail popupStageDetail;						// ステージの詳細ポップアップ
	public StagePopupSelectChara popupSelectChara;						// ステージ用キャラクター選択ポップアップ
	public StagePopupSelectBanneko popupSelectBanneko;					// ステージ用番猫選択ポップアップ
	public StagePopupBattleMapStageDetail popupBattleMapStageDetail;	// 団毛祭のステージ詳細ポップアップ

	[Header("Extends")]
	public StageSelectChara selectChara;			// バナー用キャラクター選択処理
	public StageSelectBanneko selectBanneko;		// バナー用番猫選択処理
	public StageDialogManager dialogManager;		// ダイアログ管理

	// クラス変数
	private int[] currentCharacterSerials = new int[3];		// 現在設定しているキャラクターのシリアルNo（３種）
	/// <summary>
	/// Set by OnApplicationQuit so that OnDestroy skips releasing the network callbacks while the
	/// application is shutting down.
	/// </summary>
	private bool appQuit;

	// キャラクター育成のときに必要な情報
	private int growthCharacterSerial = -1;
	/// <summary>
	/// Both growth fields stay -1 outside GrowthCharacter mode. OpenGrowthCharacter sets them, and
	/// RequestStartGrowthShooting and RecvCallback_StartGrowthShooting read them.
	/// </summary>
	private int growthEventID = -1;

	/// <summary>現在読み込んでいるシーンのステージID</summary>
	public int currentStage { get; private set; }
	/// <summary>選択しているステージID</summary>
	public int selectStageID { get; private set; }
	/// <summary>遊び方</summary>
	public Mode mode { get; private set; }
	/// <summary>消費体力</summary>
	public int useHeartCount { get; private set; }
	/// <summary>ブーストタイプ</summary>
	public int boostType { get; private set; }
	/// <summary>ブースト倍率</summary>
	public float boostRate { get; private set; }
	/// <summary>ステージタイプ</summary>
	public int stageType { get; private set; }
	/// <summary>
	/// stageType values as OpenStageDetail sets them: a normal stage, an area boss stage
	/// (boss_stage_flg 1), and a stage boss (jammer) standing on a normal stage.
	/// </summary>
	public const int TYPE_NORMAL = 0;
	public const int TYPE_BOSS = 1;
	public const int TYPE_JAMMER = 2;
	/// <summary>ウィークリーランキングで挑戦しているユーザー情報</summary>
	public PlayerData.WeeklyRankingUserInfo weeklyRankingUserInfo { get; private set; }
	/// <summary>
	/// Stored with weeklyRankingUserInfo by OpenWeeklyChallengeRanking. Both are handed to
	/// ShootingCtx when the weekly start response arrives.
	/// </summary>
	public int weeklyRankingMyRank { get; private set; }

	// ユニティコールバック
	protected override void Awake()
	{
		// The four popups are registered with the shared popup manager here and unregistered in
		// OnDestroy, so they are known to it only while this scene object exists.
		base.Awake();

		// ポップアップ登録
		GeneralRoot.popup.Register(popupStageDetail);
		GeneralRoot.popup.Register(popupSelectChara);
		GeneralRoot.popup.Register(popupSelectBanneko);
		GeneralRoot.popup.Register(popupBattleMapStageDetail);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// ポップアップ登録解除
		GeneralRoot.popup.Unregister(popupStageDetail);
		GeneralRoot.popup.Unregister(popupSelectChara);
		GeneralRoot.popup.Unregister(popupSelectBanneko);
		GeneralRoot.popup.Unregister(popupBattleMapStageDetail);

		// The eight handlers added in Start are released here with the same message types, so each
		// registration has a matching release.
		if(!appQuit)
		{
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_StartShooting, RecvCallback_StartShooting);
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_StageRanking, RecvCallback_StageRanking);
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_KeeperCharacter, RecvCallback_KeeperCharacter);
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_SkipShooting, RecvCallback_SkipShooting);
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_StartDailyRankingShooting, RecvCallback_StartDailyRankingShooting);
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_StartWeeklyRankingShooting, RecvCallback_StartWeeklyRankingShooting);
			NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_StartGrowthShooting, RecvCallback_StartGrowthShooting);
			NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_StartShooting, RecvCallback_StartBattleMapShooting);
		}
	}

	/// <summary>
	/// Callbacks are registered in Start rather than Awake. This list must match the release list
	/// in OnDestroy.
	/// </summary>
	void Start()
	{
		// 受信コールバック登録
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartShooting, RecvCallback_StartShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StageRanking, RecvCallback_StageRanking);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_KeeperCharacter, RecvCallback_KeeperCharacter);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_SkipShooting, RecvCallback_SkipShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartDailyRankingShooting, RecvCallback_StartDailyRankingShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartWeeklyRankingShooting, RecvCallback_StartWeeklyRankingShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartGrowthShooting, RecvCallback_StartGrowthShooting);
		NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_StartShooting, RecvCallback_StartBattleMapShooting);
	}

	void OnApplicationQuit()
	{
		appQuit = true;
	}

	/// <summary>ステージの詳細ポップアップを開く</summary>
	public void OpenStageDetail(int _stageID)
	{
		// パラメーターのリセット
		ResetParam();

		// ResetParam has just cleared the deck, boost, weekly and growth fields. Mode Normal later
		// routes the center button to RequestStartShooting.
		mode = Mode.Normal;
		// Both IDs start equal. selectStageID keeps the stage that was tapped, while currentStage
		// may be replaced below by a stage boss ID.
		selectStageID = currentStage = _stageID;

		// チュートリアルステージなら番猫を初期化
		if (_stageID == 101000001)
		{
			// This path goes straight to keeper selection. It fetches no drop data and leaves
			// stageType at TYPE_NORMAL from ResetParam.
			OnClick_BannekoButton_StageDetail();
			return;
		}

		// ステージの情報
		stageType = TYPE_NORMAL;
		// For stages in player data, a boss flag of 1 takes priority over a stage boss ID.
		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(_stageID);
		if (stageInfo != null)
		{
			if (stageInfo.stageDB.boss_stage_flg == 1)
			{
				stageType = TYPE_BOSS;  // エリアBOSSステージ
				Debug.Log("Area Boss : " + currentStage);
			}
			else if (stageInfo.stage_boss_stage_id > 0)
			{
				stageType = TYPE_JAMMER;	// ステージBOSS
				// From here on currentStage holds the stage boss stage, so drops, ranking, skip,
				// deck loading and the attack bonus use it. selectStageID still names the tapped
				// stage for the jump node and the keeper.
				currentStage = stageInfo.stage_boss_stage_id;
				Debug.Log (string.Format("Stage Boss : StageID({0}) StageBossStageID({1})",selectStageID, currentStage));
			}
		}
		// デバッグステージ用
		else if(currentStage / 100000000 == 9)
		{
			// Reached only for IDs missing from player data. Integer division gives 9 for any ID
			// from 900000000 to 999999999, e.g. 901001001 / 100000000 = 9. The type is then copied
			// from the tour table's boss flag.
			Debug.Log("Debug Stage : " + currentStage);
			TourDB.Stage d = TourDB.f_GetStageDataByStageID (currentStage);
			stageType = d.boss_stage_flg;
		}
		else
		{
			// An unknown ID only logs a warning; drops are still fetched and the popup still
			// opens.
			Debug.LogWarning("Stage ID Error! StageID:" + _stageID);
		}

		// ドロップ情報の取得、読み込み後ポップアップを開く
		{
			// Input stays blocked while drop data loads and is released in the callback, after the
			// detail popup has been pushed.
			GeneralRoot.foreground.blocksRaycastsSub = true;
			ShootingDB.ConnectOnlyDrop(currentStage,delegate
			{
				GeneralRoot.popup.PushOpen("StageStageDetail");
				GeneralRoot.foreground.blocksRaycastsSub = false;
			});
		}
	}

	/// <summary>デイリーチャレンジランキングで挑戦する</summary>
	public void OpenDailyChallengeRanking(int _stageID)
	{
		// パラメーターのリセット
		ResetParam();

		// Ranking modes skip the stage detail popup. useHeartCount is left at 0 from ResetParam
		// here.
		mode = Mode.DailyChallengeRanking;
		selectStageID = currentStage = _stageID;

		// ドロップアイテム情報のみを取得し、読み込み後ポップアップを開く
		GeneralRoot.foreground.blocksRaycastsSub = true;
		// Once drops load, character selection opens with false. The saved daily deck is still
		// read; only the fallback to the prerequisite stage's deck is turned off.
		ShootingDB.ConnectOnlyDrop(currentStage, delegate
		{
			// キャラ選択の準備が出来たらキャラ選択を開く
			OpenSelectChara(false);		// 最終あそんだ記録情報のロードはしない
			GeneralRoot.foreground.blocksRaycastsSub = false;
		});
	}

	/// <summary>ウィークリーチャレンジランキングで挑戦する</summary>
	public void OpenWeeklyChallengeRanking(PlayerData.WeeklyRankingUserInfo _info, int _myRank)
	{
		// パラメーターのリセット
		ResetParam();

		// _info must not be null, because stage_id is read at once and open_user_id and
		// shooting_key are read later by RequestStartWeeklyRankingShooting.
		weeklyRankingUserInfo = _info;
		weeklyRankingMyRank = _myRank;

		mode = Mode.WeeklyChallengeRanking;
		selectStageID = currentStage = weeklyRankingUserInfo.stage_id;

		// ドロップアイテム情報のみを取得し、読み込み後ポップアップを開く
		GeneralRoot.foreground.blocksRaycastsSub = true;
		ShootingDB.ConnectOnlyDrop(currentStage, delegate
		{
			// キャラ選択の準備が出来たらキャラ選択を開く
			OpenSelectChara(false);		// 最終あそんだ記録情報のロードはしない
			GeneralRoot.foreground.blocksRaycastsSub = false;
		});
	}

	/// <summary>キャラクター育成でプレイする</summary>
	public void OpenGrowthCharacter(int _growthEventID, int _stageID, int _characterSerial)
	{
		// パラメーターのリセット
		ResetParam();

		mode = Mode.GrowthCharacter;
		selectStageID = currentStage = _stageID;
		growthCharacterSerial = _characterSerial;
		growthEventID = _growthEventID;

		// イベントを通信して取得後
		GeneralRoot.foreground.blocksRaycastsSub = true;
		// The heart cost can only be read from GrowthDB after the event data has arrived, so both
		// steps run inside the callback.
		GrowthDB.Connect(growthEventID, delegate
		{
			// 消費ハートを取得
			useHeartCount = GrowthDB.f_GetStageDataByStageID(currentStage).use_heart_count;

			// キャラ選択の準備が出来たらキャラ選択を開く
			OpenSelectChara(false);		// 最終あそんだ記録情報のロードはしない
			GeneralRoot.foreground.blocksRaycastsSub = false;
		});
	}

	/// <summary>団毛祭のステージ詳細ポップアップを開く</summary>
	public void OpenBattleMapStageDetail(int _stageNumber)
	{
		// パラメーターのリセット
		ResetParam();

		// ゲーム攻略ステージ情報データの取得・選択
		ProtocolBattle.StageLayout stageLayout = BattleMapData.Instance.GetStageInfo(_stageNumber);

		// _stageNumber is a position in the battle map layout, not a stage ID. The layout supplies
		// the stage ID, and BattleDB supplies its heart cost synchronously before drops load.
		mode = Mode.BattleMap;
		selectStageID = currentStage = stageLayout.stage_id;

		useHeartCount = BattleDB.f_GetStageDataByStageID(stageLayout.stage_id).use_heart_count;

		// ドロップ情報の取得、読み込み後ポップアップを開く
		{
			GeneralRoot.foreground.blocksRaycastsSub = true;
			ShootingDB.ConnectOnlyDrop(currentStage, delegate
			{
				// This popup is opened directly with the stage number instead of being pushed by
				// name.
				popupBattleMapStageDetail.OpenStageDetail( _stageNumber );	// ステージ詳細表示
				GeneralRoot.foreground.blocksRaycastsSub = false;
			});
		}
	}

	//-------------------------------
	// 通信
	//-------------------------------
	/// <summary>ランキング情報を受信</summary>
	private void RecvCallback_StageRanking(Protocol.NetworkRecvData _recv)
	{
		// Only a successful API result opens the ranking dialog; otherwise nothing changes on
		// screen.
		ProtocolQuest.RecvStageRanking recv = (ProtocolQuest.RecvStageRanking)_recv;
		if (recv.apiSuccess)
		{
			dialogManager.OpenDialogStageRanking(recv.stageID);
		}
	}

	/// <summary>射撃開始通知を受信</summary>
	private void RecvCallback_StartShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartShooting recv = (ProtocolQuest.RecvStartShooting)_recv;

		// There are two levels of checks. A failed HTTP call does nothing here, while a delivered
		// non-zero result shows the error dialog, which reloads world data and reopens the current
		// scene.
		if (recv.httpSuccess)
		{
			if (recv.result == 0)
			{
				// ジャンプノードの更新
				TourCtx.f_SetJump(selectStageID);

				// 射撃情報を設定
				ShootingCtx.SetStartShooting(recv, currentCharacterSerials);

				// ハートを消費するようであれば効果音を鳴らす
				UseNekocanSE();

				// 射撃開始アニメーション
				StartCoroutine("WaitStartShootingAnime");
			}
			else
			{
				OpenResultErrorDialog(recv.result);
			}
		}
	}

	/// <summary> キーパーキャラクター変更通知を受信</summary>
	private void RecvCallback_KeeperCharacter(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvKeeperCharacter recv = (ProtocolQuest.RecvKeeperCharacter)_recv;

		// Only a successful response calls CloseRoot; on failure the popups are left as they are.
		if (recv.apiSuccess)
		{
			// ポップアップを閉じる
			GeneralRoot.popup.CloseRoot();
		}
	}

	/// <summary>スキップにより進行を更新される通知を受信</summary>
	private void RecvCallback_SkipShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvSkipShooting recv = (ProtocolQuest.RecvSkipShooting)_recv;

		if (recv.httpSuccess)
		{
			if (recv.result == 0)
			{
				// Skipping updates progress and the jump node from the response, then goes
				// straight to the Result scene without the start animation.
				TourCtx.f_SetSkipShooting(recv);
				TourCtx.f_SetJump(selectStageID);

				// ハートを消費するようであれば効果音を鳴らす
				UseNekocanSE();

				SceneSequence.f_ChangeSceneForce("Result", 1, null);
			}
			else
			{
				OpenResultErrorDialog(recv.result);
			}
		}
	}

	/// <summary>（ステージ選択→キャラ選択）画面でチャレンジランキングのゲーム開始を押したときの通知を受信</summary>
	private void RecvCallback_StartDailyRankingShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartDailyRankingShooting recv = (ProtocolQuest.RecvStartDailyRankingShooting)_recv;

		// Handled like RecvCallback_StartShooting, except that the jump node is not updated.
		if (recv.httpSuccess)
		{
			if (recv.result == 0)
			{
				// 射撃情報を設定
				ShootingCtx.SetStartDailyRankingShooting(recv, currentCharacterSerials);

				// ハートを消費するようであれば効果音を鳴らす
				UseNekocanSE();

				// 射撃開始アニメーション
				StartCoroutine("WaitStartShootingAnime");
			}
			else
			{
				OpenResultErrorDialog(recv.result);
			}
		}
	}

	/// <summary>（ステージ選択→キャラ選択）画面でウィークリーチャレンジランキングのゲーム開始を押したときの通知を受信</summary>
	private void RecvCallback_StartWeeklyRankingShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartWeeklyRankingShooting recv = (ProtocolQuest.RecvStartWeeklyRankingShooting)_recv;

		// The weekly opponent and rank saved by OpenWeeklyChallengeRanking are passed on together
		// with the deck.
		if (recv.httpSuccess)
		{
			if (recv.result == 0)
			{
				// 射撃情報を設定
				ShootingCtx.SetStartWeeklyRankingShooting(recv, currentCharacterSerials, weeklyRankingUserInfo, weeklyRankingMyRank);

				// ハートを消費するようであれば効果音を鳴らす
				UseNekocanSE();

				// 射撃開始アニメーション
				StartCoroutine("WaitStartShootingAnime");
			}
			else
			{
				OpenResultErrorDialog(recv.result);
			}
		}
	}

	/// <summary>（ステージ選択→キャラ選択）画面でキャラクター育成のゲーム開始を押したときの通知を受信</summary>
	private void RecvCallback_StartGrowthShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartGrowthShooting recv = (ProtocolQuest.RecvStartGrowthShooting)_recv;

		if (recv.httpSuccess)
		{
			// The growth character and event ID from OpenGrowthCharacter go to ShootingCtx along
			// with the deck.
			if (recv.result == 0)
			{
				// 射撃情報を設定
				ShootingCtx.SetStartGrowthShooting(recv, currentCharacterSerials, growthCharacterSerial, growthEventID);

				// ハートを消費するようであれば効果音を鳴らす
				UseNekocanSE();

				// 射撃開始アニメーション
				StartCoroutine("WaitStartShootingAnime");
			}
			else
			{
				OpenResultErrorDialog(recv.result);
			}
		}
	}

	/// <summary>（ステージ選択→キャラ選択）画面で団毛祭のゲーム開始を押したときの通知を受信</summary>
	private void RecvCallback_StartBattleMapShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolBattle.RecvStartShooting recv = (ProtocolBattle.RecvStartShooting)_recv;

		if (recv.httpSuccess)
		{
			// Handled like the other start responses; no jump node is updated.
			if (recv.result == 0)
			{
				// 射撃情報を設定
				ShootingCtx.SetStartBattleMapShooting(recv, currentCharacterSerials);

				// ハートを消費するようであれば効果音を鳴らす
				UseNekocanSE();

				// 射撃開始アニメーション
				StartCoroutine("WaitStartShootingAnime");
			}
			else
			{
				OpenResultErrorDialog(recv.result);
			}
		}
	}

	//-------------------------------
	// ボタン: 共通
	//-------------------------------
	/// <summary>ステージによるプロパティを設定</summary>
	public void SetStageProperties(int _useHeartCount, int _boostType, float _boostRate)
	{
		// These values feed CheckHeart, the skip cost and RequestStartShooting. Every Open* call
		// zeroes them through ResetParam, so they must be set after it.
		useHeartCount = _useHeartCount;
		boostType = _boostType;
		boostRate = _boostRate;
	}

	/// <summary>中央のボタンが押された</summary>
	public void OnClick_CenterButton_StageDetail()
	{
		// 体力が足りない場合
		if (CheckHeart() == false)
		{
			// When hearts are short, closing the dialog refreshes the detail popup instead of
			// opening selection.
			dialogManager.OpenDialogOk(
				LocalizeDB.f_GetLocalize("world", "AlertNotEnoughNekoCanTitle"),
				LocalizeDB.f_GetLocalize("world", "AlertNotEnoughNekoCanMessage"),
				delegate { popupStageDetail.Refresh(); }
			);
			return;
		}

		// The default true lets LoadPrevDeckInfo fall back to the prerequisite stage's deck when
		// this stage has none saved.
		OpenSelectChara();
	}

	/// <summary>スキップボタンが押された</summary>
	public void OnClick_SkipButton_StageDetail()
	{
		// 体力不足の場合はポップアップを出す
		if(CheckHeart())
		{
			// The check uses the cost of a single play, while RequestSkip charges useHeartCount
			// times the chosen skip count.
			dialogManager.OpenDialogSkip(currentStage, RequestSkip);
		}
		else
		{
			dialogManager.OpenDialogOk(
				LocalizeDB.f_GetLocalize("world", "AlertNotEnoughNekoCanTitle"),
				LocalizeDB.f_GetLocalize("world", "AlertNotEnoughNekoCanMessage")
			);
		}
	}

	/// <summary>番猫ボタンが押された</summary>
	public void OnClick_BannekoButton_StageDetail()
	{
		// The popup is pushed before SetParam fills it.
		GeneralRoot.popup.PushOpen("StageSelectBanneko");
		popupSelectBanneko.SetParam();
	}

	/// <summary>エリアボタンが押された</summary>
	public void OnClick_TerritoryButton_StageDetail()
	{
		dialogManager.OpenDialogTerritoryDetail(selectStageID);
	}

	/// <summary>番猫ボタンが押された（番猫ポップアップ）</summary>
	public void OnClick_BannekoButton_SelectBanneko()
	{
		// 番猫情報を取得
		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(selectStageID);

		// 番猫が同じであれば何もしない
		if (stageInfo.keeper_character_seq_num == selectBanneko.currentKeeperSerial)
		{
			// Choosing the stage's current keeper again sends nothing and only closes the popups.
			// selectStageID must be in player data, because its info is used without a null test.
			GeneralRoot.popup.CloseRoot();
		}
		// 番猫を解除する
		else if (selectBanneko.currentKeeperSerial < 1)
		{
			// A serial below 1 means no keeper. That value is sent as it is to clear the stage's
			// keeper.
			RequestKeeper();
		}
		// 番猫設定されているキャラかどうかをチェック
		else
		{
			// A character already set as a keeper somewhere (keeper_stage_id > 0) needs
			// confirmation first; cancelling refreshes the keeper popup.
			PlayerData.CharacterInfo charaInfo = PlayerData.f_GetCharacterInfo(selectBanneko.currentKeeperSerial);
			// 番猫設定されてたら
			if (charaInfo.keeper_stage_id > 0)
			{
				// ダイアログ確認後リクエスト送信
				dialogManager.OpenDialogConfirmKeeper(selectBanneko.currentKeeperSerial, selectStageID, RequestKeeper, delegate { popupSelectBanneko.Refresh(); });
			}
			// 番猫設定されてなかったら
			else
			{
				RequestKeeper();
			}
		}
	}

	//-------------------------------
	// ボタン: キャラ選択
	//-------------------------------
	/// <summary>キャラクターのボタンが押された</summary>
	public void OnPress_CharaButton_SelectChara(int _serial, bool _isSelectChara)
	{
		// Passes -1 instead of a stage when the pressed character is not one of the selected ones.
		dialogManager.OpenDialogCharaDetail(_serial, null, (_isSelectChara) ? currentStage : -1);
	}

	/// <summary>左下ボタン（デッキ設定）が押された</summary>
	public void OnClick_LeftButton_SelectChara()
	{
		// Syncs currentCharacterSerials with the deck currently shown in selection.
		currentCharacterSerials = selectChara.deckCharaSerials;
	}

	/// <summary>中央ボタンが押された</summary>
	public void OnClick_CenterButton_SelectChara()
	{
		// ゲームに行く処理
		GeneralRoot.foreground.blocksRaycastsSub = true;
		StartCoroutine("StartRequestShootingSequence");
	}

	/// <summary>ゲームを開始するシーケンス</summary>
	private IEnumerator StartRequestShootingSequence()
	{
		// Input stays blocked for 0.15 s before the deck is read and the request is chosen.
		yield return new WaitForSeconds(0.15f);
		GeneralRoot.foreground.blocksRaycastsSub = false;

		// キャラクターを１体以上選択してるかチェック
		currentCharacterSerials = selectChara.deckCharaSerials;
		// The deck counts as empty only when every slot is 0: {0,0,0} shows the alert, while
		// {0,12,0} passes.
		if (!Array.Exists(currentCharacterSerials, c => c != 0))
		{
			dialogManager.OpenDialogOk(
				LocalizeDB.f_GetLocalize("world", "AlertNotSelectCharaTitle"),
				LocalizeDB.f_GetLocalize("world", "AlertNotSelectCharaMessage"),
				delegate { popupSelectChara.Refresh(); }
			);
			
			yield break;
		}

		// 遊び方に寄って、ゲーム開始処理をリクエスト
		switch (mode)
		{
		// The request is chosen by the mode set in the last Open* call.
		case Mode.Normal:
			RequestStartShooting();
			break;
		case Mode.DailyChallengeRanking:
			RequestStartDailyRankingShooting();
			break;
		case Mode.WeeklyChallengeRanking:
			RequestStartWeeklyRankingShooting();
			break;
		case Mode.GrowthCharacter:
			RequestStartGrowthShooting();
			break;
		case Mode.BattleMap:
			RequestStartShootingBattleMap();
			break;
		default:
			Debug.LogError("Illegal Shooting Mode! mode: " + mode);
			break;
		}
	}

	/// <summary>右下ボタン（ランキング）が押された</summary>
	public void OnClick_RankingButton_SelectChara()
	{
		RequestStageRanking();
	}

	// 現在選んでいるのがチュートリアルステージかどうか
	public bool IsTutorialSelectStage()
	{
		// Uses currentStage, so a stage boss ID replaced in OpenStageDetail is what gets checked.
		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(currentStage);
		if (stageInfo != null && stageInfo.is_tutorial_stage)
		{
			return true;
		}
		return false;
	}

	//-------------------------------
	// ボタン: 団毛祭のステージ詳細
	//-------------------------------
	/// <summary>中央のボタン（選ぶ）が押された</summary>
	public void OnClick_CenterButton_BattleMapStageDetail()
	{
		// 体力が足りない場合
		if (CheckHeart() == false) {
			dialogManager.OpenDialogOk(
				LocalizeDB.f_GetLocalize("world","AlertNotEnoughNekoCanTitle"),
				LocalizeDB.f_GetLocalize("world","AlertNotEnoughNekoCanMessage"),
				// The battle-map detail popup is the one made usable again (as StagePopupStageDetail.Refresh does).
				delegate { popupBattleMapStageDetail.blocksRaycasts = true; GeneralRoot.hud.UpsideButtons(true); }
			);
			return;
		}

		// Battle map selection never falls back to the prerequisite stage's deck.
		OpenSelectChara(false);
	}

	//-------------------------------
	// パラメータ
	//-------------------------------
	/// <summary>パラメーターをリセットする</summary>
	private void ResetParam()
	{
		// Every Open* entry point calls this first, so no deck, opponent, growth IDs, boost or
		// heart cost carry over from the previous selection. The all-zero deck makes
		// OpenSelectChara load the saved one.
		currentStage = 101001001;
		selectStageID = 101001001;
		mode = Mode.Normal;
		useHeartCount = 0;
		boostType = 0;
		boostRate = 0;
		stageType = TYPE_NORMAL;
		currentCharacterSerials = new int[3];
		weeklyRankingUserInfo = null;
		weeklyRankingMyRank = 0;
		growthCharacterSerial = -1;
		growthEventID = -1;
	}

	// ステージ開始リクエスト
	private void RequestStartShooting()
	{
		// If the session day has changed, a dialog sends the player to Title and no request is
		// sent.
		if (!CheckSessionDate())
		{
			return;
		}
		// The second argument is 0 when the IDs are equal, and the stage boss ID when
		// OpenStageDetail replaced currentStage.
		NetworkManager.f_Request(new ProtocolQuest.SendStartShooting(selectStageID, selectStageID == currentStage ? 0 : currentStage, currentCharacterSerials, boostType, boostRate, useHeartCount));
	}

	// デイリーチャレンジランキング開始リクエスト
	private void RequestStartDailyRankingShooting()
	{
		if (!CheckSessionDate())
		{
			return;
		}
		// The daily start sends only the stage and the deck, with no boost or heart cost.
		NetworkManager.f_Request(new ProtocolQuest.SendStartDailyRankingShooting(currentStage, currentCharacterSerials));
	}

	// ウィークリーチャレンジランキング開始リクエスト
	private void RequestStartWeeklyRankingShooting()
	{
		if (!CheckSessionDate())
		{
			return;
		}
		NetworkManager.f_Request(new ProtocolQuest.SendStartWeeklyRankingShooting(currentStage, currentCharacterSerials, weeklyRankingUserInfo.open_user_id, weeklyRankingUserInfo.shooting_key));
	}

	// キャラクター育成開始リクエスト
	private void RequestStartGrowthShooting()
	{
		if (!CheckSessionDate())
		{
			return;
		}
		NetworkManager.f_Request(new ProtocolQuest.SendStartGrowthShooting(growthEventID, currentStage, currentCharacterSerials, useHeartCount));
	}

	// ステージランキング情報リクエスト
	private void RequestStageRanking()
	{
		// Cached ranking data is reused until its limit_time falls behind server time. Missing or
		// expired data triggers a request, and its callback opens the same dialog.
		PlayerData.StageRankingInfo info = PlayerData.f_GetStageRankingInfo(currentStage);
		if(info == null || info.limit_time < PlayerData.f_ServerUnixTime())
		{
			NetworkManager.f_Request(new ProtocolQuest.SendStageRanking(currentStage));
		}
		else
		{
			dialogManager.OpenDialogStageRanking(currentStage);
		}
	}

	// スキップリクエスト
	private void RequestSkip()
	{
		if (!CheckSessionDate())
		{
			return;
		}
		// The heart cost scales with the skip count, e.g. a cost of 10 and 3 skips sends 30.
		int skipCount = dialogManager.skipCount;
		Debug.Log ("Skip Count: " + skipCount);
		NetworkManager.f_Request(new ProtocolQuest.SendSkipShooting(currentStage, skipCount, boostType, boostRate, useHeartCount * skipCount));
	}

	// 番猫設定リクエスト
	private void RequestKeeper()
	{
		// The keeper is set on selectStageID, the tapped stage, and never on a stage boss ID.
		NetworkManager.f_Request(new ProtocolQuest.SendKeeperCharacter(selectBanneko.currentKeeperSerial, selectStageID));
	}

	// ゲーム攻略ステージ開始リクエスト
	private void RequestStartShootingBattleMap()
	{
		// The battle map instance comes from BattleCtx, and the stage sent is selectStageID.
		NetworkManager.f_Request( new ProtocolBattle.SendStartShooting(BattleCtx.instanceID, selectStageID, currentCharacterSerials, useHeartCount ) );
	}

	// キャラ選択を開く準備をする
	private void OpenSelectChara(bool _loadPrevStageDeck = true)
	{
		// The popup is pushed first and then filled. A deck already held (any non-zero serial) is
		// reused; otherwise the saved deck for this mode is loaded.
		GeneralRoot.popup.PushOpen("StageSelectChara");

		// キャラクター情報が送られていたら設定する
		if (Array.Exists(currentCharacterSerials, c => c != 0))
		{
			popupSelectChara.SetParam(currentCharacterSerials);
		}
		else
		{
			// 最後にこのステージを挑戦したときのデッキ情報ロード
			popupSelectChara.SetParam(LoadPrevDeckInfo(currentStage, _loadPrevStageDeck));
		}
	}
	
	// 前回挑戦したステージデッキを復元
	private int[] LoadPrevDeckInfo(int _stageID, bool _loadPrevStageDeck)
	{
		// Normal and GrowthCharacter save one deck per stage, and each other mode shares a single
		// key. An unlisted mode leaves the key empty, so nothing is read.
		string saveKey = string.Empty;
		
		// 保存するステージと遊び方で保存キーを変更
		switch (mode)
		{
		case Mode.Normal:
		case Mode.GrowthCharacter:
			saveKey = string.Format("Stage.Deck.{0}", _stageID);
			Debug.Log("Load Prev Deck! StageID: " + _stageID);
			break;
		case Mode.DailyChallengeRanking:
			saveKey = "Stage.Deck.Daily";
			Debug.Log("Load Prev Deck! Daily");
			break;
		case Mode.WeeklyChallengeRanking:
			saveKey = "Stage.Deck.Weekly";
			Debug.Log("Load Prev Deck! Weekly");
			break;
		case Mode.BattleMap:
			saveKey = "Stage.Deck.BattleMap";
			Debug.Log("Load Prev Deck! BattleMap");
			break;
		default:
			break;
		}
		
		// デッキ情報ロード
		string saveString = string.IsNullOrEmpty(saveKey) ? string.Empty : SaveData.f_GetString(saveKey);
		// The saved value is a comma-separated list of serials such as "12,0,34".
		if (!string.IsNullOrEmpty(saveString))
		{
			Debug.Log(string.Format("PrevDeck: CharacterSerials[{0}]", saveString));
			string[] separateKeys = saveString.Split(',');
			int[] characterSerials = Array.ConvertAll(separateKeys, _value => int.Parse(_value));
			
			// nullチェック
			for (int i = 0; i < characterSerials.Length; i++)
			{
				// Serials of characters no longer in player data are zeroed, e.g. "12,0,34" with
				// 34 gone becomes {12,0,0}.
				if (characterSerials[i] > 0)
				{
					PlayerData.CharacterInfo chara = PlayerData.f_GetCharacterInfo(characterSerials[i]);
					if (chara == null)
					{
						characterSerials[i] = 0;
					}
				}
			}
			
			// 左詰め
			for (int i = 0; i < characterSerials.Length - 1; i++)
			{
				// Each empty slot takes the next filled slot to its right, keeping the order:
				// {0,12,34} becomes {12,0,34} and then {12,34,0}.
				if (characterSerials[i] < 1)
				{
					for (int j = i + 1; j < characterSerials.Length; j++)
					{
						if (characterSerials[j] > 0)
						{
							characterSerials[i] = characterSerials[j];
							characterSerials[j] = 0;
							break;
						}
					}
				}
			}
			
			// The packed serials are copied into a new three-slot array for SetParam.
			int[] serials = new int[3];
			for (int i = 0; i < characterSerials.Length; i++)
			{
				serials[i] = characterSerials[i];
			}
			return serials;
		}
		
		// 前回のステージ情報がなく、前回したステージを取得（エリアBOSSだったらその前にしたステージ、以下同）
		if (_loadPrevStageDeck)
		{
			// With nothing saved, one retry uses the prerequisite stage in need_clear_stage_id. It
			// passes false so the chain stops after one step.
			TourDB.Stage stageDB = TourDB.f_GetStageDataByStageID(_stageID);
			if (stageDB != null)
			{
				return LoadPrevDeckInfo(stageDB.need_clear_stage_id, false);
			}
		}
		
		// ここに来たら前回情報なし
		Debug.Log("Prev Deck Info Nothing!");
		// An all-zero deck is returned when nothing was found.
		return new int[3];
	}

	// ハートが足りているかどうか
	private bool CheckHeart()
	{
		Debug.Log(string.Format("Check Heart: Current[{0}] Need[{1}]", PlayerData.player.heart, useHeartCount));
		// Equal counts pass, e.g. 5 hearts against a cost of 5.
		return PlayerData.player.heart >= useHeartCount;
	}

	/// <summary>射撃開始のアニメーション</summary>
	private IEnumerator WaitStartShootingAnime()
	{
		// 選択しているキャラクターのアニメーション再生
		GeneralRoot.foreground.blocksRaycastsSub = true;
		// Input stays blocked for the 2 s win animation until the scene changes.
		selectChara.ChangeStateChara("idle_win");
		yield return new WaitForSeconds(2f);
		GeneralRoot.foreground.blocksRaycastsSub = false;
		SceneSequence.f_ChangeSceneForce ("Shooting", 0, null);
	}

	// リザルトエラーが出たときに元のシーンに戻る
	private void OpenResultErrorDialog(int _result)
	{
		// The scene name is captured now, so the callback returns to the scene shown when the
		// error occurred.
		string backScene = Singleton<SceneSequence>.Instance.nowScene;

		// ダイアログ表示
		dialogManager.OpenDialogOk(
			LocalizeDB.f_GetLocalize("world", "AlertStartShootingTitle"),
			LocalizeDB.f_GetLocalize("world", "AlertStartShootingMessage"),
			delegate
			{
				// The scene changes once world data is reloaded, whatever the reload result _r is.
				PlayerData.f_RefreshWorldData(delegate (bool _r)
				{
					SceneSequence.f_ChangeSceneForce(backScene, 0, null);
				});
			}
		);
	}

	// セッション開始日時をチェックする
	private bool CheckSessionDate()
	{
		if (PlayerData.f_CheckSessionDate() == false)
		{
			dialogManager.OpenDialogOk(
				LocalizeDB.f_GetLocalize("general", "system-changeday-title"),
				LocalizeDB.f_GetLocalize("general", "system-changeday-message"),
				delegate { SceneSequence.f_ChangeScene("Title", 3, Singleton<SceneSequence>.Instance.nowScene, false, false); }
			);
			return false;
		}
		return true;
	}

	// ハートを使うようであれば効果音を鳴らす
	private void UseNekocanSE()
	{
		// A cost of 0 plays no sound.
		if (useHeartCount > 0)
		{
			AudioManager.f_PlaySE("NekocanUse");
		}
	}

	/// <summary>遊び方</summary>
	public enum Mode
	{
		Normal					= 0,	// 通常
		DailyChallengeRanking	= 1,	// デイリーチャレンジランキング
		WeeklyChallengeRanking	= 2,	// ウィークリーチャレンジランキング
		GrowthCharacter			= 3,	// キャラクター育成
		BattleMap				= 4,	// 団毛祭
	}
}
