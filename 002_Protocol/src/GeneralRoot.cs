/*
 * Persistent singleton that ties together the shared UI (foreground, background, touch effect,
 * HUD, popups, system dialogs), the layer cameras and a registry of additively loaded general
 * scenes. The static accessors go through Instance, so other code reaches these objects without
 * holding references. The scene accessors look up the registry by key and cast the result.
 * f_AddGeneralScene only starts an additive load; each loaded scene's GeneralScene.Awake then
 * calls f_ResistGeneralScene, which records it and reparents it under this root. Update watches
 * the Escape key, which is the Android back key, to open the exit dialog, and the camera helpers
 * restore the main and UI3D cameras.
 */
using Extra.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 汎用セクションマスター
/// </summary>
public class GeneralRoot : Singleton<GeneralRoot> {

	/// <summary>
	/// 全体の演出系UIマスター
	/// </summary>
	public GeneralForeground generalForeground;

	/// <summary>
	/// 全体の背景設定マスター
	/// </summary>
	public GeneralBackground generalBackground;

	/// <summary>
	/// 全体のタッチエフェクト設定マスター
	/// </summary>
	public GeneralTouchEffect generalTouchEffect;

	/// <summary>
	/// 全体のHUD設定マスター
	/// </summary>
	public GeneralHud generalHud;

	public PopupSystem popupSystem;

	/// <summary>
	/// システムダイアログ：メッセージ
	/// </summary>
	public DialogMessage dialogSystemMessage;

	/// <summary>
	/// システムダイアログ：アプリ終了確認
	/// </summary>
	public DialogYesNo dialogSystemExit;
	
	/// <summary>
	/// 隠し要素マスター
	/// </summary>
	public GeneralNyaCode generalNyaCode;
	
	/// <summary>
	/// レイヤー用カメラ
	/// </summary>
	public Camera layerCameraClear;
	public Camera layerCameraMain;
	public Camera layerCameraEffect;
	public Camera layerCameraUI3D;
	public Camera layerCameraUI3DEffect;
	public Camera layerCameraCapture;
	
	/// <summary>
	/// レターボックス用
	/// </summary>
	public GameObject maskLeft;
	
	/// <summary>
	/// レターボックス用
	/// </summary>
	public GameObject maskRight;
	
	/// <summary>
	/// エフェクトレンダーテクスチャのルートゲームオブジェクト
	/// </summary>
	public GameObject effectRenderTexture;

	/// <summary>
	/// UI3Dのライトゲームオブジェクト
	/// </summary>
	public GameObject lightUI3D;

	/// <summary>
	/// 汎用シーン一括管理ディクショナリ
	/// </summary>
	private Dictionary<string, GeneralScene> generalScenes = new Dictionary<string, GeneralScene>();
	/// <summary>
	/// The registry is keyed by scene object name, exactly as GeneralScene passes it in.
	/// </summary>
	public static Dictionary<string, GeneralScene> scenes { get { return Instance.generalScenes; } }

	/// <summary>
	/// 各汎用シーンのアクセサ
	/// ディクショナリから呼び出し
	/// 
	/// 使用するには実行元のスクリプトがその汎用シーンのスクリプトをusingしてる必要あり
	/// </summary>
	public static GeneralMenu menu { get { return (GeneralMenu)scenes["GeneralMenu"]; } }
	public static GeneralPayment payment { get { return (GeneralPayment)scenes["GeneralPayment"]; } }
	public static GeneralProfile profile { get { return (GeneralProfile)scenes["GeneralProfile"]; } }
	public static GeneralSetting setting { get { return (GeneralSetting)scenes["GeneralSetting"]; } }
	public static GeneralWeb web { get { return (GeneralWeb)scenes["GeneralWeb"]; } }
	public static GeneralItem item { get { return (GeneralItem)scenes["GeneralItem"]; } }
	public static GeneralChara chara { get { return (GeneralChara)scenes["GeneralChara"]; } }
	public static GeneralShop shop { get { return (GeneralShop)scenes["GeneralShop"]; } }
	public static GeneralStage stage { get { return (GeneralStage)scenes["GeneralStage"]; } }
	public static GeneralLogin login { get { return (GeneralLogin)scenes["GeneralLogin"]; } }
	public static GeneralTutorial tutorial { get { return (GeneralTutorial)scenes["GeneralTutorial"]; } }
	public static GeneralEvents events { get { return (GeneralEvents)scenes["GeneralEvents"]; } }

