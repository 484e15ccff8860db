/*
 * Turns drag gestures on a UI element into camera movement. Each drag event moves the view by the
 * previous pointer position minus the current one, so the map follows the finger. While a drag is
 * in progress, IsRaycastLocationValid returns false, so the element stops being a raycast target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Extra.UI;
using UnityEngine.UI;


public class UIBattleMapDragAreaControl : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, ICanvasRaycastFilter
{
    #region варos
    private const float dragSize = 360f;
    private const float dragSizeChangeArea = 60f;
    #endregion
    #region варosig
    private bool isDrag = false;
    private Vector3 prevPos = Vector3.zero;
    #endregion
    #region Externel
    #endregion

    #region MonoBehaviour
    void Awake () {}
    void Start () {}
    void Update()
    {
    }
    /// <summary>
    /// Clears isDrag so a drag cut off by disabling the element does not leave its raycasts
    /// switched off.
    /// </summary>
    void OnEnable ()
	{
		ResetParam ();
	}
    #endregion

    #region Externel Func
    public void OnBeginDrag(PointerEventData _data)
    {
        isDrag = true;
        prevPos = new Vector3(_data.position.x , _data.position.y, 0 );
    }

    public void OnDrag(PointerEventData _data)
    {
        // prevPos is updated after the move, so each call applies only the movement since the last
        // event.
        SpaceBattleMap.view.Move(prevPos - new Vector3(_data.position.x, _data.position.y, 0));
        prevPos = new Vector3(_data.position.x, _data.position.y, 0);
    }

    public void OnEndDrag(PointerEventData _data)
    {
        SpaceBattleMap.view.Move(prevPos - new Vector3(_data.position.x, _data.position.y, 0));
        isDrag = false;
    }

    /// <summary>
    /// Always true when no drag is in progress.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 _sp, Camera _eventCamera)
    {
        return !isDrag;
    }

    #endregion
    #region Innber Func
    private void ResetParam ()
	{
        isDrag = false;
    }
    #endregion
}
