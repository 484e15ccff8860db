/*
 * A persistent debug overlay singleton. Every frame, Update shows the panel in scenes whose names
 * start with Shooting, or whenever forceShow is set, and writes the fps value onto the button.
 * Opening the window in a shooting scene calls ShootingCtx.ConfigEnter, then fills the sliders
 * from ShootingCtx through the same change handlers the sliders call. Those handlers write the
 * values back into ShootingCtx.charaInfo.shooting. The area and stage lists rebuild sorted ID
 * arrays, which the element rows read by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Extra.Misc;
using Extra.UI;
using Protocol;

public class DebugRoot : Singleton<DebugRoot>
{
	/// <summary>
	/// The panel appears when this is true and the active scene is a shooting scene; forceShow
	/// overrides both conditions.
	/// </summary>
	public bool showDebug = true;

	public CanvasGroup panel = null;
	/// <summary>
	/// Escape flips this in Update, so the panel can be shown in any scene.
	/// </summary>
	public bool forceShow = false;

	public FpsMeasure fpsMeasure;

	public GameObject debugButton;
	public Text textDebugButton;

	public GameObjectList debugWindow = null;

	public Text textPlayerID = null;

	private int requestUpdateTutorialCount;

	[System.Serializable]
	public class Config
	{
		public DebugSlider fingerOffset;
	}
	public Config config = new Config();

	[System.Serializable]
	public class PlayerData
	{
		public Text charaName;
		public DebugSlider bullets;
		public DebugSlider reload;
		public DebugSlider rapidFire;
		public DebugSlider speed;
		public DebugSlider accuracy;
		public DebugSlider attack;
		public DebugSlider scale;
		public DebugSlider mass;
		public DebugSlider drag;
		public DebugSlider penetration;
		public DebugSlider maxSp;
		public DebugSlider luck;
	}
	public PlayerData playerData = new PlayerData();

	[System.Serializable]
	public class Flags
	{
		public Button tutorialAllOn;
		public Text tutorialStatus;
	}
	public Flags flags = new Flags();

	[System.Serializable]
	public class SelectArea
	{
		public ItemScrollView areaScrollView;
		public int[] areaIDs;
	}
	public SelectArea selectArea = new SelectArea();

	[System.Serializable]
	public class SelectStage
	{
		public ItemScrollView stageScrollView;
		public int[] stageIDs;
	}
	public SelectStage selectStage = new SelectStage();

	//==================================================


	void Awake()
	{
		// The overlay keeps its state across scene loads, so Update also runs after scene changes.
		DontDestroyOnLoad(this);

		// Both start hidden. Update resets the panel's visibility every frame, but the window
		// opens only through f_OpenDebugWindow.
		panel.gameObject.SetActive(false);
		debugWindow.gameObject.SetActive(false);
	}

	void Start()
	{
		debugWindow.Change("RootMenu");
	}

	void Update()
	{
		// The button's x position depends on the scene type: 200 in shooting scenes and 310
		// elsewhere.
		if ( IsShootingScene() )
		{
			debugButton.transform.localPosition = new Vector3(200f, 590f, 0f);
		}
		else
		{
			debugButton.transform.localPosition = new Vector3(310f, 590f, 0f);
		}

		// This is recomputed each frame. For example, with forceShow false, showDebug true and a
		// scene named Title, the panel stays hidden.
		panel.gameObject.SetActive(forceShow || (showDebug && IsShootingScene()));
		textDebugButton.text = string.Empty + fpsMeasure.fps;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			forceShow = !forceShow;
		}
	}

	//==================================================

	private bool IsShootingScene()
	{
		// This is a prefix match on the active scene name, so a name such as ShootingTutorial also
		// counts.
		return SceneManager.GetActiveScene().name.StartsWith("Shooting");
	}

	//==================================================

	public void f_OpenDebugWindow()
	{
		debugWindow.gameObject.SetActive(true);

		if ( IsShootingScene() )
		{
			// ConfigEnter is paired with ConfigExit in f_CloseDebugWindow; both run only in
			// shooting scenes.
			ShootingCtx.ConfigEnter();
			f_EnterConfig();
			f_EnterPlayerData();
			f_EnterFlags();
		}

		// The player's displayID is used first. If no player is loaded or the ID is empty, the
		// saved Login.LastDisplayID is used. If neither exists, the label is left empty.
		string displayID = string.Empty;
		
		if ( global::PlayerData.player != null )
		{
			displayID = global::PlayerData.player.displayID;
		}
		
		if ( string.IsNullOrEmpty(displayID) )
		{
			displayID = SaveData.f_GetString("Login.LastDisplayID", string.Empty);
		}
		
		textPlayerID.text = displayID;
	}

	public void f_CloseDebugWindow()
	{
		if ( IsShootingScene() )
		{
			ShootingCtx.ConfigExit();
		}
		debugWindow.gameObject.SetActive(false);
	}

	public void f_ToggleDebugWindow()
	{
		// activeInHierarchy is also false when a parent object is inactive, and that case routes
		// to open.
		if ( false == debugWindow.gameObject.activeInHierarchy )
		{
			f_OpenDebugWindow();
		}
		else
		{
			f_CloseDebugWindow();
		}
	}

	//==================================================

	private void f_SetShootingLog()
	{
		if (IsShootingScene())
		{
			// The scene root is found by name, for example /SceneShooting01 for a scene named
			// Shooting01, and that object must carry a ShootingLog.
			ShootingLog log = GameObject.Find("/Scene" + SceneManager.GetActiveScene().name).GetComponent<ShootingLog>();
			log.f_TerminateLog();
		}
	}

	//==================================================

	public void f_EnterConfig()
	{
		// The current value goes through the change handler, which stores it back into ShootingCtx
		// unchanged and syncs the slider display.
		f_OnChangeValue_Config_FingerOffset(ShootingCtx.fingerOffset);
	}

	public void f_ExitConfig()
	{
	}

	//==================================================

	public void f_EnterPlayerData()
	{
		// Each handler writes its value back into ShootingCtx. Integer fields round-trip through
		// float, so they keep their value.
		playerData.charaName.text = "character_id:" + ShootingCtx.charaInfo.character_id;
		f_OnChangeValue_PlayerData_Bullets(ShootingCtx.charaInfo.shooting.bullets);
		f_OnChangeValue_PlayerData_Reload(ShootingCtx.charaInfo.shooting.reload);
		f_OnChangeValue_PlayerData_RapidFire(ShootingCtx.charaInfo.shooting.rapid_fire);
		f_OnChangeValue_PlayerData_Speed(ShootingCtx.charaInfo.shooting.speed);

		f_OnChangeValue_PlayerData_Attack(ShootingCtx.charaInfo.shooting.attack);
		f_OnChangeValue_PlayerData_Scale(ShootingCtx.charaInfo.shooting.scale);
		f_OnChangeValue_PlayerData_Mass(ShootingCtx.charaInfo.shooting.mass);
		f_OnChangeValue_PlayerData_Drag(ShootingCtx.charaInfo.shooting.drag);
		f_OnChangeValue_PlayerData_Penetration(ShootingCtx.charaInfo.shooting.penetration);
	}

	public void f_ExitPlayerData()
	{
	}

	public void f_EnterFlags()
	{
		// This reads PlayerData.player directly, so a player must already be loaded.
		flags.tutorialStatus.text = string.Format("({0})", global::PlayerData.player.tutorial);
	}

	public void f_ExitFlags()
	{
	}

	public void f_OnClick_Last1Second()
	{
		// Does nothing if the scene has no UIShootingTimer.
		UIShootingTimer timer = FindObjectOfType(typeof(UIShootingTimer)) as UIShootingTimer;
		if (timer != null)
		{
			timer.timer = 1f;
		}
	}

	public void f_OnClick_ExitGame()
	{
		// The shooting log is terminated before the scene changes.
		f_SetShootingLog();

		// Both tutorial modes return to ShootingCtx.backScene; every other mode goes to the Result
		// scene.
		if ( ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial1 ||
		     ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial2 )
		{
			SceneSequence.f_ChangeSceneForce(ShootingCtx.backScene);
		}
		else
		{
			SceneSequence.f_ChangeSceneForce("Result");
		}
	}

	public void f_EnterSelectArea()
	{
		f_SetSelectArea();
	}

	public void f_ExitSelectArea()
	{
	}

	public void f_OnClick_Area(int _areaID)
	{
		f_EnterSelectStage(_areaID);
	}

	public void f_EnterSelectStage(int _areaID)
	{
		f_SetSelectStage(_areaID);
	}

	public void f_ExitSelectStage()
	{
	}

	public void f_OnClick_Stage(int _stageID)
	{
		f_CloseDebugWindow();
	}

	public void f_Onclick_ChallengeRanking()
	{
		f_CloseDebugWindow();
		GeneralRoot.stage.OpenDailyChallengeRanking (101001001);
	}

	//==================================================

	public void f_OnChangeValue_Config_FingerOffset(float _value)
	{
		ShootingCtx.fingerOffset = _value;
		config.fingerOffset.SetValue(_value);
	}

	//==================================================

	public void f_OnChangeValue_PlayerData_Bullets(float _value)
	{
		// Integer fields truncate while the slider only rounds its display. For example, 3.7
		// stores bullets as 3, but the slider shows 3.7 when round is 1.
		ShootingCtx.charaInfo.shooting.bullets = (int)_value;
		playerData.bullets.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Reload(float _value)
	{
		ShootingCtx.charaInfo.shooting.reload = _value;
		playerData.reload.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_RapidFire(float _value)
	{
		ShootingCtx.charaInfo.shooting.rapid_fire = _value;
		playerData.rapidFire.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Speed(float _value)
	{
		ShootingCtx.charaInfo.shooting.speed = _value;
		playerData.speed.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Attack(float _value)
	{
		ShootingCtx.charaInfo.shooting.attack = (int)_value;
		playerData.attack.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Scale(float _value)
	{
		ShootingCtx.charaInfo.shooting.scale = _value;
		playerData.scale.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Mass(float _value)
	{
		ShootingCtx.charaInfo.shooting.mass = _value;
		playerData.mass.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Drag(float _value)
	{
		ShootingCtx.charaInfo.shooting.drag = _value;
		playerData.drag.SetValue(_value);
	}

	public void f_OnChangeValue_PlayerData_Penetration(float _value)
	{
		ShootingCtx.charaInfo.shooting.penetration = (int)_value;
		playerData.penetration.SetValue(_value);
	}

	public void f_OnClick_Flags_TutorialAllOn()
	{
		Debug.Log("Flags : Tutorial All On");
		// Sends one request per tutorial scenario id. The counter tracks replies still
		// pending, so the status label refreshes once, after the last reply.
		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_TutorialStatus, RecvCallback_SetTutorialStatus);
		// The counter is reset before the loop so it ends equal to the number of requests sent.
		requestUpdateTutorialCount = 0;
		// Request i carries the loop index, not the enum value. With five scenario ids, the
		// indices sent are 0 to 4.
		for (int i = 0; i < System.Enum.GetValues(typeof(GeneralTutorial.ScenarioId)).Length; i++)
		{
			requestUpdateTutorialCount++;
			NetworkManager.f_Request(new ProtocolPlayer.SendTutorialStatus(i));
		}
	}

	private void RecvCallback_SetTutorialStatus(NetworkRecvData _recv)
	{
		ProtocolPlayer.RecvTutorialStatus recv = (ProtocolPlayer.RecvTutorialStatus)_recv;
		if (recv.apiSuccess)
		{
		}
		// The counter drops even when apiSuccess is false, so failed replies still lead to the
		// label refresh.
		requestUpdateTutorialCount--;
		if (requestUpdateTutorialCount < 1)
		{
			flags.tutorialStatus.text = string.Format("({0})", global::PlayerData.player.tutorial);
		}
	}

	//==================================================

	private void f_SetSelectArea()
	{
		List<int> areaIDs = new List<int>();
		
		TourDB.Stage[] stageInfos = TourDB.f_GetStageDataArrayAll();
		
		for (int i = 0; i < stageInfos.Length; ++i)
		{
			// Contains skips duplicates. For example, stages in areas 2, 1, 2 collect as 2, 1 and
			// sort to 1, 2.
			if ( false == areaIDs.Contains(stageInfos[i].area_id) )
			{
				areaIDs.Add(stageInfos[i].area_id);
			}
		}
		
		selectArea.areaIDs = areaIDs.ToArray();
		
		System.Array.Sort(selectArea.areaIDs);
			
		// The element count must match the array length because DebugElementArea indexes areaIDs
		// by item index.
		selectArea.areaScrollView.CreateElements(selectArea.areaIDs.Length);
	}

	private void f_SetSelectStage(int _areaID)
	{
		List<int> stageIDs = new List<int>();
		
		// Stage IDs are taken as returned, without removing duplicates, and then sorted.
		TourDB.Stage[] stageInfos = TourDB.f_GetStageDataArrayAllByAreaID(_areaID);
		
		for (int i = 0; i < stageInfos.Length; ++i)
		{
			stageIDs.Add(stageInfos[i].stage_id);
		}
		
		selectStage.stageIDs = stageIDs.ToArray();
		
		System.Array.Sort(selectStage.stageIDs);
			
		selectStage.stageScrollView.CreateElements(selectStage.stageIDs.Length);
	}
}
