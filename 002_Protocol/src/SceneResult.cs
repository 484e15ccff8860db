/*
 * Drives the results screen shown after a shooting run. On initialization it checks that the run
 * really ended, adds hit-rate and combo bonuses to the score, and sends the end-of-run request for
 * the current shooting mode. Response callbacks fill the matching result panel. Normal, growth and
 * ranking results then request the treasure box, followed by bingo data when bingo events exist.
 * Battle results skip that chain, and `initializing` is cleared when it finishes. On scene start,
 * f_ChangeState runs a coroutine named "State" plus a state name; it plays the panel animation,
 * opens the bingo info and then enables the center button. Leaving goes through f_OnExit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Extra.UI;



public class SceneResult : SceneMain
{
	/// <summary>
	/// Compared against the inherited `integer` scene argument. Skip shows the skip panel and goes
	/// straight to the treasure request, with no end-of-run request and no bonus calculation.
	/// </summary>
	public enum SceneMode
	{
		Normal,
		Skip,

		SceneModeMax
	} ;

	public GameObjectList menuList;
	public UIResultMainNormal resultNormal;
	public UIResultMainSkip resultSkip;
	public UIResultMainRanking resultRanking;
	public UIResultMainBattle resultBattle;

	public UIResultDialogManager dialogManager;

	public NullImage touchPanel;

	[Header("Popup")]
	public PopupBase popupRoot;

	/// <summary>
	/// Both stay -1 unless f_SetOldScore runs, which happens only in Normal mode; they are read
	/// through oldDailyScore and oldWeeklyScore.
	/// </summary>
	private int oldHighScore = -1;
	private int oldWeeklyHighScore = -1;
	/// <summary>
	/// Starts as ShootingCtx.score, then f_AddHitRateBonusScore and f_AddComboBonusScore add to it;
	/// the final sum is what the end requests send.
	/// </summary>
	private int totalScore;
	private int hitRateScore;
	private int comboScore;
	/// <summary>
	/// Set true by f_OnExit and reset to false on day-change dialogs and battle exits. When still
	/// true at destroy, the result end data is reloaded.
	/// </summary>
	private bool requestLoadResultEndData;

	/// <summary>
	/// Suffix of the running state coroutine's name; f_ChangeState stops "State" plus this value
	/// before starting the next one.
	/// </summary>
	private string state = string.Empty;

	public int hitRateBonusScore
	{
		get { return hitRateScore; }
	}
	public int comboBonusScore
	{
		get { return comboScore; }
	}

	public int oldDailyScore
	{
		get { return oldHighScore; }
	}

	public int oldWeeklyScore
	{
		get { return oldWeeklyHighScore; }
	}

	public bool intaractableSkipPanel
	{
		get { return touchPanel.enabled; }
		set { touchPanel.enabled = value; }
	}

	public override void f_OnInitializeScene()
	{
		Debug.Log("SceneMode: " + (SceneMode)integer);

		GeneralRoot.f_AddAllGeneralScene();

		GeneralRoot.foreground.blocksRaycastsSub = true;

		// タッチパネルのオンオフはこっち
		intaractableSkipPanel = false;

		f_SetGeneralHud();

		GeneralRoot.background.display = true;

		f_RegistPopupSystem();

		// Callbacks are registered before the mode switch below sends any request, so every
		// response has a handler waiting.
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndShooting, f_RecvCallback_EndShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndGrowthShooting, f_RecvCallback_EndGrowthShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndDailyRankingShooting, f_RecvCallback_EndDailyRankingShooting);
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndWeeklyRankingShooting, f_RecvCallback_EndWeeklyRankingShooting);
		NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_GetTreasureBox, f_RecvCallback_GetTreasureBox);
		NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_BingoData, f_RecvCallback_BingoInfo);
		NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_EndShooting, f_RecvCallback_EndBattleShooting);

		// 正規の経路で来ていない場合はOnExitで解決するように
		if (!ShootingCtx.endFlag && integer != (int)SceneMode.Skip)
		{
			// Cancels the scene change in progress so the forced change issued by f_OnExit takes
			// its place; initializing is never set on this path.
			SceneSequence.f_CancelChangeScene();
			f_OnExit();
			return;
		}

		AudioManager.f_PlayBGM("BGM0", "0008Result");

		switch ((SceneMode)integer)
		{
			case SceneMode.Normal:

				// Old計測
				f_SetOldScore();
				// 合計スコアを計算
				totalScore = ShootingCtx.score;


				// リクエストの振り分け
				switch (ShootingCtx.shootingMode)
				{
					case ShootingCtx.ShootingMode.Normal:
						// ボス戦はコンボボーナス/ヒットレートボーナス無し
						var stageData = TourDB.f_GetStageDataByStageID(ShootingCtx.stageID);
						if (stageData.boss_stage_flg == 0)
						{
							f_AddHitRateBonusScore();
							f_AddComboBonusScore();
						}
						// On a boss stage no bonus is added, so totalScore equals
						// ShootingCtx.score and hitRateScore and comboScore stay 0.
						f_RequestEndShooting();
						break;

					case ShootingCtx.ShootingMode.ChallengeRankingDaily:
						// If the session date check fails, no end request is sent. Instead a
						// dialog forces the Title scene in ChangeDay mode, and the end-data reload
						// at destroy is turned off.
						if(PlayerData.f_CheckSessionDate())
						{
							f_AddHitRateBonusScore();
							f_AddComboBonusScore();
							f_RequestEndDailyRankingShooting();
						}
						else
						{
							GeneralRoot.foreground.blocksRaycastsSub = false;

							requestLoadResultEndData = false;
							GeneralRoot.systemMessage.OpenOk(
								LocalizeDB.f_GetLocalize("result", "DailyRankingChangeDayTitle"),
								LocalizeDB.f_GetLocalize("result", "DailyRankingChangeDayMessage"),
								() =>
								{
									SceneSequence.f_CancelChangeScene();
									SceneSequence.f_ChangeSceneForce("Title", (int)SceneTitle.SceneMode.ChangeDay,
										Singleton<SceneSequence>.Instance.nowScene, false);
								});
						}
						break;

					case ShootingCtx.ShootingMode.ChallengeRankingWeekly:
						f_AddHitRateBonusScore();
						f_AddComboBonusScore();
						f_RequestEndWeeklyRankingShooting();
						break;

					case ShootingCtx.ShootingMode.Growth:
						f_AddHitRateBonusScore();
						f_AddComboBonusScore();
						f_RequestEndGrowthShooting();
						break;
					case ShootingCtx.ShootingMode.Battle:
						f_AddHitRateBonusScore();
						f_AddComboBonusScore();
						f_RequestEndBattleShooting();
						break;
					default:
						// An unknown mode returns before initializing is set, and no request goes
						// out.
						Debug.LogError("Illegal Shooting Mode: " + ShootingCtx.shootingMode);
						return;
				}

				// Cleared to false at the end of the response chain: by f_RecvCallback_BingoInfo,
				// by f_RequestBingoInfo when there are no bingo events, by f_WaitLoadResultNormal
				// for tutorial stages, or by the battle callback.
				initializing = true;

				break;
			case SceneMode.Skip:
				// Skip mode shows the skip panel and jumps straight to the treasure request.
				menuList.Change("Skip");
				resultSkip.SetParam();
				f_RequestGetTreasure();

				initializing = true;
				break;
		}
	}

	public override void f_OnReadyScene()
	{

	}

	public override void f_OnStartScene()
	{
		// ボタン無効
		GeneralRoot.foreground.blocksRaycastsSub = false;

		GeneralRoot.hud.centerButton.button.interactable = false;		// GeneralHudCenterButton.cs の OnClick() と OnStartScene() が順序不定なのでここで必要

		// Maps modes to state coroutines: Normal and Growth share NormalResult, Daily and Weekly
		// share RankingResult, Battle uses BattleResult, and the Skip scene mode uses SkipResult.
		switch ((SceneMode)integer)
		{
			case SceneMode.Normal:
				switch (ShootingCtx.shootingMode)
				{
					case ShootingCtx.ShootingMode.Normal:
					case ShootingCtx.ShootingMode.Growth:
						f_ChangeState("NormalResult");
						break;

					case ShootingCtx.ShootingMode.ChallengeRankingDaily:
					case ShootingCtx.ShootingMode.ChallengeRankingWeekly:
						f_ChangeState("RankingResult");
						break;

					case ShootingCtx.ShootingMode.Battle:
						f_ChangeState("BattleResult");
						break;
				}
				break;
			case SceneMode.Skip:
				f_ChangeState("SkipResult");
				break;
		}
	}

	public override void f_OnEndScene()
	{
		ShootingCtx.ClearEndShooting();
	}

	public override void f_OnDestroyScene()
	{
		GeneralRoot.background.display = false;
        GeneralRoot.hud.UpsidePointsDefault();

        f_UnregistPopupSystem();

		NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_EndShooting, f_RecvCallback_EndShooting);
		NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_EndGrowthShooting, f_RecvCallback_EndGrowthShooting);
		NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_EndDailyRankingShooting, f_RecvCallback_EndDailyRankingShooting);
		NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_EndWeeklyRankingShooting, f_RecvCallback_EndWeeklyRankingShooting);
		NetworkManager.f_ReleaseCallback(ProtocolItem.MsgType_GetTreasureBox, f_RecvCallback_GetTreasureBox);
		NetworkManager.f_ReleaseCallback(ProtocolEvent.MsgType_BingoData, f_RecvCallback_BingoInfo);
		NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_EndShooting, f_RecvCallback_EndBattleShooting);

		// While the reload runs, `destroying` stays true until PlayerData.f_LoadResultEndData
		// calls back.
		if (requestLoadResultEndData)
		{
			destroying = true;
			PlayerData.f_LoadResultEndData(_ =>
				{
					destroying = false;
				});
		}
	}

	/// <summary>
	/// Normal-mode response. The result is stored in TourCtx before the panel reads it. The
	/// treasure request then waits in f_WaitLoadResultNormal until the panel reports it has loaded.
	/// </summary>
	void f_RecvCallback_EndShooting(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolQuest.RecvEndShooting;

		if (recv.apiSuccess)
		{
			TourCtx.f_SetEndShooting(recv);

			menuList.Change("Result");
			resultNormal.SetParam(recv);
			StartCoroutine(f_WaitLoadResultNormal());
		}
		else
		{
		}
	}

	/// <summary>
	/// Same flow as the normal callback, except nothing is stored in TourCtx.
	/// </summary>
	void f_RecvCallback_EndGrowthShooting(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolQuest.RecvEndGrowthShooting;

		if (recv.apiSuccess)
		{
			menuList.Change("Result");
			resultNormal.SetParam(recv);
			StartCoroutine(f_WaitLoadResultNormal());
		}
		else
		{
		}
	}

	/// <summary>
	/// Polls once per frame until resultNormal.isLoaded. Tutorial stages skip the treasure and
	/// bingo requests and end initialization here.
	/// </summary>
	IEnumerator f_WaitLoadResultNormal()
	{
		while (!resultNormal.isLoaded)
		{
			yield return new WaitForEndOfFrame();
		}

		// チュートリアルの場合は、ガチャを表示せず終了。
		if (!IsTutorialStage(ShootingCtx.stageID))
		{
			f_RequestGetTreasure();
		}
		else
		{
			initializing = false;
		}
		
	}

	/// <summary>
	/// Unlike the other callbacks, this checks httpSuccess and then the result code. A reply that
	/// arrives but is not Success is treated as a day change and shows the same dialog as
	/// f_OnInitializeScene.
	/// </summary>
	void f_RecvCallback_EndDailyRankingShooting(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolQuest.RecvEndDailyRankingShooting;

		if (recv.httpSuccess)
		{
			if (recv.result == (int)ProtocolCore.ResultType.Success)
			{
				menuList.Change("Ranking");
				resultRanking.SetParam(recv);
				f_RequestGetTreasure();
			}
			else
			{
				GeneralRoot.foreground.blocksRaycastsSub = false;

				requestLoadResultEndData = false;
				GeneralRoot.systemMessage.OpenOk(
						LocalizeDB.f_GetLocalize("result", "DailyRankingChangeDayTitle"),
						LocalizeDB.f_GetLocalize("result", "DailyRankingChangeDayMessage"),
					() =>
					{
						SceneSequence.f_CancelChangeScene();
						SceneSequence.f_ChangeSceneForce("Title", (int)SceneTitle.SceneMode.ChangeDay,
							Singleton<SceneSequence>.Instance.nowScene, false);
					});
			}
		}
		else
		{
		}
	}

	void f_RecvCallback_EndWeeklyRankingShooting(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolQuest.RecvEndWeeklyRankingShooting;

		if (recv.apiSuccess)
		{
			menuList.Change("Ranking");
			resultRanking.SetParam(recv);
			f_RequestGetTreasure();
		}
		else
		{
		}
	}

	/// <summary>
	/// Second link of the chain: the stored treasure result is followed by the bingo request.
	/// </summary>
	void f_RecvCallback_GetTreasureBox(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolItem.RecvGetTreasureBox;

		if (recv.apiSuccess)
		{
			TourCtx.f_SetGetTreasureBox(recv);

			f_RequestBingoInfo();
		}
		else
		{
		}
	}

	/// <summary>
	/// Last link of the chain; a successful bingo reply ends initialization.
	/// </summary>
	void f_RecvCallback_BingoInfo(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolEvent.RecvBingoEvent;

		if (recv.apiSuccess)
		{
			initializing = false;
		}
		else
		{
		}
	}

	/// <summary>
	/// Battle results end initialization directly, with no treasure or bingo request.
	/// </summary>
	void f_RecvCallback_EndBattleShooting(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolBattle.RecvEndShooting;

		if (recv.apiSuccess)
		{
			menuList.Change("Battle");
			resultBattle.SetParam(recv);
			initializing = false;
		}
		else
		{
		}
	}

	void f_SetGeneralHud()
	{
		GeneralRoot.hud.DisplayDefault();
        GeneralRoot.hud.UpsidePointsDefault();
        GeneralRoot.hud.InteractablePoints(false, false, false, false);
	}

	/// <summary>
	/// The center button label is chosen only in Normal mode: ranking modes get Ranking, Growth and
	/// Battle get Go, and anything else gets Map. Skip mode keeps whatever label popupRoot already
	/// has. The popup is then registered and rooted at "ResultRoot"; f_UnregistPopupSystem undoes
	/// both.
	/// </summary>
	void f_RegistPopupSystem()
	{
		if (integer == (int)SceneMode.Normal)
		{
			switch (ShootingCtx.shootingMode)
			{
				case ShootingCtx.ShootingMode.ChallengeRankingDaily:
				case ShootingCtx.ShootingMode.ChallengeRankingWeekly:
					popupRoot.centerButton.label = GeneralHudCenterButton.Label.Ranking;
					break;
				case ShootingCtx.ShootingMode.Growth:
				case ShootingCtx.ShootingMode.Battle:
					popupRoot.centerButton.label = GeneralHudCenterButton.Label.Go;
					break;
				default:
					popupRoot.centerButton.label = GeneralHudCenterButton.Label.Map;
					break;
			}
		}

		GeneralRoot.popup.Register(popupRoot);
		GeneralRoot.popup.Root("ResultRoot");
	}

	void f_UnregistPopupSystem()
	{
		GeneralRoot.popup.Clear();
		GeneralRoot.popup.Unregister(popupRoot);
	}

	/// <summary>
	/// All four quest end requests send the same run statistics. They differ only in which start
	/// response supplies shootingKey and in the message type, so totalScore must already include
	/// both bonuses when they are called.
	/// </summary>
	void f_RequestEndShooting()
	{
		NetworkManager.f_Request(new ProtocolQuest.SendEndShooting(
			ShootingCtx.startShooting.shootingKey,
			totalScore,
			ShootingCtx.feverCount,
			ShootingCtx.skillCount,
			ShootingCtx.comboCount,
			ShootingCtx.ballCount,
			ShootingCtx.ballHitCount,
			ShootingCtx.bombChainCount,
			ShootingCtx.groupDoonCount,
			ShootingCtx.gimmickDoonCount,
			ShootingCtx.elementDatas,
			ShootingCtx.targetDatas,
			ShootingCtx.matonekoDatas,
			ShootingCtx.timelineDatas,
			ShootingCtx.dropDatas
		));
	}

	void f_RequestEndDailyRankingShooting()
	{
		NetworkManager.f_Request(new ProtocolQuest.SendEndDailyRankingShooting(
			ShootingCtx.startDailyRankingShooting.shootingKey,
			totalScore,
			ShootingCtx.feverCount,
			ShootingCtx.skillCount,
			ShootingCtx.comboCount,
			ShootingCtx.ballCount,
			ShootingCtx.ballHitCount,
			ShootingCtx.bombChainCount,
			ShootingCtx.groupDoonCount,
			ShootingCtx.gimmickDoonCount,
			ShootingCtx.elementDatas,
			ShootingCtx.targetDatas,
			ShootingCtx.matonekoDatas,
			ShootingCtx.timelineDatas,
			ShootingCtx.dropDatas
		));
	}

	void f_RequestEndWeeklyRankingShooting()
	{
		NetworkManager.f_Request(new ProtocolQuest.SendEndWeeklyRankingShooting(
			ShootingCtx.startWeeklyRankingShooting.shootingKey,
			totalScore,
			ShootingCtx.feverCount,
			ShootingCtx.skillCount,
			ShootingCtx.comboCount,
			ShootingCtx.ballCount,
			ShootingCtx.ballHitCount,
			ShootingCtx.bombChainCount,
			ShootingCtx.groupDoonCount,
			ShootingCtx.gimmickDoonCount,
			ShootingCtx.elementDatas,
			ShootingCtx.targetDatas,
			ShootingCtx.matonekoDatas,
			ShootingCtx.timelineDatas,
			ShootingCtx.dropDatas
		));
	}

	void f_RequestEndGrowthShooting()
	{
		NetworkManager.f_Request(new ProtocolQuest.SendEndGrowthShooting(
			ShootingCtx.startGrowthShooting.shootingKey,
			totalScore,
			ShootingCtx.feverCount,
			ShootingCtx.skillCount,
			ShootingCtx.comboCount,
			ShootingCtx.ballCount,
			ShootingCtx.ballHitCount,
			ShootingCtx.bombChainCount,
			ShootingCtx.groupDoonCount,
			ShootingCtx.gimmickDoonCount,
			ShootingCtx.elementDatas,
			ShootingCtx.targetDatas,
			ShootingCtx.matonekoDatas,
			ShootingCtx.timelineDatas,
			ShootingCtx.dropDatas
		));
	}

	void f_RequestGetTreasure()
	{
		NetworkManager.f_Request(new ProtocolItem.SendGetTreasureBox());
	}

	/// <summary>
	/// With no bingo events the request is skipped and initialization ends here, so the chain still
	/// finishes.
	/// </summary>
	void f_RequestBingoInfo()
	{
		if (GameData.listBingoEvent.Count > 0)
		{
			NetworkManager.f_Request(new ProtocolEvent.SendBingoEvent(PlayerData.f_CheckSessionDate()));
		}
		else
		{
			initializing = false;
		}
	}

	/// <summary>
	/// Battle end requests also carry BattleCtx.instanceID ahead of the shooting key.
	/// </summary>
	void f_RequestEndBattleShooting()
	{
		NetworkManager.f_Request(new ProtocolBattle.SendEndShooting(
			BattleCtx.instanceID,
			ShootingCtx.startBattleMapShooting.shootingKey,
			totalScore,
			ShootingCtx.feverCount,
			ShootingCtx.skillCount,
			ShootingCtx.comboCount,
			ShootingCtx.ballCount,
			ShootingCtx.ballHitCount,
			ShootingCtx.bombChainCount,
			ShootingCtx.groupDoonCount,
			ShootingCtx.gimmickDoonCount,
			ShootingCtx.elementDatas,
			ShootingCtx.targetDatas,
			ShootingCtx.matonekoDatas,
			ShootingCtx.timelineDatas,
			ShootingCtx.dropDatas
		));
	}

	/// <summary>
	/// The foreground block stays on while the score animation runs, and isFinished is polled every
	/// frame. Bingo info opens once the animation is done, and its callback moves to Play. The
	/// endless loop keeps this coroutine alive until f_ChangeState stops it by name. The Skip and
	/// Ranking states follow the same pattern.
	/// </summary>
	IEnumerator StateNormalResult()
	{
		// ここではボタンを止めない
		GeneralRoot.foreground.blocksRaycastsSub = true;

		resultNormal.StartResult();

		while (!resultNormal.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Finish StartNormalResult");

		GeneralRoot.foreground.blocksRaycastsSub = false;

		// スコア演出が終わった時にボタン入力を受付ける
		GeneralRoot.events.OpenBingoInfo(true, () =>
			{
				f_ChangeState("Play");
			});

		while (true)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator StateSkipResult()
	{
		// ここではボタンを止めない
		GeneralRoot.foreground.blocksRaycastsSub = true;

		resultSkip.StartResult();

		while (!resultSkip.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Finish StartSkipResult");
		GeneralRoot.foreground.blocksRaycastsSub = false;


		// スコア演出が終わった時にボタン入力を受付ける
		GeneralRoot.events.OpenBingoInfo(true, () =>
			{
				f_ChangeState("Play");
			});

		while (true)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator StateRankingResult()
	{
		// ここではボタンを止めない
		GeneralRoot.foreground.blocksRaycastsSub = true;

		resultRanking.StartResult();

		while (!resultRanking.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Finish StartRankingResult");
		GeneralRoot.foreground.blocksRaycastsSub = false;


		// スコア演出が終わった時にボタン入力を受付ける
		GeneralRoot.events.OpenBingoInfo(true, () =>
			{
				f_ChangeState("Play");
			});

		while (true)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Battle results go straight to Play when the animation ends, with no bingo info.
	/// </summary>
	IEnumerator StateBattleResult()
	{
		// ここではボタンを止めない
		GeneralRoot.foreground.blocksRaycastsSub = true;

		resultBattle.StartResult();

		while (!resultBattle.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Finish StartBattleResult");

		f_ChangeState("Play");
	}

	/// <summary>
	/// Re-enables the center button that f_OnStartScene disabled, so leaving the scene becomes
	/// possible only from this state.
	/// </summary>
	IEnumerator StatePlay()
	{
		GeneralRoot.foreground.blocksRaycastsSub = false;
		GeneralRoot.hud.centerButton.button.interactable = true;

		while (true)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Coroutines are started and stopped by string name, so each State method name must equal
	/// "State" plus the value passed here; renaming one breaks its transition.
	/// </summary>
	void f_ChangeState(string _state)
	{
		if (state != null)
		{
			StopCoroutine("State" + state);
		}

		state = _state;
		Debug.Log("change result state :" + state);

		StartCoroutine("State" + state);
	}

	/// <summary>
	/// d00459 HighScoreの規定値は0です。
	/// </summary>
	void f_SetOldScore()
	{
		if (PlayerData.f_CheckSessionDate())
		{
			oldHighScore = PlayerData.player.daily_score;
			oldWeeklyHighScore = PlayerData.player.weekly_score;
		}
		else
		{
			oldHighScore = 0;
			oldWeeklyHighScore = 0;
		}
	}

	/// <summary>
	/// Example: 150 hits out of 200 balls gives 0.75, so the table is looked up with 75; a bonus
	/// rate of 0.1 on a score of 10000 adds 1000. With zero balls the rate stays 0, which avoids
	/// dividing by zero. The int casts truncate, so 0.999 looks up 99.
	/// </summary>
	void f_AddHitRateBonusScore()
	{
		float hitRate = 0f;
		if (ShootingCtx.ballCount > 0)
		{
			hitRate = (float)ShootingCtx.ballHitCount / (float)ShootingCtx.ballCount;
		}

		Debug.Log(string.Format("HitRate({0}) ---- BallHitCount({1}) BallCount({2})",
			(int)(hitRate * 100f), ShootingCtx.ballHitCount, ShootingCtx.ballCount));

		var hitRateBonusDB = ShootingCommonDB.f_GetHitRateBonusByHitRate((int)(hitRate * 100f));

		Debug.Log("Bonus Rate: " + hitRateBonusDB.hit_rate_bonus);

		hitRateScore = (int)(ShootingCtx.score * hitRateBonusDB.hit_rate_bonus);
		totalScore += hitRateScore;
	}

	/// <summary>
	/// Example: 30 combos with param1 equal to 50 add 1500. param1 is truncated to an int before
	/// multiplying. This runs after the hit-rate bonus so the log line shows both.
	/// </summary>
	void f_AddComboBonusScore()
	{
		var comboBonusConfigDB = ShootingCommonDB.f_GetConfigByKey("ComboBonusScore");
		comboScore = ShootingCtx.comboCount * (int)comboBonusConfigDB.param1;
		totalScore += comboScore;

		Debug.Log(string.Format("TotalScore({0}) ---- ShootingScore({1}) HitRateScore({2}) ComboScore({3})",
			totalScore, ShootingCtx.score, hitRateScore, comboScore));
	}


	/// <summary>
	/// Leaves the results screen by mode. Normal goes to World 0, the ranking modes go to Ranking,
	/// Growth goes to World 2 and Battle goes to BattleMap. Any unknown value logs an error and
	/// falls back to World 0 through the three-argument overload.
	/// </summary>
	void f_OnExit()
	{
		Debug.Log("f_OnExit");

		GeneralRoot.foreground.blocksRaycastsSub = true;

		requestLoadResultEndData = true;

		switch ((SceneMode)integer)
		{
			case SceneMode.Normal:
				switch (ShootingCtx.shootingMode)
				{
					case ShootingCtx.ShootingMode.Normal:
						SceneSequence.f_ChangeSceneForce("World", 0, null, false);
						break;

					case ShootingCtx.ShootingMode.ChallengeRankingDaily:
					case ShootingCtx.ShootingMode.ChallengeRankingWeekly:
						SceneSequence.f_ChangeSceneForce("Ranking", 0, null, false);
						break;

					case ShootingCtx.ShootingMode.Growth:
						SceneSequence.f_ChangeSceneForce("World", 2, null, false);
						break;
					case ShootingCtx.ShootingMode.Battle:
						// バトルにスキップがないのでロードキューを停止
						requestLoadResultEndData = false;
						SceneSequence.f_ChangeSceneForce("BattleMap", 0, null, false);
						break;
					default:
						Debug.LogError("Illegal Shooting Mode: " + ShootingCtx.shootingMode);
						SceneSequence.f_ChangeSceneForce("World", 0, null);
						break;
				}
				break;
			case SceneMode.Skip:
				SceneSequence.f_ChangeSceneForce("World", 0, null);
				break;
			default:
				Debug.LogError("Illegal SceneMode Mode: " + integer);
				SceneSequence.f_ChangeSceneForce("World", 0, null);
				break;
		}
	}

	/// <summary>
	/// Returns false when no stage info exists for the ID.
	/// </summary>
	bool IsTutorialStage(int _stageID)
	{
		var stageInfo = PlayerData.f_GetStageInfo(_stageID);
		if (stageInfo != null && stageInfo.is_tutorial_stage)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// If the day has changed, the button shows the general day-change dialog and forces Title, and
	/// the end-data reload is turned off. Otherwise it exits normally.
	/// </summary>
	public void f_OnClick_CenterButton_Root()
	{
		if (!PlayerData.f_CheckSessionDate())
		{
			requestLoadResultEndData = false;
			GeneralRoot.systemMessage.OpenOk(
				LocalizeDB.f_GetLocalize("general", "system-changeday-title"),
				LocalizeDB.f_GetLocalize("general", "system-changeday-message"),
				() =>
				{
					SceneSequence.f_ChangeSceneForce("Title", (int)SceneTitle.SceneMode.ChangeDay,
						Singleton<SceneSequence>.Instance.nowScene, false);
				});
		}
		else
		{
			f_OnExit();
		}
	}

	/// <summary>
	/// Forwards a tap to the active panel's SetSkip; in Skip scene mode a tap does nothing.
	/// </summary>
	public void f_OnClick_TouchPanel()
	{
		switch ((SceneMode)integer)
		{
			case SceneMode.Normal:
				switch (ShootingCtx.shootingMode)
				{
					case ShootingCtx.ShootingMode.Normal:
					case ShootingCtx.ShootingMode.Growth:
						resultNormal.SetSkip();
						break;
					case ShootingCtx.ShootingMode.ChallengeRankingDaily:
					case ShootingCtx.ShootingMode.ChallengeRankingWeekly:
						resultRanking.SetSkip();
						break;
					case ShootingCtx.ShootingMode.Battle:
						resultBattle.SetSkip();
						break;
				}
				break;
		}
	}
}
