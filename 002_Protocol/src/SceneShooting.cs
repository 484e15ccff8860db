/*
 * Runs one shooting stage. It loads the stage data and assets, drives a state machine of
 * coroutines named by a string (Start, Game, Pause, Skill, End), and turns hit and kill reports
 * from shot objects into combo, fever, chain and score updates. Loading goes from
 * f_OnInitializeScene to f_OnLoadEndDB once the stage DB is ready, then to the f_AssetLoad
 * coroutine, which clears initializing; f_OnReadyScene enters Start. Managers found during loading
 * are published through static properties, and every state works on the combo, fever and ghost
 * counters held here. When the timer reaches zero the End state hands off to the result or back
 * scene.
 */
using UnityEngine;
using System.Collections;

public class SceneShooting : SceneMain
{
	// UI
	public UIShootingControl control;
	public UIShootingTimer timer;
	public UIShootingScore score;
	public UIShootingFeverGauge feverGauge;
	public UIShootingGhostGauge ghostGauge;
	public UIShootingEffect effect;
	public UIShootingBackground background;
	public UIShootingDialogInfo dialogInfo;
	public UIShootingDialogPause dialogPause;
	public UIShootingComboCounter comboCounter;
	public GameObject uiCountDown;
	public GameObject pauseButton;

	// anything
	public ShootingCannon cannon;

	/// <summary>
	/// Inspector defaults. Awake replaces stageID and fieldID with the context values except in
	/// Tutorial1, and f_OnLoadEndDB replaces stageTime and stageFever.
	/// </summary>
	public int stageID = 901001001;
	public int fieldID = 101001;
	public float stageTime = 60.0f;
	public float stageFever = 1.0f;

	/// <summary>
	/// Passed with the scene transform to ShootingChara.f_Initialize once the DB finishes loading.
	/// </summary>
	public int[] debugChara = {110019001, 110025001, 110026001};
	public int[] debugCharaLevel = {1, 1, 1};

	/// <summary>
	/// Name of the running state. f_ChangeState starts the coroutine named "State" plus this value,
	/// so it must match one of the State methods below. It is null until the first change.
	/// </summary>
	protected string state;
	protected Transform resources;
	protected ShootingCamera cameraControl;
	protected ShootingSequence sequence;
	protected ShootingChara currentChara;
	/// <summary>
	/// Starts true, and while it stays set gamePause reports true whatever the state is.
	/// </summary>
	protected bool systemPause = true;
	protected ShootingLog log;
	protected Animator sky;
	/// <summary>
	/// Score and fever tuning. f_OnLoadEndDB overwrites the five score coefficients from config,
	/// while feverMaxTime stays at 10 seconds of fever.
	/// </summary>
	private float attackScoreCoefficient = 4;
	private float oyatsuScoreCoefficient = 0.1f;
	private float feverScoreCoefficient = 3;
	private float groupScoreCoefficient = 2;
	private float comboScoreCoefficient = 1;
	private float feverMaxTime = 10;
	private float feverTime = 0;
	/// <summary>
	/// combo is the multiplier level that UpdateCombo derives from comboCount, the raw kill streak.
	/// comboTimer is the seconds left before StateGame resets both.
	/// </summary>
	private int combo = 1;
	private int comboCount = 0;
	private float comboTimer = 0;
	//private weekly ghost
	private float ghostTotalScore = 0;
	private int ghostDatasCount = 0;
	private int ghostIndex = 0;

	//========================================================================
	// static
	//========================================================================
	public static SceneShooting Instance { get; private set; }
	public static Transform spaceInstance { get; private set; }
	public static Transform uiInstance { get; private set; }
	public static ShootingBallManager ballManager { get; private set; }
	public static ShootingTargetPartsManager targetPartsManager { get; private set; }
	public static ShootingEffectManager effectManager { get; private set; }
	public static ShootingObjectManager objectManager { get; private set; }
	public static ShootingLocateManager locateManager { get; private set; }
	public static ShootingLightManager lightManager { get; private set; }
	public static ShootingCutinManager cutinManager { get; private set; }

