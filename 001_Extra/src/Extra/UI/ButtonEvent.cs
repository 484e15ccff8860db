/*
 * Adds click and press-and-hold events to a UI Button, with an optional sound-effect object
 * spawned for each. OnPointerDown starts a hold timer, Update fires onPressHold once the press has
 * lasted more than half a second, and OnPointerClick fires onClick. A shared invoke flag lets each
 * press produce at most one of the two. Pointer up or exit ends the press, and only the left
 * button on an active, interactable Button starts or clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace Extra.UI
{
	public class ButtonEvent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent {}
		[System.Serializable]
		public class ButtonPressHeldEvent : UnityEvent {}

		/// <summary>
		/// Seconds a press must last before it counts as a hold.
		/// </summary>
		public const float PressHoldThreshold = 0.5f;

		public Button button;
		public AudioSource onClickSE;
		public AudioSource onPressHoldSE;

		[FormerlySerializedAs("onClick")]
		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		[SerializeField]
		[FormerlySerializedAs("onPressHold")]
		private ButtonPressHeldEvent m_OnPressHold = new ButtonPressHeldEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
		public ButtonPressHeldEvent onPressHold
		{
			get { return m_OnPressHold; }
			set { m_OnPressHold = value; }
		}

		/// <summary>
		/// pressed, invoke and timer are reset together on each accepted pointer down; invoke stays
		/// true after either event fires until the next press.
		/// </summary>
		bool pressed = false;
		bool invoke = false;
		float timer = 0;

		public void Reset()
		{
			button = GetComponent< Button >();
		}

		void Start()
		{}

		void Update()
		{
			if ( !invoke && pressed && timer > PressHoldThreshold )
			{
				// GetPersistentEventCount counts only serialized listeners, not ones added with
				// AddListener, so with none the hold is ignored and releasing still produces a
				// click.
				if ( m_OnPressHold.GetPersistentEventCount() > 0 )
				{
					m_OnPressHold.Invoke();
					invoke = true;
					if ( onPressHoldSE )
					{
						Instantiate( onPressHoldSE.gameObject );
					}
				}
			}
			// The timer runs every frame, but OnPointerDown zeros it, so only time since the last
			// accepted press matters.
			timer += Time.deltaTime;
		}

		public void OnPointerEnter( PointerEventData _eventData )
		{
		}
		public void OnPointerExit( PointerEventData _eventData )
		{
			pressed = false;
		}

		public void OnPointerDown( PointerEventData _eventData )
		{
			if ( _eventData.button != PointerEventData.InputButton.Left )
			{
				return;
			}

			if ( !button.IsActive() || !button.IsInteractable() )
			{
				return;
			}

			pressed = true;
			invoke = false;
			timer = 0;
		}
		public void OnPointerUp( PointerEventData _eventData )
		{
			pressed = false;
		}

		public void OnPointerClick( PointerEventData _eventData )
		{
			if ( _eventData.button != PointerEventData.InputButton.Left )
			{
				return;
			}

			if ( !button.IsActive() || !button.IsInteractable() )
			{
				return;
			}

			// Skipped when the hold already fired for this press.
			if ( !invoke )
			{
				m_OnClick.Invoke();
				invoke = true;
				if ( onClickSE )
				{
					Instantiate( onClickSE.gameObject );
				}
			}
		}
	}
}
