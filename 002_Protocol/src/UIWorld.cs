/*
 * Gives static access to the world scene and its main and dialog UI managers through the singleton
 * instance's inspector fields, and forwards UI resets and world changes to the main manager.
 */
using UnityEngine;
	
public class UIWorld : Singleton<UIWorld>{
	public SceneWorld sceneWorld;
	public UIWorldMainManager UIMainManager;
	public UIWorldDialogManager UIDialogManager;

	public static SceneWorld		scene { get { return Singleton<UIWorld>.Instance.sceneWorld; } }

	public static UIWorldMainManager	mainManager { get { return Singleton<UIWorld>.Instance.UIMainManager; } }
	public static UIWorldDialogManager	dialogManager { get { return Singleton<UIWorld>.Instance.UIDialogManager; } }

	public static void	f_ResetUI()
	{
		mainManager.f_Reset();
	}

	public static void f_ChangeWorld(int _worldID)
	{
		mainManager.f_ChangeWorld(_worldID);
	}
}
