using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drag image.
/// </summary>
[RequireComponent(typeof(Image))]
public class DragImage : MonoBehaviour, ICanvasRaycastFilter, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// The sibling.
	/// </summary>
	private int sibling;
	
	/// <summary>
	/// The is drag.
	/// </summary>
	private bool isDrag = false;

	/// <summary>
	/// 配置場所を含めた初期化を行う//
	/// Raises the begin drag event.
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnBeginDrag(PointerEventData data)
	{
		isDrag = true;
		// Saved so OnEndDrag can put the image back at its original place in the draw order.
		sibling = this.transform.GetSiblingIndex();
		this.transform.SetAsLastSibling();
	}
	
	/// <summary>
	/// 移動を行う
	/// Raises the drag event.
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnDrag(PointerEventData data)
	{
		// Screen pixels go straight into world position, which follows the pointer only on a
		// Screen Space Overlay canvas.
		this.transform.position = data.position;
	}

	/// <summary>
	/// 配置場所を元に戻す
	/// Raises the end drag event.
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnEndDrag(PointerEventData data)
	{
		this.transform.SetSiblingIndex(sibling);
		isDrag = false;
	}

	/// <summary>
	/// Determines whether sensitivie to raycasts.
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		// Raycasts pass through while dragging, so the object beneath receives OnDrop.
		return(!isDrag);
	}
}
