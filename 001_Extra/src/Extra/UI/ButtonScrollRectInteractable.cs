/*
 * Records whether a pointer is currently held down on this button and exposes it read-only through
 * isPointerDown for other code to query.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Extra.UI
{
	[RequireComponent( typeof( Button ) )]
	public class ButtonScrollRectInteractable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public bool isPointerDown
		{
			get;
			private set;
		}

		public void OnPointerDown( PointerEventData _eventData )
		{
			isPointerDown = true;
		}
		public void OnPointerUp( PointerEventData _eventData )
		{
			isPointerDown = false;
		}
	}
}
