/*
 * Restricts UI raycast hits to an ellipse inscribed in the RectTransform, with both radii scaled
 * by radiusRatio.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI
{
	public class RaycastCircle : MonoBehaviour, ICanvasRaycastFilter
	{
		[Range( 0.0f, 1.0f )]
		public float radiusRatio = 1;

		void Start()
		{}

		public bool IsRaycastLocationValid( Vector2 _sp, Camera _eventCamera )
		{
			if ( !enabled )
			{
				return true;
			}

			RectTransform rectTransform = transform as RectTransform;

			Vector2 lp;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform, _sp, _eventCamera, out lp );

			float radiusX = 0.5f * radiusRatio * rectTransform.rect.width;
			float radiusY = 0.5f * radiusRatio * rectTransform.rect.height;
			radiusX *= radiusX;
			radiusY *= radiusY;

			// Measure from the rect centre, since the local point is relative to the pivot.
			lp -= rectTransform.rect.center;

			// The ellipse test x²/rx² + y²/ry² ≤ 1, multiplied through by rx²·ry² to avoid
			// division. For a 200x100 rect with ratio 1, the point (60, 30) gives 18,000,000 ≤
			// 25,000,000, a hit.
			return radiusY * lp.x * lp.x + radiusX * lp.y * lp.y <= radiusX * radiusY;
		}
	}
}
