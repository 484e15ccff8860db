/*
 * Accepts UI raycast hits only inside the RectTransform's rect shrunk by the offset on each side;
 * when disabled every hit is accepted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI
{
	public class RaycastShrink : MonoBehaviour, ICanvasRaycastFilter
	{
		public RectOffset offset = new RectOffset();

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

			Rect rect = rectTransform.rect;
			// Positive offsets move each edge inward and negative ones grow the hit area; a
			// 100-wide centred rect with left 10 starts at -40 instead of -50.
			rect.xMin += offset.left;
			rect.xMax -= offset.right;
			rect.yMax -= offset.top;
			rect.yMin += offset.bottom;

			return rect.Contains( lp );
		}
	}
}
