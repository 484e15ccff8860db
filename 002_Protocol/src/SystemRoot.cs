/*
 * Persistent root object. Awake sets frame rate and touch options and sizes the virtual screen,
 * and Start clears initializing, which SceneSequence polls. On resume it checks the session except
 * in Initialize, Title and Shooting.
 */
using UnityEngine;
using System.Collections;

public class SystemRoot : Singleton<SystemRoot>
{
	public bool flushPlayerLocalData = false;
	public int frameRate = 60;

	// ゲームの初期化が終わったらfalseになる
	public static bool initializing = true;

	public static string f_GetLocalSavePath(string _path = null)
	{
		if (string.IsNullOrEmpty(_path))
		{
			return Application.persistentDataPath;
		}
		else
		{
			// "save.dat" becomes persistentDataPath + "/save.dat".
			return string.Format("{0}/{1}", Application.persistentDataPath, _path);
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
		Application.targetFrameRate = frameRate;
		Input.multiTouchEnabled = false;

		VirtualScreen.Initialize();
	}
	
	void Start()
	{
		StartCoroutine("f_InitializeSequence");
	}

	private void OnApplicationPause(bool _status)
	{
		if (_status)
		{
			Debug.Log("go background.");
		}
		else
		{
			Debug.Log("come back.");

			// 自動断したときに、復帰を求められる
			// 初期化、タイトル、シューティング　以外のシーンでAPP起動すれば求められる
			switch (Singleton<SceneSequence>.Instance.nowScene)
			{
			case "Initialize":
			case "Title":
				return;

			case "Shooting":
				return;
			}

			NetworkManager.f_CheckSessionDate();
		}
	}

	private IEnumerator f_InitializeSequence()
	{
		// The short wait delays the flag until a later frame.
		yield return new WaitForSeconds(0.001f);
		initializing = false;
	}
}
