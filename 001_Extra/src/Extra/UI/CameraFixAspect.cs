/*
 * Letterboxes or pillarboxes a camera so its viewport keeps a widthRatio:heightRatio shape,
 * applying the rect once in Awake when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent( typeof( Camera ) )]
	public class CameraFixAspect : MonoBehaviour
	{
		public Camera targetCamera;
		public int widthRatio = 9;
		public int heightRatio = 16;

		public void Reset()
		{
			targetCamera = GetComponent< Camera >();
		}

		void Awake()
		{
			if ( enabled )
			{
				Apply();
			}
		}

		void Start()
		{}

		public void Apply()
		{
			targetCamera.rect = GetRect();
		}

		/// <summary>
		/// Portrait ratios narrow the viewport and centre it horizontally; others shorten it and
		/// centre it vertically. For 9:16 on a 1440x1920 screen, w = 9*1920/(16*1440) = 0.75,
		/// giving x 0.125. A screen taller than the ratio yields w above 1, clamped to full width
		/// with no bars.
		/// </summary>
		public Rect GetRect()
		{
			if ( widthRatio < heightRatio )
			{
				float w = (float)( widthRatio * Screen.height ) / (float)( heightRatio * Screen.width );
				w = ( w > 1 ) ? 1 : ( w < 0 ) ? 0 : w;
				return new Rect( ( 1 - w ) * 0.5f, 0, w, 1 );
			}
			else
			{
				float h = (float)( heightRatio * Screen.width ) / (float)( widthRatio * Screen.height );
				h = ( h > 1 ) ? 1 : ( h < 0 ) ? 0 : h;
				return new Rect( 0, ( 1 - h ) * 0.5f, 1, h );
			}
		}
	}
}
