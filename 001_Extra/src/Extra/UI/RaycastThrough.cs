/*
 * Rejects UI raycasts that fall inside throughTransform's rectangle, so this element is not hit
 * there, and accepts them everywhere else.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI
{
	public class RaycastThrough : MonoBehaviour, ICanvasRaycastFilter
	{
		public RectTransform throughTransform;

		void Start()
		{}

		public bool IsRaycastLocationValid( Vector2 _sp, Camera _eventCamera )
		{
			// With no rectangle set or when disabled every hit is accepted.
			if ( !enabled || throughTransform == null )
			{
				return true;
			}

			return !RectTransformUtility.RectangleContainsScreenPoint( throughTransform, _sp, _eventCamera );
		}
	}
}
