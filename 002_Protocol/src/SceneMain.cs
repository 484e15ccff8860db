/*
 * Base scene component whose virtual hooks SceneSequence calls in order: initialize, ready, start,
 * end, destroy. Subclasses hold the three flags true while work is pending, because the sequence
 * waits on them. Enabling starts the start sequence, and the static properties carry arguments
 * into the next scene.
 */
using UnityEngine;

public class SceneMain : MonoBehaviour
{
	[HideInInspector]
	public bool initializing = false;	// OnInitializeSceneが終わったか
	[HideInInspector]
	public bool ending = false;			// OnEndSceneが終わったか
	[HideInInspector]
	public bool destroying = false;		// OnDestroySceneが終わったか

	protected static int integer { get; set; }
	protected static string message { get; set; }
	
	protected virtual void OnEnable()
	{
		SceneSequence.f_StartScene();
	}

	//========================================================

	public static void f_SetNextSceneArgument(int _integer = 0, string _message = null)
	{
		integer = _integer;
		message = _message;
	}
	
	public virtual void f_OnInitializeScene() {}

	public virtual void f_OnReadyScene() {}

	public virtual void f_OnStartScene() {}
	
	public virtual void f_OnEndScene() {}

	public virtual void f_OnDestroyScene() { }
}
