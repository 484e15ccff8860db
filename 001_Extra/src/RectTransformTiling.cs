using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Rect transform tiling.
/// </summary>
public class RectTransformTiling : UIBehaviour, ILayoutGroup {

	/// <summary>
	/// The target.
	/// </summary>
	public RectTransform target;

	/// <summary>
	/// Sets the layout vertical.
	/// </summary>
    public void SetLayoutVertical()
    {
    }

	/// <summary>
	/// Sets the layout horizontal.
	/// </summary>
    public void SetLayoutHorizontal()
    {
		// Children are stacked downward from y 0, and their x is kept. Heights 30 and 40 put them
		// at 0 and -30.
		float height = 0.0f;
		
		for (int i = 0; i < target.transform.childCount; i++)
		{
			// Every child must be a RectTransform.
			RectTransform rectTransform = target.transform.GetChild (i) as RectTransform;
			Vector2 v = rectTransform.anchoredPosition;
			v.y = height;
			rectTransform.anchoredPosition = v;
			height -= rectTransform.sizeDelta.y;
		}
	}
}