	/// <summary>
	/// 汎用UI各種アクセサ
	/// 
	/// Root自身に子ゲームオブジェクトとして登録されている
	/// </summary>
	public static GeneralBackground background { get { return Instance.generalBackground; } }
	public static GeneralForeground foreground { get { return Instance.generalForeground; } }
	public static GeneralTouchEffect touchEffect { get { return Instance.generalTouchEffect; } }
	public static GeneralHud hud { get { return Instance.generalHud; } }
	public static PopupSystem popup { get { return Instance.popupSystem; } }
	public static DialogMessage systemMessage { get { return Instance.dialogSystemMessage; } }
	public static DialogYesNo systemExit { get { return Instance.dialogSystemExit; } }
	
	/// <summary>
	/// 隠し要素マスター
	/// </summary>
	public static GeneralNyaCode nyaCode { get { return Instance.generalNyaCode; } }

	/// <summary>
	/// レイヤー用カメラ
	/// </summary>
	public static Camera cameraClear { get { return Instance.layerCameraClear; } }
	public static Camera cameraMain { get { return Instance.layerCameraMain; } }
	public static Camera cameraEffect { get { return Instance.layerCameraEffect; } }
	public static Camera cameraUI3D { get { return Instance.layerCameraUI3D; } }
	public static Camera cameraUI3DEffect { get { return Instance.layerCameraUI3DEffect; } }
	public static Camera cameraCapture { get { return Instance.layerCameraCapture; } }
	
	/// <summary>
	/// エフェクトレンダーテクスチャのルートゲームオブジェクト
	/// </summary>
	public static GameObject effectTexture { get { return Instance.effectRenderTexture; } }

	/// <summary>
	/// Android戻るキーで終了ダイアログを有効にするか
	/// </summary>
	public static bool enableAndroidBackExit { get; set; }
	/// <summary>
	/// Copied from the static flag every frame so the value can be watched in the Inspector.
	/// </summary>
	public bool test_enableAndroidBack;

	/// <summary>
	/// Awakeのオーバーロード
	/// </summary>
	void Awake() {
		
		// The root survives scene loads, and so do the registered scenes that f_ResistGeneralScene
		// parents under it.
		DontDestroyOnLoad(this);

		maskLeft.SetActive(true);
		maskRight.SetActive(true);
		
		enableAndroidBackExit = true;
	}

	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {

		CheckAndroidBack();
		
		test_enableAndroidBack = enableAndroidBackExit;
	}

	/// <summary>
	/// Escキー監視
	/// アプリ終了ダイアログ表示
	/// 
	/// PC上でEscキーはAndroidの戻るキーに該当します
	/// </summary>
	private void CheckAndroidBack() {
		// All four conditions must hold: the feature is enabled, at most one popup is open, Escape
		// was released this frame, and the exit dialog is closed, so extra presses do not reopen
		// it.
		if (enableAndroidBackExit
			&& popupSystem.popupCount <= 1
			&& Input.GetKeyUp(KeyCode.Escape)
			&& dialogSystemExit.window.isClosed)
		{
			dialogSystemExit.Open();
		}
	}
	
	/// <summary>
	/// 汎用シーンを追加生成
	/// </summary>
	public static void f_AddGeneralScene(string _sceneName) {
		Debug.Log("GeneralRoot.f_AddGeneralScene(" + _sceneName + ")");
		// This only skips scenes that are already registered; registration happens later, in the
		// loaded scene's Awake, not here.
		if (!scenes.ContainsKey(_sceneName)) {
			SceneManager.LoadScene(_sceneName, LoadSceneMode.Additive);
		}
	}

	/// <summary>
	/// 全汎用シーンを一括生成
	/// </summary>
	public static void f_AddAllGeneralScene() {
		Debug.Log("GeneralRoot.f_AddAllGeneralScene()");
		f_AddGeneralScene("GeneralMenu");
		f_AddGeneralScene("GeneralChara");
		f_AddGeneralScene("GeneralItem");
		f_AddGeneralScene("GeneralPayment");
		f_AddGeneralScene("GeneralProfile");
		f_AddGeneralScene("GeneralSetting");
		f_AddGeneralScene("GeneralWeb");
		f_AddGeneralScene("GeneralOption");
		f_AddGeneralScene("GeneralEvents");
		f_AddGeneralScene("GeneralShop");
		f_AddGeneralScene("GeneralStage");
		f_AddGeneralScene("GeneralLogin");
		f_AddGeneralScene("GeneralTutorial");
	}

