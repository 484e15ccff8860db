/*
 * Runs tutorial scenarios through a LuaPlayer, using scenarioFile[id] as the script, and tracks
 * completion as bit id of PlayerData.player.tutorial, or in mockPlayedFlags while mockFlag is set.
 * RunScenario skips a scenario that has already been played unless it is forced, reporting success
 * with isSkip set. Otherwise it saves and disables Android back-exit and runs the script.
 * OnFinishedScenario calls back at once for Intro, and for every other id it sends
 * SendTutorialStatus; the reply handler then invokes the callback and restores the saved back-exit
 * flag.
 */
using UnityEngine;


public class GeneralTutorial : GeneralScene
{
	#region Constant

	/// <summary>
	/// Each value is used as a bit position in the tutorial mask and as an index into scenarioFile
	/// and mockPlayedFlags. Reordering or inserting values shifts all three.
	/// </summary>
	public enum ScenarioId
	{
		Intro = 0,	// _tutorialIntro_001	[演出]イントロ
		GetTamaneko,	// _tutorialGetTamaneko_001 [演出]たまねこゲット
		EndGacha,	// _tutorialEndGacha_001 ガチャ終了後(デッキ編成への導線)
		SelectChara,	// _tutorialSelectChara_001 キャラクターを選択(7)
		GetNyawabari,	// _tutorialGetNyawabari_001 ネコ縄張りポイントゲット(8)
		Result,		// _tutorialResult_001 勝敗演出
		ClearStage,	// _tutorialClearStage_001
		Mission,	// _tutorialMission_001 ミッション
		NyawabariUp,	// _tutorialNyawabariUp_001 ネコ縄張りポイント最大アップ
		xxx,
		ClearMission,	// _tutorialClearMission_001 ミッションキャラクター
		Nekocan,	// _tutorialNekocan_001 ネコ缶ボタン
		DailyMission,	// _tutorialDailyMission_001 デイリーミッション
		ChallengeBoss,	// _tutorialChallengeBoss_001 ビッグバン挑戦(19)
		UnlockArea,	// _tutrialUnlockArea_001 Towerボス討伐後の演出
		JamaBoss,	// _tutorialJamaBoss_001 ジャマボスを放置したとき
		UserLevelCap,	// _tutorialUserLevelCap_001 プレイヤーレベルキャップ解放
		TamanekoLevelCap,	// _tutorialTamanekoLevelCap_001 たまねこレベルキャップ解放
		Nyantori1st, 	// _tutorialNyanotori1st_001 ニャンタイム1回目
		NothingNextArea, // _tutrialNothingNextArea_001 新エリアが解放されていない
	}
	#endregion // Constant

	#region Serialize
	
	public LuaPlayer luaPlayer;
	
	[Header("Scenario")]
	public ScenarioId scenarioId;
	
	[Header("Mock")]
	public bool mockFlag;
	public bool mockSetAllFlag;
	public bool mockClearAllFlag;
	public TextAsset[] scenarioFile;
	
	#endregion // Serialize

	#region Fields
	
	public class FinishedRecv
	{
		public bool isSuccess;
		public bool isSkip;
	};
	public delegate void FinishedCallback(FinishedRecv _recv);
	private FinishedCallback finishedCallback;
	
	/// <summary>
	/// Indexed by ScenarioId: one entry per id.
	/// </summary>
	public bool[] mockPlayedFlags = new bool[System.Enum.GetValues(typeof(ScenarioId)).Length];
	
	#endregion // Fields

	#region Properties
	
	public bool isRunning
	{
		get { return luaPlayer.isRunning; }
	}

	public bool isTutorialGacha
	{
		get { return scenarioId == ScenarioId.GetTamaneko; }
	}
	
	#endregion // Properties
	
	#region MonoBehaviour functions

	protected override void Awake()
	{
		base.Awake();
		
		// Forced off at Awake whatever the inspector says, so mock mode only applies if it is set
		// again later.
		mockFlag = false;

		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_TutorialStatus, this.RecvCallback_SetTutorialStatus);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// The callback is not released while the application is quitting; appQuit is set in
		// OnApplicationQuit.
		if (!appQuit)
		{
			NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_TutorialStatus, this.RecvCallback_SetTutorialStatus);
		}
	}

	/// <summary>
	/// Holds the back-exit flag as it was before RunScenario disabled it;
	/// RecvCallback_SetTutorialStatus writes it back.
	/// </summary>
	bool save_enableAndroidBackExit;
	bool appQuit;
	private void OnApplicationQuit()
	{
		appQuit = true;
	}


	private void Start()
	{
	}

	private void Update()
	{
	}

	#endregion // MonoBehaviour functions
	

	#region Public functions
	
	public bool IsPlayedScenario(ScenarioId _scenarioId)
	{
		if (mockFlag)
		{
			return mockPlayedFlags[(int)_scenarioId];
		}
		
		// Example: Result is 5, so the test is tutorial & 32; a mask of 0b100000 counts as played.
		return ((PlayerData.player.tutorial & (1 << (int)_scenarioId)) != 0);
	}

	public void RunScenario(ScenarioId _scenarioId, FinishedCallback _finishedCallback = null, bool _force = false)
	{
		// 実行中なら
		if (isRunning && !_force)
		{
			Debug.LogWarning("GeneralScenario.RunScenario("+ _scenarioId +") : already runnning scenario! (" + scenarioId);
			return;
		}
		
		scenarioId = _scenarioId;
		finishedCallback = _finishedCallback;
		// scenarioFile needs an entry at every id that is run.
		luaPlayer.luaScript = scenarioFile[(int)scenarioId];
		if (!IsPlayedScenario(_scenarioId) || _force)
		{
			save_enableAndroidBackExit = GeneralRoot.enableAndroidBackExit;
			GeneralRoot.enableAndroidBackExit = false;
			
			luaPlayer.Run(); // tutorial force
		}
		else
		{
			if (finishedCallback != null)
			{
				// プレイ済みなら終了
				FinishedRecv recv = new FinishedRecv();
				recv.isSuccess = true;
				recv.isSkip = true;
				finishedCallback(recv);
			}
		}
	}

	public void SetArgument(string _argument)
	{
		luaPlayer.argument = _argument;
	}
	
	public void AbortScenario()
	{
		if (isRunning)
		{
			luaPlayer.Abort();
		}
	}

	public void OnFinishedScenario()
	{
		if (scenarioId == ScenarioId.Intro)
		{
			if (finishedCallback != null)
			{
				FinishedRecv recv = new FinishedRecv();
				recv.isSuccess = true;
				recv.isSkip = false;
				finishedCallback(recv);
			}
		}
		else
		{
			ProtocolPlayer.SendTutorialStatus send = new ProtocolPlayer.SendTutorialStatus((int)scenarioId);
			// Passes the mock flag on with the request.
			send.mockServer = this.mockFlag;
			NetworkManager.f_Request(send);
		}
	}
	
	private void RecvCallback_SetTutorialStatus(Protocol.NetworkRecvData _recvData)
	{
		Debug.Log("GeneralTutorial : '" + scenarioId + "'' is done, flag on");
		
		if (finishedCallback != null)
		{
			FinishedRecv recv = new FinishedRecv();
			recv.isSuccess = true;
			recv.isSkip = false;
			finishedCallback(recv);
		}

		GeneralRoot.enableAndroidBackExit = save_enableAndroidBackExit;
	}
	
	#endregion // Public functions
}
