/*
 * Gives any object that receives pointer events click and press-and-hold UnityEvents, with
 * optional sound-effect objects. A press timer runs in Update, and a shared invoke flag allows one
 * event per press. Everything is gated on its own interactable flag. Any pointer button is
 * accepted, and onPressHold fires even with no listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Extra.UI
{
	public class ColliderButtonEvent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public const float PressHoldThreshold = 0.5f;

		public Collider targetCollider;
		public UnityEvent onClick = new UnityEvent();
		public UnityEvent onPressHold = new UnityEvent();
		public AudioSource onClickSE;
		public AudioSource onPressHoldSE;

		bool pressed = false;
		bool invoke = false;
		float timer = 0;

		public bool interactable = true;
		public bool isInteractable
		{
			get { return interactable; }
		}

		public void Reset()
		{
			targetCollider = GetComponent< Collider >();
		}

		void Start()
		{}

		/// <summary>
		/// While not interactable the timer is frozen and no hold can fire.
		/// </summary>
		void Update()
		{
			if ( !interactable )
			{
				return;
			}

			// invoke keeps the hold from firing again every frame of the same press.
			if ( !invoke && pressed && timer > PressHoldThreshold )
			{
				onPressHold.Invoke();
				if ( onPressHoldSE )
				{
					Instantiate( onPressHoldSE.gameObject );
				}
				invoke = true;
			}

			// Time counts only while pressed, starting from the zero set in OnPointerDown.
			if ( pressed )
			{
				timer += Time.deltaTime;
			}
		}

		public void OnPointerEnter( PointerEventData _eventData )
		{
			if ( !interactable )
			{
				return;
			}
		}
		public void OnPointerExit( PointerEventData _eventData )
		{
			if ( !interactable )
			{
				return;
			}

			pressed = false;
		}

		public void OnPointerDown( PointerEventData _eventData )
		{
			if ( !interactable )
			{
				return;
			}

			pressed = true;
			invoke = false;
			timer = 0;
		}
		public void OnPointerUp( PointerEventData _eventData )
		{
			if ( !interactable )
			{
				return;
			}

			pressed = false;
		}

		public void OnPointerClick( PointerEventData _eventData )
		{
			if ( !interactable )
			{
				return;
			}

			// A press that already produced a hold does not also click.
			if ( !invoke )
			{
				onClick.Invoke();
				if ( onClickSE )
				{
					Instantiate( onClickSE.gameObject );
				}
				invoke = true;
			}
		}
	}
}