	//========================================================================
	// property
	//========================================================================
	public bool gamePause { get { return (systemPause || state != "Game"); } }
	public bool isFever { get { return feverGauge.isFever; } }

	//========================================================================
	// public
	//========================================================================
	public void f_DropHit(ShootingObject _so, ShootingDB.Target _target, ProtocolQuest.DropData _drop, ShootingCommonDB.Count _count, int _damage, ShootingChara _shootChara) {
		if (_target == null) return;
		if (_damage <= 0) return;
		float score = 0;
		if (_drop.drop_type == 3 && _count.score > 0) {
			UpdateCombo();
			score = CalcScore(_so, _count.score, _shootChara);
			this.score.f_AddScore((int)score, combo, _so.transform.position, new Vector3(0, 0.5f, -0.1f));
		}
		log.f_AddLogHit(timer.nowTime, _target.target_id, _target.target_type, _target.model_id, _target.color, (int)score);
	}

	/// <summary>
	/// Handles a kill in a fixed order: skill gauge, fever, combo, chain, then score and logs. The
	/// combo is raised before scoring, so the kill is paid at the new multiplier, and the value
	/// returned is that combo level.
	/// </summary>
	public int f_DropDead(ShootingObject _so, ShootingDB.Target _target, ProtocolQuest.DropData _drop, int _hitCount, int _damage, ShootingChara _shootChara) {

		//checkSkillGaugeAddition
		ShootingChara.UpdateSkillGauge(_so.color);

		//フィーバー
		UpdateFever(_so.maxHp, _damage, _shootChara == null ? 0 : _shootChara.feverCoefficient);

		//コンボ
		UpdateCombo();

		//鎖
		if (_so.isLeader) {
			UpdateChain(_so.group_id, _so.attributeScore, _shootChara);
		}

		//スコア
		var groupDead = objectManager.CheckGroupDeadAll(_so.group_id);
		float score = 0;
		// Only drop type 1 carries score, and its drop_value is the base score.
		if (_target != null && _drop != null && _drop.drop_type == 1) {
			score = CalcScore(_so, _drop.drop_value, _shootChara, groupDead);
			this.score.f_AddScore((int)score, combo, _so.transform.position, new Vector3(0, 0f, -0.1f));
		}

		//ログ記録
		log.f_AddLogDoon(timer.nowTime, _target.target_id, _target.target_type, _target.model_id, _target.color, (int)score, _drop != null ? _drop.drop_id : 0);
		log.f_AddLogComboCount(comboCount);
		if (groupDead) log.f_AddLogGroupDoon(timer.nowTime, _so.group_id);

		return combo;
	}

	/// <summary>
	/// Multiplies the base score by each factor in turn. Take the default coefficients, a base of
	/// 100, total_attack 0.5 on an object with HP, two oyatsu set, no fever and combo 2. That gives
	/// 100 × 3 = 300, then × 1.2 = 360, then × 1 = 360, then × 2 = 720. A character coefficient and
	/// attribute score of 1 each leave 720.
	/// </summary>
	public float CalcScore(ShootingObject _so, float _score, ShootingChara _shootChara, bool _groupDead = false) {

		// Without a shooting character the character factor is 1 and the attack and oyatsu bonuses
		// add nothing.
		float charaCoefficient = _shootChara == null ? 1 : _shootChara.scoreCoefficient;
		float getAttack = _shootChara == null ? 0 : _shootChara.shooting.total_attack;
		int set_oyatsu_count = _shootChara == null ? 0 : _shootChara.info.set_oyatsu_count;

		// Attack only boosts objects that have HP.
		if (_so.maxHp > 0) {
			_score *= (1 + getAttack * attackScoreCoefficient);
		}
		_score *= (1 + set_oyatsu_count * oyatsuScoreCoefficient);
		_score *= isFever ? feverScoreCoefficient : 1;
		_score *= (1 + (combo - 1) * comboScoreCoefficient);
		// The group bonus needs both a fully destroyed group and the manager's bonus flag for that
		// group.
		if (_groupDead && objectManager.GetGroupBonus(_so.group_id)) _score *= groupScoreCoefficient;
		_score *= charaCoefficient;
		_score *= _so.attributeScore;

		return _score;
	}

