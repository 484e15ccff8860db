/*
 * Switches UI raycast hits for its object on or off through the valid flag, regardless of whether
 * the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI
{
	public class RaycastValid : MonoBehaviour, ICanvasRaycastFilter
	{
		public bool valid = true;

		void Start()
		{}

		public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera )
		{
			return valid;
		}
	}
}
