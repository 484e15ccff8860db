//----------------------------------------------
// ステージ選択画面のデッキアイコンの入力受付
//--------------------------------------------------
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>デッキアイコンのポインターイベントをマネージャーへ通知</summary>
public class StageDeckEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IPointerExitHandler, IDropHandler
{
	/// <summary>
	/// The same manager receives begin-drag from the icon being dragged and the drop from the icon
	/// under the pointer.
	/// </summary>
	public StageDeckEventManager eventManager;
	public int index;
	
	private bool isClick;			// Press
	
	public void OnBeginDrag(PointerEventData _data)
	{
		eventManager.OnBeginDrag_DeckIcon(index);
	}
	
	/// <summary>
	/// This handler stays even though it is empty, because Unity sends begin-drag only to an object
	/// that implements IDragHandler.
	/// </summary>
	public void OnDrag(PointerEventData _data)
	{
		
	}
	
	public void OnDrop(PointerEventData _data)
	{
		eventManager.OnDrop_DeckIcon(index);
	}
	
	public void OnPointerDown(PointerEventData _data)
	{
		// A click counts only if the pointer goes down and up without leaving the icon;
		// OnPointerExit cancels it.
		isClick = true;
	}
	
	public void OnPointerUp(PointerEventData _data)
	{
		if (isClick)
		{
			eventManager.OnClick_DeckIcon(index);
		}
		
		isClick = false;
	}
	
	public void OnPointerExit(PointerEventData _data)
	{
		isClick = false;
	}
}