	/// <summary>
	/// Chains with zero hits are not logged.
	/// </summary>
	public void BombHit(int _hitCount) {
		if (_hitCount > 0) log.f_AddLogBombChain(_hitCount);
	}

	public void BallDestroy(bool _hitFlag) {
		log.f_AddLogBall(_hitFlag);
	}

	/// <summary>
	/// Switches the buff effect only when the flag changes, so Update can call it every frame.
	/// </summary>
	public void UpdateBuffEffect() {
		bool on = effect.GetBuffEffectFlag();
		bool allOn = ShootingChara.GetAllBuffFlag();
		if (allOn && !on) effect.SetBuffEffect(true);
		else if (!allOn && on) effect.SetBuffEffect(false);
	}

	/// <summary>
	/// Adds fever gauge for a kill. The damage ratio is capped at 1, and a larger coefficient or
	/// ratio gives a smaller gain. For example, coefficient 0.5, damage 50 of maxHp 100 and
	/// stageFever 1 give (100 − 25) / 1000 = 0.075. A zero or negative coefficient adds nothing.
	/// </summary>
	public void UpdateFever(int _maxHp, int _damage, float _feverCoefficient) {
        if (_feverCoefficient <= 0) return;
        // With maxHp 0 and positive damage the float division yields infinity, which the cap turns
        // into 1.
        float damageRatio = Mathf.Min((float)_damage / (float)_maxHp, 1.0f);
        float gauge = (100 - 100 * _feverCoefficient * damageRatio) / 1000 * stageFever;
        f_CheckFever(gauge);
    }

	/// <summary>
	/// Stores the leader's attribute score on the group before its members are removed with the
	/// boom death type.
	/// </summary>
	public void UpdateChain(int _groupID, float _attributeScore, ShootingChara _shootChara) {
		objectManager.SetGroupAttributeScore(_groupID, _attributeScore);
		// The members the leader's death blows up are logged as the bomb chain.
		BombHit(objectManager.DeleteGroup(_groupID, ShootingObject.DeadType.boom, 0.05f, _shootChara));
	}

	public void UpdateCombo() {
		// The level comes from the count before this kill, capped at comboMax and split into
		// quarter steps by integer division, so comboMax must be at least 4 or the divisor is 0.
		// If comboMax were 100, counts 0–24 would give 1, 25–49 would give 2, and 100 or more
		// would give 5.
		combo = (comboCount < ShootingCtx.comboMax ? comboCount : ShootingCtx.comboMax) / (ShootingCtx.comboMax / 4) + 1;
		comboCount = (comboCount < ShootingCtx.comboCountMax) ? comboCount + 1 : ShootingCtx.comboCountMax;
		// The window to keep the combo shrinks from comboTime toward comboTimeMin as combo rises.
		// Lerp clamps its input, so level 5 and above use comboTimeMin.
		comboTimer = Mathf.Lerp(ShootingCtx.comboTime, ShootingCtx.comboTimeMin, combo / 5f);
		comboCounter.SetCount(comboCount);
	}

	/// <summary>
	/// StateGame calls this when the combo window runs out. It also restarts the window at its full
	/// length.
	/// </summary>
	public void ResetCombo() {
		combo = 1;
		comboCount = 0;
		comboTimer = ShootingCtx.comboTime;
		comboCounter.SetCount(comboCount);
	}

