using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drop image.
/// </summary>
public class DropImage : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// Raises the drop event.
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnDrop(PointerEventData data)
	{
		if(data.pointerDrag != null)
		{
			// pointerDrag is null when nothing is being dragged. Otherwise the dragged object
			// snaps onto this one's position.
			data.pointerDrag.transform.position = this.transform.position;
		}
	}
	
	public void OnPointerEnter (PointerEventData e)
	{
		
	}
	public void OnPointerExit (PointerEventData e)
	{
		
	}
}
