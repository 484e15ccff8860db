/*
 * Turns two-finger pinch and twist gestures from EventSystem pointer events into camera zoom along
 * local z and roll around z. Down and up events add and remove pointers keyed by id, and drag
 * events update their current position. Each frame Update computes a zoom target and angle from
 * the pair, then applies them to the camera. Zoom approaches its target through a SmoothFloat,
 * while the angle is written directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
public class PinchInOut : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler,  IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
		#region Defined ///////////////////////////////////////////////////////////
		[System.Serializable]
		public class Pointer {
				public int id;
				public Vector2 downPos;
				public Vector2 dragPos;
				public Pointer(int _id, Vector2 _position){
						id = _id;
						downPos = _position;
						dragPos = _position;
				}
				public void Init(){
						id = -1;
						downPos = Vector2.zero;
				}
		}
		public enum Status {
				None,
				Pinch,
		}
		#endregion
		////////////////////////////////////////////////////////////////////////////
		#region MemberField ///////////////////////////////////////////////////////
		//EventSystem
		public Status			status;
		public Camera			controllCamera;
		public Text			debugText;
		public float			zoom = -5f;
		/// <summary>
		/// Pinch targets are clamped between zoomMin and zoomMax, and the zoom buttons jump
		/// straight to these ends.
		/// </summary>
		public float			zoomMax = -1f;
		public float			zoomMin = -30f;
		/// <summary>
		/// Camera z units moved per inch of change in the distance between the two fingers.
		/// </summary>
		public float			zoomRatio = 4f;
		public float			zoomSpeed = 0.135f;
		public SmoothFloat	smooth;
		public float			angle;
		private float			downDistance;
		private float			downAngle;
		private float			dragDistance;
		private float			diffInch;
		private float			downZ;
		private Dictionary<int, Pointer>	pointers = new Dictionary<int, Pointer>();
		#endregion
		////////////////////////////////////////////////////////////////////////////
		#region MonoBehaviour /////////////////////////////////////////////////////
		private void Start()
		{ 
				Clear();
				smooth = new SmoothFloat( controllCamera.transform.localPosition.z, zoomSpeed, 0.01f);
		}
		private void Update()
		{
				debugText.text = "DPI = " + Screen.dpi + "(" + Screen.width + "," + Screen.height +  ")";
				debugText.text += "\ncamera Z = " + controllCamera.transform.localPosition.z;
				debugText.text += "\nTouchCount = " + Input.touchCount;
				debugText.text += "\nPointers.Count = " + pointers.Count;
				debugText.text += "\ndownPos = " + downDistance;
				debugText.text += "\ndragPos = " + dragDistance;
				debugText.text += "\ndiffInch = " + diffInch;
				debugText.text += "\nangle = " + angle;

				// Pinch runs first so the target and angle it sets are applied by UpdateCamera in
				// the same frame.
				UpdatePinch();
				UpdateCamera();
		}
		#endregion
		////////////////////////////////////////////////////////////////////////////
		#region Event /////////////////////////////////////////////////////////////
		public void OnDrag( PointerEventData _e)
		{
				if( pointers.ContainsKey(_e.pointerId))
						pointers[_e.pointerId].dragPos = _e.position;
		}
		public void OnBeginDrag( PointerEventData _e)
		{
		}
		public void OnEndDrag( PointerEventData _e)
		{
		}
		public void OnPointerEnter( PointerEventData _e)
		{
		}
		public void OnPointerExit( PointerEventData _e)
		{
		}
		public void OnPointerDown( PointerEventData _e)
		{
				// A down event for an id already tracked is ignored.
				if( !pointers.ContainsKey(_e.pointerId))
				{
						pointers.Add( _e.pointerId, new Pointer(_e.pointerId, _e.position));
						// Every pointer's press position is rebased, and the camera's current z
						// and roll are stored, so a gesture is measured from the moment the set of
						// fingers last grew and adding a finger doesn't make the view jump.
						foreach( Pointer p in pointers.Values)
								p.downPos = p.dragPos;
						downZ = controllCamera.transform.localPosition.z;
						downAngle = controllCamera.transform.localEulerAngles.z;
				}
		}
		public void OnPointerUp( PointerEventData _e)
		{
				if( pointers.ContainsKey(_e.pointerId))
						pointers.Remove( _e.pointerId);
		}
		public void OnPointerClick( PointerEventData _e)
		{
		}
		#endregion
		////////////////////////////////////////////////////////////////////////////
		#region Member ///////////////////////////////////////////////////////////
		private void UpdatePinch()
		{
				// Only acts with exactly two pointers; otherwise the last target and angle stay as
				// they were.
				if( pointers.Count == 2) {
						int[]	vals = new int[2];
						pointers.Keys.CopyTo(vals,0);
						downDistance = Vector2.Distance( pointers[vals[0]].downPos, pointers[vals[1]].downPos);
						dragDistance = Vector2.Distance( pointers[vals[0]].dragPos, pointers[vals[1]].dragPos);
						// Example: a press spread of 200 px growing to 400 px at 200 dpi gives
						// diffInch 1; with zoomRatio 4 and downZ -5 the target is -1, the zoomMax
						// limit.
						diffInch = (dragDistance - downDistance) / Screen.dpi;
						float dist = Mathf.Clamp( downZ + diffInch * zoomRatio, zoomMin, zoomMax);
						smooth.Begin( dist);
						// Both vectors use the same key order, so the angle between them doesn't
						// depend on which finger came first.
						Vector2	a = pointers[vals[1]].downPos - pointers[vals[0]].downPos;
						Vector2	b = pointers[vals[1]].dragPos - pointers[vals[0]].dragPos;
						angle = downAngle + SignedAngle(a,b);
				}
		}
		private float SignedAngle(Vector2 _a, Vector2 _b){
				// The sign of the 2D cross product picks the direction; a counterclockwise turn
				// gives a negative result, so a=(1,0), b=(0,1) returns -90.
				float sign = (_a.x * _b.y - _b.x * _a.y) >= 0f ? -1f: 1f;
				return sign * Vector2.Angle( _a, _b);
		}
		private void UpdateCamera()
		{
				var pos = controllCamera.transform.localPosition;
				pos.z = smooth.Smoothing();
				controllCamera.transform.localPosition = pos;
				// Roll is overwritten every frame with angle, and the x and y rotations are set to
				// zero.
				controllCamera.transform.localEulerAngles = new Vector3(0f,0f,angle);
		}
		public void f_OnZoomIn()
		{
				smooth.Begin( zoomMax);
		}
		public void f_OnZoomOut()
		{
				smooth.Begin( zoomMin);
		}
		private void Clear()
		{
				pointers.Clear();
		}
		/// <summary>
		/// Pointers held when the app pauses are dropped, since their up events may never arrive.
		/// </summary>
		private void OnApplicationPause(bool _flag)
		{
				if (_flag) {
						Clear();
				}
		}
		#endregion
}