	/// <summary>
	/// 汎用シーンをディクショナリに登録する
	/// </summary>
	public static void f_ResistGeneralScene(GeneralScene _scene) {
		// A second scene with the same name is neither added nor reparented, and it is not
		// destroyed here either.
		if (!scenes.ContainsKey(_scene.name)) {
			scenes.Add(_scene.name, _scene);
			// Parenting under the DontDestroyOnLoad root keeps the scene alive across later scene
			// loads.
			_scene.transform.SetParent(Singleton<GeneralRoot>.Instance.transform);
		}
	}

	/// <summary>
	/// 汎用シーンを削除する
	/// </summary>
	public static void f_RemoveGeneralScene(string _sceneName) {
		Debug.Log("GeneralRoot.f_RemoveGeneralScene(" + _sceneName + ")");
		// The indexer throws if the name is not registered. Unity's Destroy takes effect at the
		// end of the frame, while the entry is removed at once.
		Destroy(scenes[_sceneName].gameObject);
		scenes.Remove(_sceneName);
	}

	/// <summary>
	/// 全汎用シーンを一括削除
	/// </summary>
	public static void f_ClearGeneralScene() {
		Debug.Log("GeneralRoot.f_ClearGeneralScene()");
		// Only the GameObjects are destroyed inside the loop; the dictionary is emptied afterwards
		// so it is not modified while being enumerated.
		foreach (GeneralScene scene in scenes.Values) {
			Destroy(scene.gameObject);
		}
		scenes.Clear();
	}

	/// <summary>
	/// アプリケーション終了
	/// </summary>
	public void OnClick_Exit() {
		Debug.Log("Exit...");
		Application.Quit();
	}

	/// <summary>
	/// 各レイヤーカメラの設定を本編のものに戻す
	/// </summary>
	public static void f_ResetCamera() {
		// The main camera goes to local position (0, 1, -2.7) with a 40-degree perspective view,
		// clipping from 0.3 to 30, over the full viewport. The UI3D camera is orthographic with
		// size 6.4, clipping from -2 to 32, using the viewport from CameraFixAspect.GetRect(). The
		// effect layer is then turned off and the UI3D light on.
		f_SetCameraTransform(cameraMain,
			new Vector3(0, 1f, -2.7f),
			Vector3.zero,
			Vector3.one);
		f_SetCameraTransform(cameraUI3D,
			new Vector3(0, 0, 0),
			Vector3.zero,
			Vector3.one);
		
		f_SetCamera(cameraMain,
			false,
			40f,
			0.3f,
			30f,
			new Rect(0, 0, 1, 1)
		);
		f_SetCamera(cameraUI3D,
			true,
			6.4f,
			-2f,
			32f,
			cameraUI3D.GetComponent<CameraFixAspect>().GetRect()
		);
		f_EffectLayer(false);
		f_LightUI3D(true);
	}
	
	public static void f_LightUI3D(bool _f) {
		Instance.lightUI3D.SetActive(_f);
	}

	public static void f_EffectLayer(bool _f) {
		effectTexture.SetActive(_f);
	}
	
	/// <summary>
	/// 指定カメラを指定通りにセットアップ
	/// </summary>
	public static void f_SetCamera(Camera _camera, bool _ortho, float _sizeOrfov, float _near, float _far, Rect _viewport) {
		_camera.orthographic = _ortho;
		// One parameter serves both modes: it is the orthographic size when _ortho is true and the
		// vertical field of view in degrees otherwise.
		if (_ortho) {
			_camera.orthographicSize = _sizeOrfov;
		} else {
			_camera.fieldOfView = _sizeOrfov;
		}
		_camera.nearClipPlane = _near;
		_camera.farClipPlane = _far;
		_camera.rect = _viewport;
	}
	
	/// <summary>
	/// 指定カメラのトランスフォームを設定
	/// </summary>
	public static void f_SetCameraTransform(Camera _camera, Vector3 _position, Vector3 _rotate, Vector3 _scale) {
		// These are local values, relative to the camera's parent.
		_camera.transform.localPosition = _position;
		_camera.transform.localEulerAngles = _rotate;
		_camera.transform.localScale = _scale;
	}
}
