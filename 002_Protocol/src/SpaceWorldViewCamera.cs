/*
 * Eases the main camera across the space world toward a target set by f_Move, f_MoveTo or
 * f_WarpTo. Each new target is clamped, and Update SmoothDamps toward it, then passes the position
 * to GeneralRoot with z at 0. Before f_SetCameraModeClamp is called, the clamp rect is empty and
 * the mode is Clamp, so x stays at 0.
 */
using UnityEngine;

public class SpaceWorldViewCamera : MonoBehaviour
{
    public enum CameraMode
    {
        Clamp,
        Loop,

        CameraModeMax,
    }

    private const float cameraSize = 6.4f;

    private Rect clamp;
    private Rect baseRect;

    public float smoothTime = 0.05f;

    private Vector3 targetPos = Vector3.zero;
    private Vector3 velocityPos = Vector3.zero;

    private CameraMode cameraMode;

    void Awake()
    {
    }

    void Start()
    {
        f_Reset();
    }

    void Update()
    {
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocityPos, smoothTime);
        Vector3 pos = transform.position;
        pos.z = 0f;

        GeneralRoot.f_SetCameraTransform(GeneralRoot.cameraMain, pos, Vector3.zero, Vector3.one);
    }

    public void f_Reset()
    {
        transform.localPosition = Vector3.zero;
        targetPos = transform.position;

        GeneralRoot.f_SetCameraTransform(GeneralRoot.cameraMain, new Vector3(0f, 0f, 0f), Vector3.zero, Vector3.one);
        GeneralRoot.f_SetCamera(GeneralRoot.cameraMain, true, cameraSize, -2f, 32f, new Rect(0f, 0f, 1f, 1f));
    }

    public void f_SetCameraModeClamp(CameraMode _cameraMode, float _xMin = 0f, float _xMax = 0f)
    {
        cameraMode = _cameraMode;
        baseRect = new Rect(_xMin, 0f, _xMax - _xMin, 0f);

        f_UpdateClampSize();
        f_ClampTargetPos();
    }

    public void f_Move(Vector3 _pos)
    {
        _pos.z = 0f;
        // Converts the pixel delta to world units at 100 pixels per unit.
        targetPos += _pos / 100f;
        
        f_ClampTargetPos();
    }

    public void f_MoveTo(Vector3 _pos)
    {
        _pos.z = transform.position.z;
        targetPos = _pos;

        f_ClampTargetPos();
    }

    public void f_WarpTo(Vector3 _pos)
    {
        Vector3 oldPos = transform.position;

        _pos.z = oldPos.z;
        // Jumps without smoothing; if the target is then clamped, Update eases back into range.
        transform.position = targetPos = _pos;

        f_ClampTargetPos();
    }

    private void f_UpdateClampSize()
    {
        Vector2 cameraSize = new Vector2(VirtualScreen.width, VirtualScreen.height) / 100f;

        // Keeps the view edges inside the base range. For example, xMin 0, xMax 30 and a 1280-wide
        // screen give 6.4 to 23.6; a range narrower than the screen pins x at min.
        float min = baseRect.xMin + cameraSize.x / 2f;
        float max = baseRect.xMax - cameraSize.x / 2f;

        clamp = new Rect(min, 0f, Mathf.Max(max - min, 0), 0f);
        Debug.Log("Clamp Rect: " + clamp);
    }

    private void f_ClampTargetPos()
    {
        if (cameraMode == CameraMode.Clamp)
        {
            targetPos.x = Mathf.Clamp(targetPos.x, clamp.xMin, clamp.xMax);
        }

        // The clamp rect has zero y and height, so y is always pinned to 0.
        targetPos.y = Mathf.Clamp(targetPos.y, clamp.yMin, clamp.yMax);
    }
}
