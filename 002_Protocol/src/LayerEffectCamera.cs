/*
 * Makes this camera copy a reference camera's transform and projection after each frame's updates,
 * in the editor as well as in play. It also fits its viewport to the virtual screen's aspect
 * ratio. Refresh computes aspect and the viewport and scales a RawImage's texture tiling to match.
 * When rectUpdate is set, LateUpdate reuses that aspect to scale the reference camera's rect.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode()]
public class LayerEffectCamera : MonoBehaviour
{
    void Awake()
    {
    }
  
    void LateUpdate()
    {
        if(referenceCamera == null)
        {
            return;
        }
        
        transform.position = referenceCamera.transform.position;
        transform.localRotation = referenceCamera.transform.localRotation;
        transform.localScale = referenceCamera.transform.localScale;
        GetComponent<Camera>().orthographic = referenceCamera.orthographic;
        GetComponent<Camera>().orthographicSize = referenceCamera.orthographicSize;
        GetComponent<Camera>().fieldOfView = referenceCamera.fieldOfView;
        GetComponent<Camera>().nearClipPlane = referenceCamera.nearClipPlane;
        GetComponent<Camera>().farClipPlane = referenceCamera.farClipPlane;
        
        if(rectUpdate)
        {
            // On a wide screen the y values are scaled by aspect; on a tall screen the x values
            // are. Example: for 1920×1080, aspect is 0.5625, so a reference height of 1 becomes
            // 0.5625.
            bool wide = VirtualScreen.width > VirtualScreen.height;
            GetComponent<Camera>().rect = new Rect(
                referenceCamera.rect.x * (wide ? 1f : aspect),
                referenceCamera.rect.y * (wide ? aspect : 1f),
                referenceCamera.rect.width * (wide ? 1f : aspect),
                referenceCamera.rect.height * (wide ? aspect : 1f)
            );
        }
    }
    
    public Camera referenceCamera;
    public RawImage renderTexture;

    public bool rectUpdate;
    public float aspect;

    public void Refresh()
    {
        float w = VirtualScreen.width;
        float h = VirtualScreen.height;

        // The RawImage is hidden while its tiling changes and is shown again at the end.
        if(renderTexture != null) { renderTexture.gameObject.SetActive(false); }

        Vector2 textureTiling;
        
        if(w > h)
        {
            // aspect is the short side over the long side, so it is at most 1. The camera renders
            // into that fraction of the view from the bottom-left corner, and the texture tiling
            // samples the same fraction.
            aspect = (h / w);
            textureTiling = new Vector2(1f, aspect);
            GetComponent<Camera>().rect = new Rect(0f, 0f, 1f, aspect);
        }
        else
        {
            aspect = (w / h);
            textureTiling = new Vector2(aspect, 1f);
            GetComponent<Camera>().rect = new Rect(0f, 0f, aspect, 1f);
        }

        if(renderTexture != null)
        {
            renderTexture.material.mainTextureScale = textureTiling;
            renderTexture.gameObject.SetActive(true);
        }
    }
}
