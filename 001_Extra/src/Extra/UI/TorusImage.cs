/*
 * Draws a ring segment as its own MaskableGraphic. The arc runs from fillOffset to fillAmount of a
 * full turn, starting at fillOrigin and going in the fill direction. It is split into at most
 * division quads between the ellipse inscribed in the rect and a smaller ellipse shrunk by
 * torusHeight. Each quad maps the whole sprite, and the fillAmount and fillOffset properties mark
 * the mesh dirty when set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Extra.UI
{
    public class TorusImage : UnityEngine.UI.MaskableGraphic
    {
        public Sprite sprite;
        public int division = 32;
        [Range(0, 1)] public float m_fillOffset = 0;
        public float torusHeight = 20.0f;
        public UnityEngine.UI.Image.Origin360 fillOrigin = UnityEngine.UI.Image.Origin360.Top;
        public bool fillClockwise = true;
        [Range(0, 1)] public float m_fillAmount = 1;

        /// <summary>
        /// Falls back from the sprite's texture to the material's main texture, and then to the
        /// white texture.
        /// </summary>
        public override UnityEngine.Texture mainTexture
        {
            get
            {
                if (sprite == null)
                {
                    if (this.material != null && this.material.mainTexture != null)
                    {
                        return this.material.mainTexture;
                    }
                    return s_WhiteTexture;
                }
                return sprite.texture;
            }
        }

        public float fillAmount
        {
            get { return m_fillAmount; }
            set
            {
                m_fillAmount = value;
                SetVerticesDirty();
            }
        }

        public float fillOffset
        {
            get { return m_fillOffset; }
            set
            {
                m_fillOffset = value;
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper _helper)
        {
            _helper.Clear();

            // Raises the field to at least four segments.
            if (division < 4) division = 4;
            // A NaN fill draws nothing; the mesh has already been cleared.
            if (float.IsNaN(m_fillAmount)) return;
            m_fillOffset = Mathf.Clamp01(m_fillOffset);
            m_fillAmount = Mathf.Clamp01(m_fillAmount);
            // An empty or reversed range draws nothing, e.g. offset 0.5 with amount 0.5.
            if (m_fillAmount <= m_fillOffset) return;

            float dir = fillClockwise ? -1f : 1f;
            float coverage = (m_fillAmount - m_fillOffset);
            // Starts at fillOffset of a turn in the fill direction (clockwise is negative), then
            // adds the origin's angle below.
            float theta = (dir * 360f) * Mathf.Deg2Rad * m_fillOffset;
            switch (fillOrigin)
            {
                case Image.Origin360.Bottom:
                    // Bottom adds 270°.
                    theta += 360f * Mathf.Deg2Rad * (3f / 4f);
                    break;
                case Image.Origin360.Right:
                    // Right keeps 0°, which points along +x.
                    theta = theta;
                    break;
                case Image.Origin360.Top:
                    // Top adds 90°.
                    theta += 360f * Mathf.Deg2Rad * (1f / 4f);
                    break;
                case Image.Origin360.Left:
                    theta += 360f * Mathf.Deg2Rad * (2f / 4f);
                    break;
            }

            // Segments are rounded up: offset 0.25, amount 1 and division 32 give coverage 0.75,
            // so 24 quads.
            int verts_count = Mathf.CeilToInt(coverage * division);
            float[] verts_x = new float[verts_count + 1];
            float[] verts_y = new float[verts_count + 1];
            {
                float rad;
                for (int i = 0; i < verts_count; i++)
                {
                    // Segment boundaries sit at i/division of a turn from theta, on a circle of
                    // radius 0.5 that is later scaled by the rect.
                    rad = (dir * 360f) * i / division * Mathf.Deg2Rad + theta;
                    verts_x[i] = Mathf.Cos(rad) * 0.5f;
                    verts_y[i] = Mathf.Sin(rad) * 0.5f;
                }

                // The last boundary sits exactly at coverage, so the final quad may be narrower
                // than the others.
                rad = (dir * 360f) * coverage * Mathf.Deg2Rad + theta;
                verts_x[verts_count] = Mathf.Cos(rad) * 0.5f;
                verts_y[verts_count] = Mathf.Sin(rad) * 0.5f;
            }

            Rect rect = ((RectTransform)transform).rect;

            // Scale of the second ellipse: height 100 and torusHeight 20 give 0.6. The ring is
            // then 20 units thick at top and bottom, and 20% of the width at the sides.
            float innerRatio = (rect.height - torusHeight * 2f) / rect.height;
            // z comes from localPosition.z, while x and y are centred on the local origin, the
            // pivot, not on the rect centre.
            float vertsZ = transform.localPosition.z;
            float vertsInnerW = rect.width;
            float vertsInnerH = rect.height;
            float vertsOuterW = rect.width * innerRatio;
            float vertsOuterH = rect.height * innerRatio;

            // With no sprite, every UV stays at zero.
            Vector4 uv = (sprite != null)
                ? DataUtility.GetOuterUV(sprite)
                : Vector4.zero;

            for (int quadIndex = 0; quadIndex < verts_count; quadIndex++)
            {
                UIVertex[] quadVerts = new UIVertex[4];
                int tri1Index = quadIndex + 1;

                quadVerts[0] = UIVertex.simpleVert;
                // Vertices 0 and 1 sit on the full-size ellipse and 2 and 3 on the scaled one, so
                // AddUIVertexQuad fills one band segment.
                quadVerts[0].position = new Vector3(verts_x[quadIndex] * vertsInnerW, verts_y[quadIndex] * vertsInnerH, vertsZ);
                // Each quad spans the whole sprite. u runs from xMin to xMax along the arc, and v
                // from yMax on the full ellipse to yMin on the scaled one, so the sprite repeats
                // once per segment.
                quadVerts[0].uv0 = new Vector2(uv.x, uv.w);
                quadVerts[0].color = color;

                quadVerts[1] = UIVertex.simpleVert;
                quadVerts[1].position = new Vector3(verts_x[tri1Index] * vertsInnerW, verts_y[tri1Index] * vertsInnerH, vertsZ);
                quadVerts[1].uv0 = new Vector2(uv.z, uv.w);
                quadVerts[1].color = color;

                quadVerts[2] = UIVertex.simpleVert;
                quadVerts[2].position = new Vector3(verts_x[tri1Index] * vertsOuterW, verts_y[tri1Index] * vertsOuterH, vertsZ);
                quadVerts[2].uv0 = new Vector2(uv.z, uv.y);
                quadVerts[2].color = color;

                quadVerts[3] = UIVertex.simpleVert;
                quadVerts[3].position = new Vector3(verts_x[quadIndex] * vertsOuterW, verts_y[quadIndex] * vertsOuterH, vertsZ);
                quadVerts[3].uv0 = new Vector2(uv.x, uv.y);
                quadVerts[3].color = color;

                _helper.AddUIVertexQuad(quadVerts);
            }
        }
    }
}
