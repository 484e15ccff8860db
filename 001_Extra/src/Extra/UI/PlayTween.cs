using UnityEngine;
using UnityEngine.EventSystems;

namespace Extra.UI
{
	/// <summary>
	/// Play tween.
	/// </summary>
	public class PlayTween : MonoBehaviour,
		IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>
		/// The play direction.
		/// </summary>
		public enum PlayDirection
		{
			Forward,
			Reverse,
			Toggle
		}
		
		/// <summary>
		/// The trigger.
		/// </summary>
		public enum Trigger
		{
			/// <summary>
			/// None matches no handler, so the component never plays.
			/// </summary>
			None,				// 発行しない
			OnPointerClick,		// マウスがクリックした（押して離した）時
			OnPointerDown,		// マウスボタンが押された時
			OnPointerUp,		// マウスボタンが離された時
			OnPointerEnter,		// マウスがオブジェクトに乗った時
			OnPointerExit,		// マウスがオブジェクトから離れた時
		}

		/// <summary>
		/// The tweener.
		/// </summary>
		public Tweener tweener;
		
		/// <summary>
		/// The play direction.
		/// </summary>
		public PlayDirection playDirection = PlayDirection.Forward;
		
		/// <summary>
		/// The trigger.
		/// </summary>
		public Trigger trigger = Trigger.OnPointerClick;
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			if(tweener == null)
			{
				// Falls back to a Tweener on the same object. With none, tweener stays null and
				// any trigger fails in Play.
				tweener = GetComponent<Tweener>();
			}
		}
		
		/// <summary>
		/// Play this instance.
		/// </summary>
		private void Play()
		{
			// Direction is read at trigger time, so changing playDirection affects the next event.
			switch(playDirection)
			{
				case PlayDirection.Forward:
					tweener.Play();
					break;
				case PlayDirection.Reverse:
					tweener.Reverse();
					break;
				case PlayDirection.Toggle:
					tweener.Toggle();
					break;
			}
		}
		
		/// <summary>
		/// Raises the pointer click event.
		/// </summary>
		/// <param name="_eventData">Event data.</param>
		public void OnPointerClick(PointerEventData _eventData)
		{
			// Each handler plays only for its own trigger value. One component reacts to one
			// event, so several events need several components.
			if(trigger == Trigger.OnPointerClick)
				Play();
		}
		
		/// <summary>
		/// Raises the pointer down event.
		/// </summary>
		/// <param name="_eventData">Event data.</param>
		public void OnPointerDown(PointerEventData _eventData)
		{
			if(trigger == Trigger.OnPointerDown)
				Play();
		}
		
		/// <summary>
		/// Raises the pointer up event.
		/// </summary>
		/// <param name="_eventData">Event data.</param>
		public void OnPointerUp(PointerEventData _eventData)
		{
			// Unity sends pointer up to the object that received pointer down, which this class
			// also handles.
			if(trigger == Trigger.OnPointerUp)
				Play();
		}
		
		/// <summary>
		/// Raises the pointer enter event.
		/// </summary>
		/// <param name="_eventData">Event data.</param>
		public void OnPointerEnter(PointerEventData _eventData)
		{
			if(trigger == Trigger.OnPointerEnter)
				Play();
		}
		
		/// <summary>
		/// Raises the pointer exit event.
		/// </summary>
		/// <param name="_eventData">Event data.</param>
		public void OnPointerExit(PointerEventData _eventData)
		{
			if(trigger == Trigger.OnPointerExit)
				Play();
		}
	}
}
