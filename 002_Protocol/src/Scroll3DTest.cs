/*
 * Registers for pointer enter, exit, down, up and click events from the EventSystem, but every
 * handler and the Start and Update methods are empty, so the component reacts to nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Extra.UI;
public class Scroll3DTest : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
		public void OnPointerEnter( PointerEventData _eventData)
		{
		}
		public void OnPointerExit( PointerEventData _eventData)
		{
		}
		public void OnPointerDown( PointerEventData _eventData)
		{
		}
		public void OnPointerUp( PointerEventData _eventData)
		{
		}
		public void OnPointerClick( PointerEventData _eventData)
		{
		}
		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
}
