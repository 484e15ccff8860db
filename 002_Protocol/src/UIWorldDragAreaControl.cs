/*
 * Turns horizontal drags on a world-screen area into view panning and area changes. A drag pans
 * the view by the pointer delta, and on release the total horizontal distance picks the next,
 * previous or current area. Raycasts on this graphic are off during the drag, and the foreground
 * blocks them until the area move finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Extra.UI;


public class UIWorldDragAreaControl : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, ICanvasRaycastFilter {
    
    private const float dragSize = 360.0f;            // 反応ドラッグサイズ
    private const float dragSizeChangeArea = 60.0f;   // エリア移動時に反応する反応ドラッグサイズ
    
    private bool isDrag = false;            // ドラッグ中かどうか
    private Vector3 startPos;               // ドラッグ開始位置

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    
    }

    void OnEnable()
    {
        ResetParam();
    }

    public void OnBeginDrag(PointerEventData _data)
    {
        isDrag = true;
        startPos = new Vector3(_data.position.x, _data.position.y, 0);
    }

    // ドラッグイベント
    public void OnDrag( PointerEventData _data )
    {
        Vector3 dragPos 
            = new Vector3(_data.position.x, _data.position.y, 0) - startPos;
        // Once the pointer is more than 360 units left or right of the start, further movement no
        // longer pans the view.
        if (dragPos.x < -dragSize || dragPos.x > dragSize) {
            return;
        }

        SpaceWorld.view.f_Move(new Vector3(-_data.delta.x, _data.delta.y, 0));
    }

    // ドラッグ解除
    public void OnEndDrag(PointerEventData _data)
    {
        Vector3 dragPos 
            = new Vector3(_data.position.x, _data.position.y, 0) - startPos;

        SpaceWorldWorld world = SpaceWorld.f_GetCurrentWorld();
        // For example, a release 100 units left of the start moves to the next area, while one
        // within 60 units either way returns to the current area.
        if (dragPos.x < -dragSizeChangeArea) {
            // 左エリア移動のためにドラッグ
            world.f_MoveNextArea();
        }
        else if (dragPos.x > dragSizeChangeArea) {
            // 右エリア移動のためにドラッグ
            world.f_MovePrevArea();
        }
        else {
            // 現在のエリアに移動
            world.f_MoveCurrentArea();
        }

        // The coroutine is started by name, so renaming WaitMoveArea breaks this call without a
        // compile error.
        StartCoroutine("WaitMoveArea");

        isDrag = false;
    }

    public bool IsRaycastLocationValid(Vector2 _sp, Camera _eventCamera)
    {
        return !isDrag;
    }

    private IEnumerator WaitMoveArea()
    {
        GeneralRoot.foreground.blocksRaycastsSub = true;
        SpaceWorldWorld world = SpaceWorld.f_GetCurrentWorld();
        while (!world.isMoveAreaFinished) {
            yield return new WaitForEndOfFrame();
        }
        GeneralRoot.foreground.blocksRaycastsSub = false;
    }

    private void ResetParam()
    {
        isDrag = false;
    }
}
