/*
 * Runs scene transitions as coroutines on a singleton. f_ChangeScene stores the next scene's
 * arguments, sets changing, and starts f_EndSequence. That sequence runs the current scene's end
 * and destroy hooks around a wipe-out, keeps or destroys the scene, then loads or reactivates the
 * next one. When the next SceneMain is enabled it calls f_StartScene, whose sequence waits for
 * SystemRoot, runs the init, ready and start hooks, and clears changing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneSequence : Singleton<SceneSequence>
{
	private bool destroy = false;
	private bool force = false;
	private bool loading = false;
	private bool changing = false;

	public string previousScene { get; private set; }
	public string nowScene { get; private set; }
	public string nextScene { get; private set; }
	public SceneMain sceneMain { get; private set; }
	public bool sceneChanging { get { return changing; } }

	public static bool f_StartScene()
	{
		if (Singleton<SceneSequence>.Instance == null)
		{
			Debug.LogError("fail StartScene: Instance null");
			return false;
		}
		// Started by name so f_CancelChangeScene can stop it by name.
		Singleton<SceneSequence>.Instance.StartCoroutine("f_StartSequence");
		return true;
	}

	public static bool f_ChangeSceneForce(string _sceneName, int _integer = 0, string _message = null, bool _loading = false)
	{
		return f_ChangeScene(_sceneName, _integer, _message, _loading, true, true);
	}

	public static bool f_ChangeScene(string _sceneName, int _integer = 0, string _message = null, bool _loading = false, bool _destroy = false, bool _force = false)
	{
		if (Singleton<SceneSequence>.Instance == null)
		{
			Debug.LogError("fail ChangeScene: Instance null");
			return false;
		}
		// A request made during a change is rejected and dropped, not queued.
		if (Singleton<SceneSequence>.Instance.changing)
		{
			Debug.LogError("fail ChangeScene: changeing flag true");
			return false;
		}

		// Arguments are stored before the next scene's hooks can read them.
		SceneMain.f_SetNextSceneArgument(_integer, _message);

		Singleton<SceneSequence>.Instance.loading = _loading;
		Singleton<SceneSequence>.Instance.destroy = _destroy;
		Singleton<SceneSequence>.Instance.force = _force;
		Singleton<SceneSequence>.Instance.changing = true;
		Singleton<SceneSequence>.Instance.StartCoroutine("f_EndSequence", _sceneName);
		Debug.Log("ChangeScene: end:" + Singleton<SceneSequence>.Instance.nowScene + " next:" + _sceneName + " D:" + _destroy + " F:" + _force + " L:" + _loading);
		return true;
	}

	public static void f_CancelChangeScene()
	{
		if (!Singleton<SceneSequence>.Instance.changing) return;

		Singleton<SceneSequence>.Instance.changing = false;
		Singleton<SceneSequence>.Instance.StopCoroutine("f_EndSequence");
		Singleton<SceneSequence>.Instance.StopCoroutine("f_StartSequence");

		Debug.LogWarning("change scene canceled");
	}

	private void Awake()
	{
		var _scene = SceneManager.GetActiveScene();
		var _name = _scene.name;
		nowScene = _name;
		nextScene = _name;
		previousScene = _name;
	}

	private IEnumerator f_StartSequence()
	{
		Debug.Log("scene start sequence...");

		System.GC.Collect();
		nowScene = nextScene;

		do
		{
			yield return new WaitForEndOfFrame();
		}
		while (SystemRoot.initializing);

		// Looks for a root-level object named "Scene" plus the scene name, e.g. "/SceneTitle".
		// Reused scenes are unparented at 805 so this search finds them.
		var _sceneObject = GameObject.Find("/Scene" + nowScene);
		if (_sceneObject == null)
		{
			sceneMain = null;
			changing = false;
			Debug.LogError("SceneMain component not found: " + nowScene);
		}
		else
		{
			sceneMain = _sceneObject.GetComponent<SceneMain>();

			sceneMain.f_OnInitializeScene();
			// Waits as long as the scene keeps initializing true.
			while (sceneMain.initializing)
			{
				yield return new WaitForEndOfFrame();
			}

			sceneMain.f_OnReadyScene();

			yield return new WaitForSeconds(Time.deltaTime);
			yield return new WaitForSeconds(Time.deltaTime);

			// Initialize and Title open without the wipe-in.
			if (nowScene != "Initialize" && nowScene != "Title")
				GeneralRoot.foreground.f_WipeIn(GeneralForeground.Silhouette.Nyarocco, 0.5f);

			yield return new WaitForSeconds(0.5f);

			// Cleared before the scene starts, so a change that f_OnStartScene requests (Initialize
			// goes on to Title) keeps its flag until its own start sequence ends.
			changing = false;
			sceneMain.f_OnStartScene();
		}
	}

	private IEnumerator f_EndSequence(string _sceneName)
	{
		Debug.Log("scene end sequence...");

		previousScene = nowScene;
		nextScene = _sceneName;

		if (sceneMain != null)
		{
			sceneMain.f_OnEndScene();

			while (sceneMain.ending)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds(Time.deltaTime);
			yield return new WaitForSeconds(Time.deltaTime);

			if (nowScene != "Initialize")
				GeneralRoot.foreground.f_WipeOut(GeneralForeground.Silhouette.Nyarocco, 0.5f);

			yield return new WaitForSeconds(0.5f);

			sceneMain.f_OnDestroyScene();

			while (sceneMain.destroying)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForEndOfFrame();

			// Destroy mode removes every cached child scene except one named "Scenes", then the
			// current scene.
			if (destroy)
			{
				var _scenes = GetComponentsInChildren<SceneMain>(true);
				foreach (var _scene in _scenes)
				{
					if (_scene.name != "Scenes")
					{
						Destroy(_scene.gameObject);
					}
				}
				Destroy(sceneMain.gameObject);
				Debug.Log("destroy all scene");
			}
			else
			{
				// Otherwise the scene is cached inactive under the sequencer, where the lookup at
				// 795 can find and reuse it.
				sceneMain.transform.SetParent(transform);
				sceneMain.gameObject.SetActive(false);
			}
			sceneMain = null;
		}

		yield return new WaitForEndOfFrame();

		GeneralRoot.f_ResetCamera();
		GeneralRoot.foreground.blocksRaycasts = false;
		GeneralRoot.foreground.blocksRaycastsSub = false;
		GeneralRoot.touchEffect.display = false;

		Debug.Log("change scene ..................................................");

		// Force mode loads with Single, replacing all loaded scenes.
		if (force)
		{
			SceneManager.LoadScene(nextScene, LoadSceneMode.Single);
			Debug.Log("force change next scene :" + nextScene);
		}
		else
		{
			SceneMain _scene = null;
			var _scenes = GetComponentsInChildren<SceneMain>(true);
			if (_scenes != null)
				_scene = System.Array.Find(_scenes, (SceneMain _s) => { return _s.name == "Scene" + nextScene; });
			if (_scene == null)
			{
				SceneManager.LoadScene(nextScene, LoadSceneMode.Additive);
				Debug.Log("additive next scene :" + nextScene);
			}
			else
			{
				// Moving the scene to the root lets 690 find it, and activating it triggers
				// OnEnable, which calls f_StartScene.
				_scene.transform.SetParent(null);
				_scene.gameObject.SetActive(true);
				Debug.Log("next scene exist :" + nextScene);
			}
		}
	}
}
