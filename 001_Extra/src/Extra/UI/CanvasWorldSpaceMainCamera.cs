/*
 * Assigns the camera found by Camera.main to the Canvas in Awake and when the component is reset
 * in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent( typeof( Canvas ) )]
	public class CanvasWorldSpaceMainCamera : MonoBehaviour
	{
		public Canvas canvas;
		
		public void Reset()
		{
			canvas = GetComponent< Canvas >();
			Refresh();
		}

		void Awake()
		{
			Refresh();
		}

		public void Refresh()
		{
			canvas.worldCamera = Camera.main;
		}
	}
}
