/*
 * Moves the map camera. Update moves this transform toward targetPos with SmoothDamp and copies
 * the result, with z set to 0, to the main camera through GeneralRoot. Move, MoveTo and WarpTo
 * change targetPos and clamp it. SetCameraModeClamp stores a world x range, narrowed by half the
 * viewport width so the view's edges stay inside it.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class SpaceBattleMapViewCamera : MonoBehaviour
{
    #region
    private const float cameraSize = 6.4f;
    #endregion
    #region 変数
    /// <summary>
    /// Its y and height are always 0, including the default before SetCameraModeClamp runs. This is
    /// why ClampTargetPos pins targetPos.y to 0.
    /// </summary>
    private Rect clamp;
    private Rect baseRect;
    public float smoothTime = 0.05f;
    private Vector3 targetPos = Vector3.zero;
    private Vector3 velocityPos = Vector3.zero;
    private CameraMode cameraMode;
    public enum CameraMode
    {
        Clamp = 0,
        Loop,
        CameraModeMax,
    }
    #endregion

    #region Mono
    void Awake() { }
    void Start()
    {
        ResetCamera();
    }
    void Update()
    {
        // The camera trails targetPos by roughly smoothTime seconds instead of jumping to it.
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocityPos, smoothTime);
        Vector3 pos = transform.position;
        pos.z = 0f;
        GeneralRoot.f_SetCameraTransform(GeneralRoot.cameraMain, pos, Vector3.zero, Vector3.one);
    }
    #endregion

    #region Externel Func
    public void ResetCamera()
    {
        //Control Position
        transform.localPosition = Vector3.zero;
        targetPos = transform.position;
        GeneralRoot.f_SetCameraTransform(GeneralRoot.cameraMain, new Vector3(0f, 0f, 0f), Vector3.zero, Vector3.one);
        GeneralRoot.f_SetCamera(GeneralRoot.cameraMain, true, cameraSize, -2f, 32f, new Rect(0f, 0f, 1f, 1f));
    }

    public void SetCameraModeClamp(CameraMode _cameraMode, float _xMin = 0f, float _xMax = 0f)
    {
        cameraMode = _cameraMode;
        // Only the x span matters; y and height are 0.
        baseRect = new Rect(_xMin, 0f, _xMax - _xMin, 0f);
        UpdateClampSize();
        ClampTargetPos();
    }

    public void Move(Vector3 _pos)
    {
        _pos.z = 0f;
        // The input is a pixel delta, scaled by 100 pixels per unit, the same scale
        // UpdateClampSize uses for the screen size.
        targetPos = targetPos + (_pos / 100f);
        ClampTargetPos();
    }

    public void  MoveTo(Vector3 _pos)
    {
        _pos.z = transform.position.z;
        targetPos = _pos;
        ClampTargetPos();
    }

    /// <summary>
    /// The transform jumps to the unclamped point while the target is clamped afterward. So a point
    /// outside the range snaps there and then glides back inside.
    /// </summary>
    public void WarpTo(Vector3 _pos)
    {
        Vector3 pos = transform.position;
        _pos.z = pos.z;
        transform.position = targetPos = _pos;
        ClampTargetPos();
    }
    #endregion
    #region Innber Func
    /// <summary>
    /// Example: VirtualScreen width 720 gives a viewport 7.2 units wide. A base range of -10.8 to
    /// 10.8 becomes -7.2 to 7.2, so the view's edges never pass the base range.
    /// </summary>
    private void UpdateClampSize()
    {
        Vector2 viewportSize = new Vector2(VirtualScreen.width, VirtualScreen.height) / 100f;
        float x = baseRect.xMin + viewportSize.x / 2;
        float w = baseRect.xMax - viewportSize.x / 2;
        // When the base range is narrower than the viewport, w - x is negative. The width becomes
        // 0, so x is pinned to the single value xMin + half the viewport.
        clamp = new Rect(x, 0f, Mathf.Max((w - x), 0f), 0f);
        Debug.Log("Clamp Rect: " + clamp);
    }

    private void ClampTargetPos()
    {
        if (cameraMode == CameraMode.Clamp)
        {
            targetPos.x = Mathf.Clamp(targetPos.x, clamp.xMin, clamp.xMax);
        }
        // Applied in every mode. Loop mode skips only the x clamp.
        targetPos.y = Mathf.Clamp(targetPos.y, clamp.yMin, clamp.yMax);
    }

    #endregion
}
