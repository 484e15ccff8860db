/*
 * Sample handlers for click and press-hold events on buttons and collider buttons. Each one only
 * logs the sender's GameObject name together with its own name. Awake and Start are empty.
 */
using UnityEngine;

namespace Extra.UI
{
	public class ExtraUISamples : MonoBehaviour {
		void Awake(){
		}

		void Start () {
		}

		public void OnClick_ButtonEvent(GameObject _go)
		{
			Debug.Log(_go.name + " : OnClick_ButtonEvent called");
		}

		public void OnPressHold_ButtonEvent(GameObject _go)
		{
			Debug.Log(_go.name + " : OnPressHold_ButtonEvent called");
		}

		public void OnClick_ColliderButtonEvent(GameObject _go)
		{
			Debug.Log(_go.name + " : OnClick_ColliderButtonEvent called");
		}
		public void OnPressHold_ColliderButtonEvent(GameObject _go)
		{
			Debug.Log(_go.name + " : OnPressHold_ColliderButtonEvent called");
		}
	}
}
