/*
 * Turns touches on this UI element into aiming. A press or drag turns the touch point, shifted up
 * by ShootingCtx.fingerOffset, into a world target for the cannon. It also shifts and tilts the
 * camera by where the finger is and moves the scope marker. While a press is held and enableFlag
 * is set, Update fires the cannon every frame at the latest target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIShootingControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public ShootingCamera shootingCamera;
    public ShootingCannon cannon;
    public Transform scope;

    public bool enableFlag { get; set; }

    void Awake()
    {
        enableFlag = false;
    }
    void Start()
    {

    }

    void Update()
    {
        if (enableFlag)
        {
            if (isDrag)
            {
                cannon.Shoot(targetPosition, false);
            }
        }
    }

    private bool isDrag;
    private Vector3 targetPosition;
    public void OnPointerDown(PointerEventData _e)
    {
        {
            // Presses in the top or bottom tenth of the screen are ignored; for example, y = 50 on
            // a 1000-pixel-high screen gives 0.05.
            float _pY = _e.position.y / Camera.main.pixelHeight;
            if (_pY > 0.9f || _pY < 0.1f) { return; }
        }

        isDrag = true;

        UpdateTarget(_e.position, _e.delta, true);

        if (enableFlag)
        {
            cannon.Shoot(targetPosition, false);
        }
    }
    public void OnPointerUp(PointerEventData _e)
    {
        if (!isDrag) { return; }
        isDrag = false;
    }
    public void OnDrag(PointerEventData _e)
    {
        if (!isDrag) { return; }

        UpdateTarget(_e.position, _e.delta);
    }
    public void UpdateTarget(Vector2 _position, Vector2 _delta, bool _force = false)
    {
        float _mX = _position.x;
        // The offset is a fraction of screen height: with 0.1 on a 1000-pixel-high screen, a touch
        // at y = 400 aims at y = 500.
        float _mY = (_position.y / Camera.main.pixelHeight + ShootingCtx.fingerOffset) * Camera.main.pixelHeight;

        Vector3 _w, _s;
        Vector3 _z = Camera.main.transform.position;
        // The z value is the distance in front of the camera, taken as the camera's negated z
        // position.
        _s = new Vector3(_mX, _mY, -_z.z);
        _w = Camera.main.ScreenToWorldPoint(_s);

        float _nX = _position.x / Camera.main.pixelWidth;
        float _nY = _position.y / Camera.main.pixelHeight;

        cannon.targetPosition = targetPosition = _w;

        //---------------------
        Vector3 _cPos = new Vector3(Mathf.Lerp(0.02f, -0.02f, _nX), Mathf.Lerp(1.05f, 0.95f, _nY), Camera.main.transform.position.z);
        // The normalized touch position moves the camera a little: x goes from 0.02 at the left
        // edge to -0.02 at the right, height from 1.05 to 0.95, and the angles change by up to 3
        // and 1 degrees.
        Vector3 _cAng = new Vector3(Mathf.Lerp(3f, -3f, _nY), Mathf.Lerp(-1f, 1f, _nX), 0);
        shootingCamera.SmoothPosition(_cPos, _force);
        shootingCamera.SmoothAngles(_cAng, _force);

        Vector2 _scopePosition = Vector2.zero;
        // Uses the offset screen point, so the scope sits where shots aim rather than under the
        // finger.
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, _s, null, out _scopePosition);
        scope.localPosition = _scopePosition;
    }
}
