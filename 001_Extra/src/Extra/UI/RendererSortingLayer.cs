/*
 * Applies one sorting layer and order to every Renderer on this object and its children, inactive
 * ones included. The values come either from its own fields or from the nearest parent Canvas plus
 * an offset. OnEnable applies them automatically when setOnEnable is set.
 */
using UnityEngine;

namespace Extra.UI
{
    public class RendererSortingLayer : MonoBehaviour
    {
        /// <summary>親Canvasから取得した sortingOrder に足す値</summary>
        public int canvasOrderOffset = 0;
        public int sortingOrder = 0;
        public bool setOnEnable = true;
        public bool fromParentCanvas = true;
        public string sortingLayerName = "Default";

        void OnEnable()
        {
            if (setOnEnable)
            {
                if (fromParentCanvas)
                {
                    SetRenderersFromParentCanvas();
                }
                else
                {
                    SetRenderers();
                }
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        public void SetRenderersFromParentCanvas()
        {
            // GetComponentInParent also checks this object; if no Canvas is found, nothing
            // changes.
            Canvas canvas = GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                // Adds the offset to the Canvas order, e.g. canvas order 10 and offset 2 give 12
                // for all renderers.
                SetRenderers(canvas.sortingLayerName, canvas.sortingOrder + canvasOrderOffset);
            }
            else
            {
            }
        }

        public void SetRenderersFromParentCanvas(int _canvasOrderOffset)
        {
            // Stores the offset, so later calls keep using it.
            canvasOrderOffset = _canvasOrderOffset;
            SetRenderersFromParentCanvas();
        }

        public void SetRenderers()
        {
            // Passing true includes inactive children, so hidden renderers already carry the
            // values when shown.
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer ren in renderers)
            {
                ren.sortingLayerName = sortingLayerName;
                ren.sortingOrder = sortingOrder;
            }
        }

        public void SetRenderers(string _sortingLayerName, int _sortingOrder)
        {
            // Writes the values to the fields first, so later calls without arguments, and
            // OnEnable, reuse them.
            sortingLayerName = _sortingLayerName;
            sortingOrder = _sortingOrder;
            SetRenderers();
        }
    }
}
