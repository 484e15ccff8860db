using UnityEngine;

/// <summary>
/// Holds references to the title debug UI; SceneTitle hides this component's object at scene start.
/// </summary>
public class TitleDebugMenu : MonoBehaviour 
{

	/// <summary>
	/// デバッグメニューの親オブジェクト
	/// </summary>
	public GameObject objectDebug = null;

	/// <summary>
	/// JSONで作成したUIを取得できるやつ
	/// </summary>
	public WidgetAccessor debugWidgets = null;

}
