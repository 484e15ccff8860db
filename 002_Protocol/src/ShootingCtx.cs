/*
 * Holds, in static fields, everything one shooting run needs: mode, stage and field parameters,
 * drop table, playing characters and pause-menu text going in, and score counters coming out. The
 * entry points share one order. They clear the start state, set shootingMode, keep the server
 * response, fill stage parameters, drops, characters and pause info, then clear the end state.
 * shootingMode must be set before the stage and pause-menu helpers run, because both switch on it.
 * The tutorial path builds its own characters, skips drops and changes scene itself. The singleton
 * instance reaches the private helpers and, in ConfigExit, its child ShootingForce objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// シューティングコンテキスト.
/// </summary>
public class ShootingCtx : Singleton<ShootingCtx>
{
	/// <summary>
	/// シューティングモード
	/// </summary>
	public enum ShootingMode
	{
		/// <summary>
		/// None is the value after ClearStartShooting. SetShootingStageParam and
		/// SetShootingPauseMenuParam only log a warning for it and for ShootingModeMax.
		/// </summary>
		None = 0,

		Normal,							// 通常
		ChallengeRankingDaily,			// デイリーランキング
		ChallengeRankingWeekly,			// ウィークリーランキング
		Tutorial1,						// チュートリアル１
		Tutorial2,						// チュートリアル２
		Growth,							// キャラ育成ストーリー
		Battle,							// バトル

		ShootingModeMax,				// シューティングモードの最大数
	}

	/// <summary>
	/// デッキ保存タイプ
	/// </summary>
	private enum DeckSaveType
	{
		/// <summary>
		/// Chooses which SaveDataKey entry SetShootingCharas writes the deck to; None writes
		/// nothing. Growth runs pass Normal, so their deck goes to the per-stage key.
		/// </summary>
		None = 0,

		Normal,							// 通常
		Daily,							// デイリーランキング
		Weekly,							// ウィークリーランキング
		Battle,							// バトルマップ
	}


	//シューティングモード
	public static ShootingMode shootingMode = ShootingMode.None;


	//プレイヤー持ちキャラ情報
	public static PlayerData.CharacterInfo[] characterInfos = new PlayerData.CharacterInfo[3];

	//ステージID（シューティング用）
	public static int stageID = 101001001;

	//フィールドID
	public static int fieldID = 901001001;

	//ステージ時間
	public static int stageTime = 90;

	//フィーバータイム
	public static float stageFever = 1.0f;

	//ドロップ情報
	public static Dictionary<int, ProtocolQuest.DropData> dropInfo = new Dictionary<int, ProtocolQuest.DropData>();


	//ゴーストプレイヤーのプロフィールID
	public static int ghostPlayerProfileID = 110010001;
	
	//ゴーストプレイヤーのスコアタイムライン
	public static ProtocolQuest.TimelineData[] ghostDatas = null;


	//==============================================
	//□チュートリアル用

	// チュートリアル用
	public static bool isTutorial = false;


	//==============================================
	//□通常プレイ用

	//クリア目標有りフラグ
	public static bool isExistClearTarget = false;
	
	//ボスステージフラグ
	public static bool isBossStage = false;
	
	//クリアスコア
	public static int targetScore = 0;

	//ミッション有りフラグ
	public static bool isExistMission = false;

	//チャレンジミッション有りフラグ
	public static bool isChallengeMission = false;

	//チャレンジミッションクリア回数
	public static int missionClearCount = 0;

	//ミッションテキスト
	public static string missionText = string.Empty;

	//ステージ名
	public static string stageName = string.Empty;

	//ステージアイコン
	public static int stageIconID = 101001001;


	//==============================================
	//□開始ステータス用

	//シューティング開始情報
	public static ProtocolQuest.RecvStartShooting startShooting = null;

	//デイリーランキング
	public static ProtocolQuest.RecvStartDailyRankingShooting startDailyRankingShooting = null;
	
	//ウィークリーランキング
	public static ProtocolQuest.RecvStartWeeklyRankingShooting startWeeklyRankingShooting = null;

	//ゴーストプレイヤーのユーザー情報
	public static PlayerData.WeeklyRankingUserInfo ghostPlayerInfo = null;

	//キャラ育成ストーリー
	public static ProtocolQuest.RecvStartGrowthShooting startGrowthShooting = null;

	//自分のランキング順位
	public static int rankingMyRank = 0;

	//育成キャラクターの個別ID
	public static int growthCharacterSerial = -1;

	//育成イベントID
	public static int growthEventID = -1;

	//バトルマップ
	public static ProtocolBattle.RecvStartShooting startBattleMapShooting = null;


	//==============================================
	//□シューティング終了情報用

	//終了フラグ
	public static bool endFlag = false;

	//終了スコア
	public static int score = 0;

	//フィーバー回数
	public static int feverCount = 0;
	
	//必殺技回数
	public static int skillCount = 0;
	
	//コンボ数
	public static int comboCount = 0;
	
	//プレイカウント
	public static int ballCount = 0;
	
	//消した数
	public static int ballHitCount = 0;
	
	//最大爆破数
	public static int bombChainCount = 0;
	
	//積み撃ち数
	public static int groupDoonCount = 0;

	//ギミック撃ち数
	public static int gimmickDoonCount = 0;

	//同じ色をまとめてまとめて撃ち抜いた数
	public static int doonCount = 0;

	//要素数
	public static ProtocolQuest.ElementData[] elementDatas = null;
	
	//ターゲット数
	public static ProtocolQuest.TargetData[] targetDatas = null;
	
	//マトネコ数
	public static ProtocolQuest.MatonekoData[] matonekoDatas = null;
	
	//タイムライン情報
	public static ProtocolQuest.TimelineData[] timelineDatas = null;

	//ドロップ情報
	public static ProtocolQuest.ShootingDropData[] dropDatas = null;

	//戻り先
	public static string backScene = string.Empty;


	//遠見.
	public static bool scope
	{
		get;
		set;
	}
	//トレース.
	public static bool trace
	{
		get;
		set;
	}
	//タッチ判定.
	public static bool touch
	{
		get;
		set;
	}
	//強制.
	public static bool force
	{
		get;
		set;
	}
	//指のオフセット(デフォルト).
	public static float fingerOffsetDefalut
	{
		get
		{
			// Awake initialises fingerOffset from this fixed value.
			return 0.12f;
		}
	}
	//指のオフセット.
	public static float fingerOffset
	{
		get;
		set;
	}
	//カメラ追尾速度.
	public static float cameraFollowSpeed
	{
		get;
		set;
	}
	//コンボタイム.
	public static float comboTime
	{
		get;
		set;
	}

	//コンボタイム最小値.
	public static float comboTimeMin
	{
		get;
		set;
	}

	//コンボ最大.
	public static int comboMax
	{
		get;
		set;
	}

	//コンボ最大.
	public static int comboCountMax
	{
		get;
		set;
	}

	//キャラクター.
	public static ShootingChara chara
	{
		get;
		set;
	}

	//キャラクター情報.
	public static PlayerData.CharacterInfo charaInfo
	{
		get;
		set;
	}

	/// <summary>
	/// 設定システム開始（シューティング画面用）
	/// </summary>
	public static void ConfigEnter()
	{
		//インスタンス存在確認
		if (Instance == null) return;
		
	}
	
	/// <summary>
	/// 設定システム終了（シューティング画面用）
	/// </summary>
	public static void ConfigExit()
	{
		//インスタンス存在確認
		if (Instance == null) return;
		
		//強制設定
		ShootingForce[] forces = Instance.GetComponentsInChildren<ShootingForce>(true);
		foreach(ShootingForce force in forces)
		{
			// GetComponentsInChildren with true includes inactive children, so objects hidden
			// earlier are found again and shown when force is true.
			force.gameObject.SetActive(ShootingCtx.force);
		}
	}

	/// <summary>
	/// シューティング開始情報セット（通常シューティング）
	/// </summary>
	/// <param name="_recvStartShooting">シューティング開始情報</param>
	/// <param name="_characterSerials">使用するキャラクターの個別ID一覧</param>
	public static void SetStartShooting(ProtocolQuest.RecvStartShooting _recvStartShooting, int[] _characterSerials)
	{
		//開始情報クリア
		ClearStartShooting();

		//モード設定
		shootingMode = ShootingMode.Normal;

		//開始情報セット
		startShooting = _recvStartShooting;
		// From here on, each helper takes the stage ID from the stored response, and SetDropInfo
		// needs its drops array to be non-null.
		Debug.Log("SetStartShooting! StageID:" + startShooting.stageID);

		//ステージパラメータ設定
		Instance.SetShootingStageParam(startShooting.stageID);

		//ドロップ情報セット
		Instance.SetDropInfo(startShooting.drops);

		//プレイキャラクターパラメータ設定
		Instance.SetShootingCharas(_characterSerials, DeckSaveType.Normal, startShooting.stageID);

		//ポーズメニュー用情報設定
		Instance.SetShootingPauseMenuParam(startShooting.stageID);


		//終了情報クリア
		ClearEndShooting();
	}

	/// <summary>
	/// シューティング開始情報セット（デイリーランキング）
	/// </summary>
	/// <param name="_recvStartDailyRankingShooting">デイリーランキングシューティング開始情報</param>
	/// <param name="_characterSerials">使用するキャラクターの個別ID一覧</param>
	public static void SetStartDailyRankingShooting(ProtocolQuest.RecvStartDailyRankingShooting _recvStartDailyRankingShooting, int[] _characterSerials)
	{
		//開始情報クリア
		ClearStartShooting();

		//モード設定
		shootingMode = ShootingMode.ChallengeRankingDaily;

		//開始情報セット
		startDailyRankingShooting = _recvStartDailyRankingShooting;
		// Ranking runs get the full drop table from ShootingDB through SetDropInfoScore instead of
		// a server-sent list.
		Debug.Log("SetStartDailyRankingShooting! StageID:" + startDailyRankingShooting.stageID);
		
		//ステージパラメータ設定
		Instance.SetShootingStageParam(startDailyRankingShooting.stageID);
		
		//ドロップ情報セット
		Instance.SetDropInfoScore();

		//プレイキャラクターパラメータ設定
		Instance.SetShootingCharas(_characterSerials, DeckSaveType.Daily, startDailyRankingShooting.stageID);

		//ポーズメニュー用情報設定
		Instance.SetShootingPauseMenuParam(startDailyRankingShooting.stageID);

		
		//終了情報クリア
		ClearEndShooting();
	}
	
	/// <summary>
	/// シューティング開始情報セット（ウィークリーランキング）
	/// </summary>
	/// <param name="_recvStartWeeklyRankingShooting">ウィークリーランキングシューティング開始情報</param>
	/// <param name="_characterSerials">使用するキャラクターの個別ID一覧</param>
	/// <param name="_rankingUserInfo">ゴーストプレイヤーのユーザー情報</param>
	/// <param name="_myRank">自分のランキング順位</param>
	public static void SetStartWeeklyRankingShooting(ProtocolQuest.RecvStartWeeklyRankingShooting _recvStartWeeklyRankingShooting, int[] _characterSerials, PlayerData.WeeklyRankingUserInfo _rankingUserInfo, int _myRank)
	{
		//開始情報クリア
		ClearStartShooting();

		//モード設定
		shootingMode = ShootingMode.ChallengeRankingWeekly;

		//開始情報セット
		startWeeklyRankingShooting = _recvStartWeeklyRankingShooting;
		Debug.Log("SetStartWeeklyRankingShooting! StageID:" + startWeeklyRankingShooting.stageID);
		
		//ステージパラメータ設定
		Instance.SetShootingStageParam(startWeeklyRankingShooting.stageID);
		
		//ドロップ情報セット
		Instance.SetDropInfoScore();

		//プレイヤーゴースト情報
		ghostPlayerInfo = _rankingUserInfo;
		// Overrides the default 110010001 restored by ClearStartShooting; _rankingUserInfo must be
		// non-null.
		ghostPlayerProfileID = _rankingUserInfo.profile_character_id;

		//ゴーストデータ
		List<ProtocolQuest.TimelineData> list = new List<ProtocolQuest.TimelineData>();
		// The server's ghost timeline is copied, and a synthetic first entry (time = stageTime,
		// score 0) is put in front. stageTime was already set by SetShootingStageParam, so this
		// must run after it: on a 90-time stage the ghost starts at (90, 0), followed by the
		// server entries. AddRange throws if the response has no ghost array.
		list.AddRange(startWeeklyRankingShooting.ghostDatas);
		//開始を0と仮定してゴーストデータの先頭に詰めておく
		list.Insert(0, new ProtocolQuest.TimelineData(){ time = ShootingCtx.stageTime, score = 0 });
		ghostDatas = list.ToArray();

		//自分のランキング順位
		rankingMyRank = _myRank;

		//プレイキャラクターパラメータ設定
		Instance.SetShootingCharas(_characterSerials, DeckSaveType.Weekly, startWeeklyRankingShooting.stageID);

		//ポーズメニュー用情報設定
		Instance.SetShootingPauseMenuParam(startWeeklyRankingShooting.stageID);

		
		//終了情報クリア
		ClearEndShooting();
	}

	/// <summary>
	/// シューティング開始情報セット（チュートリアル）
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	public static void StartTutorialShooting(int _stageID)
	{
		//開始情報クリア
		ClearStartShooting();

		//モード設定
		shootingMode = _stageID == 101000001 ? ShootingMode.Tutorial1 : ShootingMode.Tutorial2;

		// Stage 101000001 selects Tutorial1 with one character; any other ID selects Tutorial2
		// with two. Tutorial1 never consults a stage DB in SetShootingStageParam. This is also the
		// only entry point that records backScene and switches to the Shooting scene itself.
		Debug.Log("SetTutorialStartShooting! StageID:" + _stageID);

		//ステージパラメータ設定
		Instance.SetShootingStageParam(_stageID);

		//プレイキャラクターパラメータ設定
		int[] characterIDs = _stageID == 101000001 ? new int[]{ 110001001 } : new int[]{ 110001001, 110003001 };
		// Tutorial characters are built from scratch at level 1 with 0 exp instead of being taken
		// from the player's roster, and no deck is saved for them.
		List<PlayerData.CharacterInfo> charList = new List<PlayerData.CharacterInfo>();
		for (int i = 0; i < characterIDs.Length; i++)
		{
			PlayerData.CharacterInfo character = new PlayerData.CharacterInfo();
			character.character_id = characterIDs[i];
			character.level = 1;
			character.exp = 0;
			character.f_CalculateParam();
			character.f_CalcShootingParam(_stageID);
			charList.Add(character);
		}
		// characterInfos becomes a one- or two-element array here, not the three-slot default.
		characterInfos = charList.ToArray();

		//戻り先
		backScene = SceneSequence.Instance.nowScene;

		//ポーズメニュー用情報設定
		Instance.SetShootingPauseMenuParam(_stageID);

		
		//終了情報クリア
		ClearEndShooting();


		//シューティングへ
		SceneSequence.f_ChangeSceneForce("Shooting", 0, null, false);
	}

	/// <summary>
	/// シューティング開始情報セット（キャラ育成）
	/// </summary>
	/// <param name="_recvStartGrowthShooting">キャラ育成シューティング開始情報</param>
	/// <param name="_characterSerials">使用するキャラクターの個別ID一覧</param>
	public static void SetStartGrowthShooting(ProtocolQuest.RecvStartGrowthShooting _recvStartGrowthShooting, int[] _characterSerials, int _characterSerial, int _eventID)
	{
		//開始情報クリア
		ClearStartShooting();

		//モード設定
		shootingMode = ShootingMode.Growth;

		//開始情報セット
		startGrowthShooting = _recvStartGrowthShooting;
		// Growth runs keep the trained character's serial and the event ID next to the response.
		growthCharacterSerial = _characterSerial;
		growthEventID = _eventID;
		Debug.Log("SetStartGrowthShooting! StageID:" + startGrowthShooting.stageID);

		//ステージパラメータ設定
		Instance.SetShootingStageParam(startGrowthShooting.stageID);

		//ドロップ情報セット
		Instance.SetDropInfo(startGrowthShooting.drops);

		//プレイキャラクターパラメータ設定
		Instance.SetShootingCharas(_characterSerials, DeckSaveType.Normal, startGrowthShooting.stageID);

		//ポーズメニュー用情報設定
		Instance.SetShootingPauseMenuParam(startGrowthShooting.stageID);


		//終了情報クリア
		ClearEndShooting();
	}

	/// <summary>
	/// シューティング開始情報セット（バトルマップ）
	/// </summary>
	/// <param name="_recvStartShooting">バトルマップシューティング開始情報</param>
	/// <param name="_characterSerials">使用するキャラクターの個別ID一覧</param>
	public static void SetStartBattleMapShooting(ProtocolBattle.RecvStartShooting _recvStartShooting, int[] _characterSerials)
	{
		//開始情報クリア
		ClearStartShooting();

		//モード設定
		shootingMode = ShootingMode.Battle;

		//開始情報セット
		startBattleMapShooting = _recvStartShooting;
		// Battle map runs use the same flow, but the response comes from ProtocolBattle, and
		// SetStageParamFromBattleDB supplies field, time and fever.
		Debug.Log("SetStartBattleMapShooting! StageID:" + startBattleMapShooting.stageID);
		
		//ステージパラメータ設定
		Instance.SetShootingStageParam(startBattleMapShooting.stageID);
		
		//ドロップ情報セット
		Instance.SetDropInfoScore();
		
		//プレイキャラクターパラメータ設定
		Instance.SetShootingCharas(_characterSerials, DeckSaveType.Battle, startBattleMapShooting.stageID);
		
		//ポーズメニュー用情報設定
		Instance.SetShootingPauseMenuParam(startBattleMapShooting.stageID);
		
		
		//終了情報クリア
		ClearEndShooting();
	}

	/// <summary>
	/// シューティング開始情報クリア
	/// </summary>
	public static void ClearStartShooting()
	{
		// Resets the start-side fields so values from the previous run, such as a ranking response
		// or ghost data, do not carry into the next mode.
		shootingMode = ShootingMode.None;

		// A fresh three-slot array of nulls; SetShootingCharas replaces it with one sized to the
		// actual deck.
		characterInfos = new PlayerData.CharacterInfo[3];

		startShooting = null;

		stageID = 101001001;
		fieldID = 101001001;
		stageTime = 90;
		stageFever = 1.0f;
		// The dictionary is emptied in place, so any reference to it held elsewhere sees the empty
		// table.
		dropInfo.Clear();

		backScene = string.Empty;

		startShooting = null;
		startDailyRankingShooting = null;
		startWeeklyRankingShooting = null;
		ghostPlayerInfo = null;
		ghostPlayerProfileID = 110010001;
		ghostDatas = null;
		rankingMyRank = 0;

		startGrowthShooting = null;
		growthCharacterSerial = -1;

		startBattleMapShooting = null;


		isTutorial = false;

		isExistClearTarget = false;
		isBossStage = false;
		targetScore = 0;

		isExistMission = false;
		isChallengeMission = false;
		missionClearCount = 0;
		missionText = string.Empty;
		
		stageName = string.Empty;
		stageIconID = 101001001;
	}

	/// <summary>
	/// シューティング終了情報クリア
	/// </summary>
	public static void ClearEndShooting()
	{
		// Called at the end of each entry point, after the start state is filled, so counters and
		// result arrays begin fresh for the new run.
		endFlag = false;
		score = 0;
		feverCount = 0;
		skillCount = 0;
		comboCount = 0;
		ballCount = 0;
		ballHitCount = 0;
		bombChainCount = 0;
		groupDoonCount = 0;
		// doonCount is not reset here; ShootingLog sets it at the end of each run.
		gimmickDoonCount = 0;

		elementDatas = null;
		targetDatas = null;
		matonekoDatas = null;
		timelineDatas = null;
		// The result arrays are set to null rather than to empty arrays, so readers must check for
		// null before use.
		dropDatas = null;
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	private void Awake()
	{
		// Play-feel defaults are applied when the singleton wakes. Because they are static, they
		// persist across runs until something assigns them again.
		scope = false;
		trace = false;
		touch = false;
		force = false;
		fingerOffset = fingerOffsetDefalut;
		cameraFollowSpeed = 3.0f;
		comboMax = 100;
		comboTime = 2.0f;
		// Derived from the line above: 2.0 - 1.0 = 1.0.
		comboTimeMin = comboTime - 1.0f;
		comboCountMax = 999;
	}

	/// <summary>
	/// シューティングステージパラメータ設定
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	private void SetShootingStageParam(int _stageID)
	{
		//ステージ設定
		stageID = _stageID;

		// Tutorial1 uses fixed values (fieldID 0, time 30, fever 0). Normal, both rankings and
		// Tutorial2 read TourDB; Growth and Battle read their own DBs.
		switch (shootingMode)
		{
		case ShootingMode.Tutorial1:
			fieldID = 0;
			stageTime = 30;
			stageFever = 0.0f;
			break;

		case ShootingMode.Normal:
		case ShootingMode.ChallengeRankingDaily:
		case ShootingMode.ChallengeRankingWeekly:
		case ShootingMode.Tutorial2:
			SetStageParamFromTourDB(_stageID);
			break;

		case ShootingMode.Growth:
			SetStageParamFromGrowthDB(_stageID);
			break;

		case ShootingMode.Battle:
			SetStageParamFromBattleDB(_stageID);
			break;

		default:
			// None or ShootingModeMax lands here when shootingMode was not set first. stageID is
			// still stored, but field, time and fever keep the values left by ClearStartShooting.
			Debug.LogWarning("Error! ShootingMode:" + shootingMode);
			break;
		}

		// Logged after the switch, so it shows the values actually in effect, including any
		// fallback.
		Debug.Log(string.Format("StageID[{0}] FieldID[{1}] StageTime[{2}] StageFever[{3}]", stageID, fieldID, stageTime, stageFever));
	}

	/// <summary>
	/// ステージパラメータ設定（ツアーマップより）
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	private void SetStageParamFromTourDB(int _stageID)
	{
		// A stage missing from TourDB falls back to field 101001, time 90 and fever 1.0 with a
		// warning. The Growth and Battle versions below use the same fallback.
		TourDB.Stage stage = TourDB.f_GetStageDataByStageID(_stageID);
		if(stage != null)
		{
			fieldID = stage.field_id;
			stageTime = stage.stage_time;
			stageFever = stage.fever;
		}
		else
		{
			fieldID = 101001;
			stageTime = 90;
			stageFever = 1.0f;
			Debug.LogWarning("Kiteru?");
		}
	}

	/// <summary>
	/// ステージパラメータ設定（キャラ育成より）
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	private void SetStageParamFromGrowthDB(int _stageID)
	{
		GrowthDB.Stage stage = GrowthDB.f_GetStageDataByStageID(_stageID);
		if(stage != null)
		{
			fieldID = stage.field_id;
			stageTime = stage.stage_time;
			stageFever = stage.fever;
		}
		else
		{
			fieldID = 101001;
			stageTime = 90;
			stageFever = 1.0f;
			Debug.LogWarning("Kiteru?");
		}
	}

	/// <summary>
	/// ステージパラメータ設定（バトルマップより）
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	private void SetStageParamFromBattleDB(int _stageID)
	{
		BattleDB.Stage stage = BattleDB.f_GetStageDataByStageID(_stageID);
		if(stage != null)
		{
			fieldID = stage.field_id;
			stageTime = stage.stage_time;
			stageFever = stage.fever;
		}
		else
		{
			fieldID = 101001;
			stageTime = 90;
			stageFever = 1.0f;
			Debug.LogWarning("Kiteru?");
		}
	}


	/// <summary>
	/// シューティングドロップ設定（ドロップあり）
	/// </summary>
	/// <param name="_drops">ドロップ要素</param>
	private void SetDropInfo(ProtocolQuest.DropData[] _drops)
	{
		// ドロップ情報
		for (int i = 0; i < _drops.Length; i++)
		{
			// A drop ID already in the table keeps its first entry, and the duplicate is only
			// logged. This relies on dropInfo having been emptied by ClearStartShooting
			// beforehand.
			if (!dropInfo.ContainsKey(_drops[i].drop_id))
			{
				// キーなし設定
				dropInfo.Add(_drops[i].drop_id, _drops[i]);
			}
			else
			{
				// キーあり設定
				Debug.LogWarning("Same Key : " + _drops[i].drop_id);
			}
		}
		// An empty table is only warned about; the run continues without drops.
		if (dropInfo.Count < 1)
		{
			Debug.LogWarning("Nothing Drop Info!");
		}
	}

	/// <summary>
	/// シューティングドロップ設定（ドロップなし）
	/// </summary>
	private void SetDropInfoScore()
	{
		// ドロップ情報
		ShootingDB.Drop[] drops = ShootingDB.f_GetDropArrayAll();
		// Builds the table from every ShootingDB drop row; an ID already present is skipped
		// without a log, so the first row for an ID wins.
		for (int i = 0; i < drops.Length; i++)
		{
			// キーなし
			if (!dropInfo.ContainsKey(drops[i].drop_id))
			{
				ProtocolQuest.DropData dataDrop = new ProtocolQuest.DropData();
				// Example: a row (type 2, value 1000005) becomes (type 1, value 10), while (type
				// 2, value 500) or (type 1, value 2000000) is copied unchanged.
				if (drops[i].drop_type == 2 && drops[i].drop_value >= 1000000)
				{
					// ドロップタイプがID指定かつ、ドロップ値がアイテムの場合、10にゃんこにする
					dataDrop.drop_id = drops[i].drop_id;
					dataDrop.drop_type = 1;
					dataDrop.drop_value = 10;
				}
				else
				{
					// そうでなければそのまま入れる
					dataDrop.drop_id = drops[i].drop_id;
					dataDrop.drop_type = drops[i].drop_type;
					dataDrop.drop_value = drops[i].drop_value;
				}
				dropInfo.Add(dataDrop.drop_id, dataDrop);
			}
		}
	}

	/// <summary>
	/// シューティング文キャラクター設定
	/// </summary>
	/// <param name="_characterSerials">キャラクター個別ID一覧</param>
	private void SetShootingCharas(int[] _characterSerials, DeckSaveType _saveType, int _stageID)
	{
		//MyCatCharaInfo取得
		List<PlayerData.CharacterInfo> list = new List<PlayerData.CharacterInfo>();
		List<string> strList = new List<string>();
		for (int i = 0; i < _characterSerials.Length; i++)
		{
			// Serials of 0 or less are skipped as empty slots, so characterInfos may hold fewer
			// than three entries. Example: {12, 0, 34} yields two characters and the saved string
			// "12,34".
			if (_characterSerials[i] > 0)
			{
				// The result is used without a null check, so each positive serial must exist in
				// PlayerData.
				var chr = PlayerData.f_GetCharacterInfo(_characterSerials[i]);
				chr.f_CalcShootingParam(_stageID);
				list.Add(chr);
				strList.Add(chr.serial.ToString());
			}
		}
		characterInfos = list.ToArray();


		// The same comma-joined serial string is logged and saved as the deck.
		string result = string.Join(",", strList.ToArray());
		Debug.Log(string.Format("Deck CharacterSerials[{0}]", result));

		//セーブデータ更新
		switch (_saveType)
		{
		case DeckSaveType.Normal:
			// デッキ情報を保存
			SaveData.f_SetString(string.Format(SaveDataKey.Stage.StageDeck, _stageID), result);
			Debug.Log(string.Format("SaveDeck! Stage[{0}] CharacterSerials[{1}]", _stageID, result));
			break;

		case DeckSaveType.Daily:
			// デッキ情報を保存
			SaveData.f_SetString(SaveDataKey.Stage.StageDeckDaily, result);
			Debug.Log(string.Format("SaveDeck! Daily CharacterSerials[{0}]", result));
			break;

		case DeckSaveType.Weekly:
			// デッキ情報を保存
			SaveData.f_SetString(SaveDataKey.Stage.StageDeckWeekly, result);
			Debug.Log(string.Format("SaveDeck! Weekly CharacterSerials[{0}]", result));
			break;

		case DeckSaveType.Battle:
			// デッキ情報を保存
			SaveData.f_SetString(SaveDataKey.Stage.StageDeckBattle, result);
			Debug.Log(string.Format("SaveDeck! Battle CharacterSerials[{0}]", result));
			break;

		default:
			// DeckSaveType.None saves no deck.
			break;
		}

	}

	/// <summary>
	/// ポーズメニュー用パラメータ設定
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	private void SetShootingPauseMenuParam(int _stageID)
	{
		// Only Normal and Growth fill the clear-target, score and name fields. Ranking and battle
		// runs keep the defaults from ClearStartShooting, and tutorials only set isTutorial.
		switch (shootingMode)
		{
		//通常シューティング
		case ShootingMode.Normal:
			SetNormalShootingPauseMenuParam(_stageID);
			break;

		//デイリーランキングチャレンジ
		case ShootingMode.ChallengeRankingDaily:
		//ウィークリーランキングチャレンジ
		case ShootingMode.ChallengeRankingWeekly:
			//情報なし
			break;

		//チュートリアル
		case ShootingMode.Tutorial1:
		case ShootingMode.Tutorial2:
			isTutorial = true;
			break;

		//キャラ育成ストーリー
		case ShootingMode.Growth:
			SetGrowthShootingPauseMenuParam(_stageID);
			break;
		
		//バトルマップ
		case ShootingMode.Battle:
			//情報なし
			break;

		default:
			Debug.LogWarning("Error! ShootingMode:" + shootingMode);
			break;
		}
	}

	/// <summary>
	/// 通常ステージ用ポーズメニュー用情報設定
	/// </summary>
	/// <param name="_stageID">通常ステージID</param>
	private void SetNormalShootingPauseMenuParam(int _stageID)
	{
		// クリア目標存在フラグ
		isExistClearTarget = true;

		//ツアーマップDBから
		TourDB.Stage tourStage = TourDB.f_GetStageDataByStageID(_stageID);
		// The stage must exist in TourDB here. A non-zero boss flag sets isBossStage and leaves
		// targetScore at 0; any other stage takes its target score.
		if (tourStage.boss_stage_flg != 0)
		{
			//ボスステージ
			isBossStage = true;
		}
		else
		{
			//通常ステージ
			targetScore = tourStage.target_score;
		}

		//プレイヤーデータからステージ情報を取得
		PlayerData.StageInfo playerData = PlayerData.f_GetStageInfo(_stageID);
		//一応nullチェック
		if (playerData != null && playerData.stageDB.boss_stage_flg == 0)
		{
			//ミッション存在フラグ
			isExistMission = true;

			//ボスステージ以外
			//チャレンジミッション
			if (playerData.is_challenge_mission)
			{
				//チャレンジミッション有り
				isChallengeMission = true;

				//クリア回数
				missionClearCount = playerData.mission_clear_count;
				// Mission text is fetched only while fewer than three challenge missions are
				// cleared, and always for the next one: with 1 cleared, mission 2's text is
				// requested. At 3 or more, missionText stays empty.
				if (missionClearCount < 3)
				{
					//テキスト取得
					missionText = UtilMission.GetMissionTextAll(_stageID, playerData.mission_clear_count+1, false);
				}
			}
		}

		//ステージ名
		if (tourStage.boss_stage_flg == 2)
		{
			//ボスチャレンジ
			TourDB.StageLocalize stageNameData = TourDB.f_GetStageLocalizeDataByStageID(TourCtx.jumpStageID);
			// For boss flag 2, the name and icon come from TourCtx.jumpStageID instead of the
			// played stage; other flags use _stageID.
			stageName = stageNameData.GetLocalizeName();
			stageIconID = TourCtx.jumpStageID;
		}
		else
		{
			//普通と、ボスのNORMAL
			TourDB.StageLocalize stageNameData = TourDB.f_GetStageLocalizeDataByStageID(_stageID);
			stageName = stageNameData.GetLocalizeName();
			stageIconID = _stageID;
		}
	}

	/// <summary>
	/// キャラ育成ストーリーステージ用ポーズメニュー用情報設定
	/// </summary>
	/// <param name="_stageID">キャラ育成ステージID</param>
	private void SetGrowthShootingPauseMenuParam(int _stageID)
	{
		// クリア目標存在フラグ
		isExistClearTarget = true;
		
		//育成DBから
		GrowthDB.Stage stage = GrowthDB.f_GetStageDataByStageID(_stageID);
		// The growth stage must exist in GrowthDB. Its target score, its name from the japanese
		// field, and stage_icon fill the pause menu.
		targetScore = stage.target_score;

		//ステージ名
		GrowthDB.StageLocalize stageNameData = GrowthDB.f_GetStageLocalizeDataByStageID(_stageID);
		stageName = stageNameData.japanese;
		stageIconID = stage.stage_icon;
	}
}
