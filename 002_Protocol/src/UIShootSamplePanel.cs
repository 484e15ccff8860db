/*
 * The touch panel for the shooting sample. Pointer down and drag convert the screen point to a
 * world point used as the aim, move the optional target marker there, and place the scope at the
 * touch point inside the panel. While the pointer is held, Update asks the cannon to shoot at that
 * point every frame, and the cannon's interval limits the actual rate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// UI上でタップドラッグ中の挙動の制御
public class UIShootSamplePanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    //------------------------------------------------------------------------------------
    // 射撃を命令する砲台
    public ShootSampleCannon cannon;

    // タッチ位置に表示する目印
    public Transform          scope;

    // 砲台が狙う位置に置くマーカー
    public Transform          target;

    // 現在押して、ドラッグしている最中かどうか
    private bool               isDrag;

    // 現在狙っている先の位置
    private Vector3           targetPosition;

    //------------------------------------------------------------------------------------
    void Start () {
    }

    //------------------------------------------------------------------------------------
    void Update () {
        // 押してドラッグ中の場合は、砲台へ射撃命令
        if( isDrag ){
            // This is called every frame while held; the cannon fires only when its ready flag is
            // set.
            cannon.Shoot( targetPosition );
        }
    }

    //------------------------------------------------------------------------------------
    // タッチパネル「を押した」のを検出
    public void OnPointerDown( PointerEventData e ){
        isDrag = true;
        // Running the drag handler on press sets targetPosition at once, so the first shot aims at
        // the touch point and not at an older position.
        OnDrag( e ) ;  // 一応、ドラッグイベント発動
    }

    //------------------------------------------------------------------------------------
    // タッチパネルの押したのが離された
    public void OnPointerUp( PointerEventData e ){
        // Releasing stops the shot requests in Update.
        isDrag = false;
    }

    //------------------------------------------------------------------------------------
    // タッチパネルの押したドラッグして移動しています
    public void OnDrag( PointerEventData e ){
        float z = 0.0f;

        // ワールド座標で Z=0 になるよう、カメラからの距離を Z値に設定
        Vector3 p = new Vector3 (e.position.x, e.position.y, z - Camera.main.transform.position.z );

        // スクリーン座標→ワールド座標へ変換
        targetPosition = Camera.main.ScreenToWorldPoint( p );

        // 目的地Markerがあれば、目的地Markerを移動させます
        if ( target != null ) {
            // The marker moves only when one is assigned.
            target.transform.position = targetPosition;
        }

        // タッチ位置にスコープを表示
        Vector2 local_point = Vector2.zero;

        // A null camera treats the screen point as belonging to an overlay canvas; the point is
        // converted into this panel's local space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform as RectTransform,
            e.position,
            null,
            out local_point
        );

        // The result is local to this panel, so it is applied as the scope's localPosition.
        scope.localPosition = local_point;
    }
}