	/// <summary>
	/// Plays the stage's transition for a sequence step. Effect 1 drives both the sky animator and
	/// the lights, and returns true for any sequence number, even one that plays nothing. Effect 2
	/// only changes the lights and, like any other effect ID, returns false.
	/// </summary>
	public virtual bool ChangeField(int _stage_effect_id, int _sequence_no) {
		if (_stage_effect_id == 1) {
			if (_sequence_no == 1) {
				sky.Play("day2evening");
				lightManager.Play("day2evening");
			}
			else if (_sequence_no == 2) {
				sky.Play("evening2night");
				lightManager.Play("evening2night");
			}
			else if (_sequence_no == 3) {
				sky.Play("night2day");
				lightManager.Play("night2day");
			}
			else if (_sequence_no == 4) {
				sky.Play("day2night");
				lightManager.Play("day2night");
			}
			return true;
		}
		else if (_stage_effect_id == 2) {
			if (_sequence_no == 1) {
				lightManager.Play("barlight");
			}
			else if (_sequence_no == 2) {
				lightManager.Play("bardark");
			}
		}
		return false;
	}

	//========================================================================
	// LifeCycle
	//========================================================================
	protected void Awake() {

		// Tutorial1 keeps the inspector stage and field IDs.
		if (ShootingCtx.shootingMode != ShootingCtx.ShootingMode.Tutorial1) {
			stageID = ShootingCtx.stageID;
			fieldID = ShootingCtx.fieldID;
		}

		//週替わりゴースト
		if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.ChallengeRankingWeekly && ShootingCtx.ghostDatas != null) {
			ghostDatasCount = ShootingCtx.ghostDatas.Length;
			// The last ghost entry's score is taken as the ghost's final total and as the gauge
			// scale.
			ghostTotalScore = ShootingCtx.ghostDatas[ghostDatasCount - 1].score;
			ghostIndex = 0;
			ghostGauge.gameObject.SetActive(true);
			ghostGauge.SetGhostThumb(ShootingCtx.ghostPlayerProfileID);
			ghostGauge.SetPlayerThumb(PlayerData.player.profile_id);
		}
		else if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial1) {
			ghostGauge.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
			pauseButton.gameObject.SetActive(false);
			score.gameObject.SetActive(false);
			feverGauge.gameObject.SetActive(false);
			comboCounter.gameObject.SetActive(false);
			timer.display = false;
		}
		else {
			ghostGauge.gameObject.SetActive(false);
		}

		// Caches scene children and components here; the managers are found later in f_AssetLoad.
		Instance = this;
		spaceInstance = transform.Find("Space/Instance");
		uiInstance = transform.Find("UI/Canvas3D/Instance");
		resources = transform.Find("Space/Resources");
		cameraControl = GetComponent<ShootingCamera>();
		sequence = GetComponent<ShootingSequence>();
		log = GetComponent<ShootingLog>();

		// Stays set until f_AssetLoad finishes, so Update does not touch the lights or the current
		// character before they exist.
		initializing = true;
	}

	protected void Update() {
		// lightManager and currentChara are only assigned in f_AssetLoad, hence the initializing
		// guard.
		if (!initializing) {
			lightManager.f_UpdateLight(feverGauge.isFever || currentChara.isSkillEffect || currentChara.isAffectEffect, currentChara.isSkillCutin || state == "ExpPopup");
			UpdateBuffEffect();
		}
	}

	/// <summary>
	/// Opens the pause dialog when the app is sent to the background mid-play, except in Tutorial1.
	/// </summary>
	private void OnApplicationPause(bool _status) {
		if (!initializing && _status && ShootingCtx.shootingMode != ShootingCtx.ShootingMode.Tutorial1) {
			if (state == "Game" || state == "Skill") f_OnClickPause();
		}
	}

	//========================================================================
	// override public
	//========================================================================
	public override void f_OnInitializeScene() {
		GeneralRoot.touchEffect.display = false;
		GeneralRoot.hud.display = false;
		GeneralRoot.f_EffectLayer(true);
		GeneralRoot.f_LightUI3D(false);
		GeneralRoot.foreground.f_NowLoading(true, 0, -550);
		GeneralRoot.foreground.blocksRaycasts = true;
		GeneralRoot.enableAndroidBackExit = false;
		// Tutorial1 skips the stage DB and continues straight away; other modes continue from the
		// Connect callback.
		if (ShootingCtx.shootingMode != ShootingCtx.ShootingMode.Tutorial1) ShootingDB.Connect(stageID, f_OnLoadEndDB);
		else f_OnLoadEndDB();
		// The info dialog opened here for Normal and Growth is closed at the end of f_AssetLoad.
		if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Normal
		    || ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Growth) {
			dialogInfo.Open();
		}
	}

	/// <summary>
	/// Picks the boss or normal BGM and enters the Start state.
	/// </summary>
	public override void f_OnReadyScene() {
		if (ShootingCtx.isBossStage) AudioManager.f_PlayBGM("BGM0", "0006Boss");
		else AudioManager.f_PlayBGM("BGM0", "0003Shooting");
		f_ChangeState("Start");
	}

	public override void f_OnStartScene() {
	}

	// db loadend
	public void f_OnLoadEndDB() {

		stageTime = ShootingCtx.stageTime;
		stageFever = ShootingCtx.stageFever;
		f_SetupDropInfo();
		ShootingChara.f_Initialize(transform, debugChara, debugCharaLevel);
		attackScoreCoefficient = ShootingCommonDB.f_GetConfigByKey("AttackScoreCoefficient").param1;
		oyatsuScoreCoefficient = ShootingCommonDB.f_GetConfigByKey("OyatsuScoreCoefficient").param1;
		feverScoreCoefficient = ShootingCommonDB.f_GetConfigByKey("FeverScoreCoefficient").param1;
		groupScoreCoefficient = ShootingCommonDB.f_GetConfigByKey("GroupScoreCoefficient").param1;
		comboScoreCoefficient = ShootingCommonDB.f_GetConfigByKey("ComboScoreCoefficient").param1;

        StartCoroutine("f_AssetLoad");
	}

	// asset loadend
	private IEnumerator f_AssetLoad() {

		Debug.Log("field id :" + fieldID);

		ballManager = resources.Find("Balls").GetComponent<ShootingBallManager>(); ballManager.Initialize(fieldID > 0);
		targetPartsManager = resources.Find("TargetParts").GetComponent<ShootingTargetPartsManager>(); targetPartsManager.Initialize(fieldID > 0);
		objectManager = resources.Find("Objects").GetComponent<ShootingObjectManager>(); objectManager.Initialize(fieldID);
		var effects = ShootingChara.GetEffectList();
		effectManager = resources.Find("Effects").GetComponent<ShootingEffectManager>(); effectManager.Initialize(effects.ToArray(), fieldID > 0);
		var cutins = ShootingChara.GetCutinList();
		cutinManager = transform.Find("UI/Cutin").GetComponent<ShootingCutinManager>(); cutinManager.Initialize(cutins.ToArray(), fieldID > 0);

		Debug.Log("wait loading ball");
		while (ballManager.initializing) yield return new WaitForEndOfFrame();
		Debug.Log("wait loading target parts");
		while (targetPartsManager.initializing) yield return new WaitForEndOfFrame();
		Debug.Log("wait loading objects");
		while (objectManager.initializing) yield return new WaitForEndOfFrame();
		Debug.Log("wait loading cutin");
		while (cutinManager.initializing) yield return new WaitForEndOfFrame();
		Debug.Log("wait loading effect");
		while (effectManager.initializing) yield return new WaitForEndOfFrame();

		locateManager = transform.Find("Space/Locate").GetComponent<ShootingLocateManager>(); locateManager.Initialize();
		lightManager = transform.Find("Space/Light").GetComponent<ShootingLightManager>(); lightManager.Initialize();
		timer.f_SetMaxTime(stageTime);
		currentChara = ShootingChara.f_InitializeAfterLoad(sequence, cannon);
		// Takes the first Animator under the sky, including inactive ones.
		sky = resources.Find("Objects/Props/Sky").GetComponentsInChildren<Animator>(true)[0];

		sequence.Initialize();
		f_ShaderSetup();
		GeneralRoot.foreground.f_NowLoading(false, 250, -550);

		if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Normal
		    || ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Growth) {
			// Normal and Growth close the info dialog after about one frame, then leave 0.3
			// seconds before play can start.
			yield return new WaitForSeconds(Time.deltaTime);
			dialogInfo.Close(false);
			yield return new WaitForSeconds(0.3f);
		}
		
		initializing = false;
	}

	/// <summary>
	/// Closes the log and re-enables Android back exit before leaving. Tutorials return to the
	/// stored back scene, and every other mode goes to Result.
	/// </summary>
	public void f_OnExit(bool _endFlag = true) {
		log.f_TerminateLog();
		GeneralRoot.enableAndroidBackExit = true;
        ShootingCtx.endFlag = _endFlag;
        if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial1
            || ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial2) {
            SceneSequence.f_ChangeSceneForce(ShootingCtx.backScene, 0, null);
            return;
        }
		SceneSequence.f_ChangeSceneForce("Result", 0, null);
	}

	/// <summary>
	/// Only acts during Game. Position 0 is the active character: its skill fires when no skill is
	/// running and its button gauge has reached 1. Any other position swaps to that character.
	/// </summary>
	public void f_OnClickCharaButton(UIShootingCharaButton _button) {
		if (state != "Game") return;
		if (_button.position == 0) {
			if (!currentChara.isSkill && _button.skillGaugeValue >= 1) {
				f_ChangeState("Skill");
				log.f_AddLogSkill(timer.nowTime, currentChara.info.character_id, currentChara.info.skillDB.skill_id);
			}
		}
		else {
			currentChara = ShootingChara.ChangeChara(_button);
			AudioManager.f_PlaySE("ChangeTamaneko", 1.0f);
		}
	}

	/// <summary>
	/// Only pauses from Game, and hands the dialog the current score before it opens.
	/// </summary>
	public void f_OnClickPause() {
		if (state != "Game") return;
		f_ChangeState("Pause");
		dialogPause.score = score.score;
		dialogPause.Open();
	}

	/// <summary>
	/// Going back to Game restarts StateGame, which re-enables input, the timer and movement.
	/// </summary>
	public void f_OnClickPauseClose() {
		dialogPause.Close(true);
		f_ChangeState("Game");
	}

	//========================================================================
	// state
	//========================================================================

	// Start
	private IEnumerator StateStart() {
		control.enableFlag = false;
		timer.pause = true;
		objectManager.updateFlag = true;
		ShootingBall.updateFlag = false;
		cameraControl.ChangeState("Start");

		// Tutorial1 switches the camera straight to its Game setup.
		if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial1) {
			cameraControl.ChangeState("Game");
		}

		// start sequence
		sequence.StartShooting();
		
		// countdown
		uiCountDown.SetActive(true);
		yield return new WaitForSeconds(3.367f);
		uiCountDown.SetActive(false);
		GeneralRoot.foreground.blocksRaycasts = false;
		Debug.LogWarning("Blocks = off");

		// background
		background.Open();

		f_ChangeState("Game");
		yield return new WaitForEndOfFrame();
	}

	// Pause
	private IEnumerator StatePause() {
		control.enableFlag = false;
		timer.pause = true;
		objectManager.updateFlag = false;
		ShootingBall.updateFlag = false;
		yield return new WaitForEndOfFrame();
	}

	// End
	private IEnumerator StateEnd() {
		control.enableFlag = false;
		timer.pause = true;
		comboCounter.gameObject.SetActive(false);
		background.Close();
		sequence.EndShooting();

		AudioManager.f_PlaySE("Fever2", 1.0f);
		GeneralRoot.foreground.blocksRaycasts = true;
		yield return new WaitForSeconds(1.0f);
		f_OnExit(true);
	}

	// Skill
	private IEnumerator StateSkill() {
		control.enableFlag = false;
		timer.pause = true;
		objectManager.updateFlag = false;
		ShootingBall.updateFlag = false;
		yield return new WaitForSeconds(currentChara.ExecSkill());
		f_ChangeState("Game");
	}
	
	// Game
	private IEnumerator StateGame() {
		control.enableFlag = true;
		timer.pause = false;
		objectManager.updateFlag = true;
		ShootingBall.updateFlag = true;
		cameraControl.ChangeState("Game");

		while (true) {
			f_UpdateFever();
			f_UpdateGhost();
			sequence.UpdateSequence();
			sequence.UpdateSpanTargetGroupList();

			// Fires once, on the frame the timer crosses 3 seconds.
			if (timer.nowTime <= 3.0f && timer.prevTime > 3.0f) {
				background.Vibration();
			}
			else if (timer.nowTime <= 0) {
				// Fever is ended before End so its BGM and effects are restored.
				f_EndFever();
				f_ChangeState("End");
			}

			// The combo window only counts down here, so time spent in pause or skill does not use
			// it up.
			comboTimer -= Time.deltaTime;
			if (comboTimer <= 0) {
				ResetCombo();
			}

			yield return new WaitForEndOfFrame();
		}
	}

	//========================================================================
	// protected
	//========================================================================

	protected virtual void f_ShaderSetup() {}

	/// <summary>
	/// Fills ShootingCtx.dropInfo. Tutorial2 with an empty table first loads every drop from the
	/// DB, keeping the first of any repeated ID. Then a -1 placeholder and two fixed skill drops of
	/// type 2 are added with Dictionary.Add, which throws if those keys already exist. Each score
	/// in the list becomes a type 1 drop whose key and value are that score, unless the key is
	/// already taken.
	/// </summary>
	public void f_SetupDropInfo() {
		// debug boss
		if (ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial2 && ShootingCtx.dropInfo.Count <= 0) {
			ShootingCtx.dropInfo.Clear();
			var dropArray = ShootingDB.f_GetDropArrayAll();
			foreach (var drop in dropArray) {
				if (!ShootingCtx.dropInfo.ContainsKey(drop.drop_id)) {
					ShootingCtx.dropInfo.Add(drop.drop_id, new ProtocolQuest.DropData(drop.drop_id, drop.drop_type, drop.drop_value));
					Debug.LogWarning("drop info :" + drop.drop_id + " :" + drop.drop_type + " :" + drop.drop_value);
				}
			}
		}
		ShootingCtx.dropInfo.Add(-1, new ProtocolQuest.DropData());
		int skill_id = 900001;
		ShootingCtx.dropInfo.Add(skill_id, new ProtocolQuest.DropData(skill_id, 2, skill_id));
		skill_id = 901000;
		ShootingCtx.dropInfo.Add(skill_id, new ProtocolQuest.DropData(skill_id, 2, skill_id));
		int[] scoreArray = {0, 1, 3, 5, 10, 20, 30, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1200, 1500, 1800, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 6000, 7000, 8000, 9000, 10000, 15000, 20000, 30000, 40000, 50000, 1000000};
		foreach (var score in scoreArray) {
			if (!ShootingCtx.dropInfo.ContainsKey(score)) {
				ShootingCtx.dropInfo.Add(score, new ProtocolQuest.DropData(score, 1, score));
			}
		}
	}

	/// <summary>
	/// Stops the current State coroutine by name and starts the new one. Once the state is End,
	/// every further change is refused and logged.
	/// </summary>
	protected virtual void f_ChangeState(string _state) {
		if (state == "End") {
			Debug.LogWarning("change shooting state fail :" + state);
			return;
		}
		if (state != null) StopCoroutine("State" + state);
		state = _state;
		Debug.Log("change shooting state :" + state);
		StartCoroutine("State" + state);
	}

	/// <summary>
	/// Added gauge is ignored during fever, and reaching 1 starts fever.
	/// </summary>
	protected virtual void f_CheckFever(float _gauge) {
		if (feverGauge.isFever) return;
		feverGauge.f_AddGauge(_gauge);
		if (feverGauge.gaugeValue >= 1) {
			f_StartFever();
		}
	}

	/// <summary>
	/// Sets the gauge's fever flag, the effect, the sound and the fever BGM, and logs the current
	/// time.
	/// </summary>
	protected virtual void f_StartFever() {
		feverGauge.f_SetFever(true);
        effect.SetFever(true);
		AudioManager.f_PlaySE("Fever1", 1.0f);
		AudioManager.f_PlayBGM("BGM0", "0004Fever");
		log.f_AddLogFever(timer.nowTime);
	}

	/// <summary>
	/// Counts fever time only while StateGame runs, and ends fever after feverMaxTime seconds.
	/// </summary>
	protected virtual void f_UpdateFever() {
		if (feverGauge.isFever) {
			feverTime += Time.deltaTime;
			if (feverTime >= feverMaxTime) {
				f_EndFever();
			}
		}
	}

	/// <summary>
	/// Does nothing outside fever. Otherwise it empties the gauge, clears the fever timer and
	/// restores the stage BGM.
	/// </summary>
	protected virtual void f_EndFever() {
		if (feverGauge.isFever) {
			feverGauge.f_SetFever(false);
			feverGauge.f_SetGauge(0);
			effect.SetFever(false);
			feverTime = 0;
			if (ShootingCtx.isBossStage) AudioManager.f_PlayBGM("BGM0", "0006Boss");
			else AudioManager.f_PlayBGM("BGM0", "0003Shooting");
		}
	}

	/// <summary>
	/// Moves the weekly ghost and player gauges. The ghost's score is interpolated between the
	/// current and next ghost entries. Both scores are then divided by the ghost's final total and
	/// clamped to 0–1: a total of 1000 with an interpolated 400 shows 0.4, and a player score of
	/// 1200 shows 1. Without a positive total the ghost bar stays empty and the player bar full.
	/// </summary>
	protected virtual void f_UpdateGhost() {
		if (ShootingCtx.shootingMode != ShootingCtx.ShootingMode.ChallengeRankingWeekly ||
		    ShootingCtx.ghostDatas == null) {
			return;
		}

		float ghostValue = 0;
		float playerValue = 1;
		if (ghostTotalScore > 0) {
			var nowTimeline = ShootingCtx.ghostDatas[ghostIndex];
			var nextTimeline = ShootingCtx.ghostDatas[ghostIndex + 1];

			//次のデータ時間が最近になったらIndexを更新
			if (timer.nowTime < nextTimeline.time) {
				// Capped at count − 2 so the next entry stays inside the array.
				if (ghostIndex < ghostDatasCount-2) ghostIndex++;

				nowTimeline = nextTimeline;
				nextTimeline = ShootingCtx.ghostDatas[ghostIndex + 1];
			}

			float m = (timer.timer - nextTimeline.time) / (nowTimeline.time - nextTimeline.time);//'残り時間0から始まるため。
			// Lerp clamps m to 0–1, so the value stays between the two entries' scores.
			float value = Mathf.Lerp(nextTimeline.score, nowTimeline.score, m);
			ghostValue = Mathf.Clamp01(value / ghostTotalScore);
			playerValue = Mathf.Clamp01(score.score / ghostTotalScore);
		}

		ghostGauge.ghostGauge.value = ghostValue;
		ghostGauge.playerGauge.value = playerValue;
	}
}
