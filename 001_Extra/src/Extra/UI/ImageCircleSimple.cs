/*
 * Replaces a Simple Image's mesh with a filled ellipse or pie inscribed in its rect. The number of
 * segments comes from division, the sweep from the Image's own fillAmount and fillClockwise, and
 * the start angle from this component's fillOrigin. Each segment becomes one triangle from the
 * centre, with UVs taken from the same ellipse laid over the sprite's texture rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using System.Collections.Generic;

namespace Extra.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageCircleSimple : BaseMeshEffect
    {
        public Image image;

        public int division = 32;
        [Range(0, 1)] public float radiusRatio = 1f;

        public Image.Origin360 fillOrigin;
        public float fillAmount
        {
            get { return image.fillAmount; }
            set { image.fillAmount = value; }
        }
        public bool fillClockwise
        {
            get { return image.fillClockwise; }
            set { image.fillClockwise = value; }
        }

        /// <summary>
        /// Start angles in radians, indexed by Image.Origin360: Bottom 3π/2, Right 0, Top π/2, Left
        /// π.
        /// </summary>
        private readonly float[] origin = new float[4] { 4.712389f, 0f, 1.5707964f, 3.1415927f };
        private List<float> theta;

        public override void ModifyMesh(VertexHelper _helper)
        {
            if (!IsActive() || image == null || image.type != Image.Type.Simple)
            {
                return;
            }

            // Keeps at least four segments and writes that value back to the field.
            if (division < 4) division = 4;

            _helper.Clear();

            // Segments needed for the fill, rounded up: fillAmount 0.3 and division 32 give 9.6,
            // so 10. A fillAmount of 0 gives 0 segments and an empty mesh.
            int vertsCount = Mathf.CeilToInt(this.fillAmount * division);
            float fillOrigin_rad = origin[(int)fillOrigin];
            // A clockwise fill steps the angle negatively, since angles grow counter-clockwise
            // with y up.
            float fillDir = fillClockwise ? -1 : 1;

            float[] vertsX = new float[vertsCount + 1];
            float[] vertsY = new float[vertsCount + 1];

            {
                float rad;
                for (int i = 0; i < vertsCount; i++)
                {
                    // Places points on a circle of radius 0.5 × radiusRatio, at i/division of a
                    // turn from the origin angle.
                    rad = (fillDir) * 360f * Mathf.Deg2Rad * i / division + fillOrigin_rad;
                    vertsX[i] = Mathf.Cos(rad) * this.radiusRatio * 0.5f;
                    vertsY[i] = Mathf.Sin(rad) * this.radiusRatio * 0.5f;
                }

                // The last point lands exactly at fillAmount of a turn, so the final segment can
                // be shorter. In the 0.3 example it spans 0.3 − 9/32 of a turn.
                rad = (fillDir) * 360f * Mathf.Deg2Rad * fillAmount + fillOrigin_rad;
                vertsX[vertsCount] = Mathf.Cos(rad) * this.radiusRatio * 0.5f;
                vertsY[vertsCount] = Mathf.Sin(rad) * this.radiusRatio * 0.5f;
            }

            Rect rect = ((RectTransform)transform).rect;
            Rect uvRect = GetSpriteUVRect(image.sprite);

            float vertsX0 = rect.center.x;
            float vertsY0 = rect.center.y;
            float vertsZ0 = transform.localPosition.z;
            float vertsW = rect.width;
            float vertsH = rect.height;
            float uvX0 = uvRect.center.x;
            float uvY0 = uvRect.center.y;
            float uvW = uvRect.width;
            float uvH = uvRect.height;

            Vector3 vertsX0Y0Z0 = new Vector3(vertsX0, vertsY0, vertsZ0);
            Vector2 uvX0Y0 = new Vector2(uvX0, uvY0);
            Color imageColor = image.color;

            Vector3[] vertexes = new Vector3[vertsCount + 1];
            Vector2[] uvs = new Vector2[vertsCount + 1];

            for (int i = 0; i < (vertsCount + 1); i++)
            {
                // Scales the offsets by rect size about the rect centre, so a non-square rect
                // gives an ellipse. The UVs get the same offsets scaled to the texture rect, about
                // its centre.
                vertexes[i] = new Vector3(vertsX0 + vertsX[i] * vertsW, vertsY0 + vertsY[i] * vertsH, vertsZ0);
                uvs[i] = new Vector2(uvX0 + vertsX[i] * uvW, uvY0 + vertsY[i] * uvH);
            }

            int vertex_index = 0;
            for (int i = 0; i < vertsCount; i++)
            {
                // Each segment adds its own copy of the centre, giving three vertices per triangle
                // with none shared.
                _helper.AddVert(vertsX0Y0Z0, imageColor, uvX0Y0);
                _helper.AddVert(vertexes[i], imageColor, uvs[i]);
                _helper.AddVert(vertexes[i + 1], imageColor, uvs[i + 1]);

                // C# evaluates the arguments left to right, giving 0,1,2 then 3,4,5 and so on.
                _helper.AddTriangle(vertex_index++, vertex_index++, vertex_index++);
            }
        }

        public void Refresh()
        {
            graphic.SetVerticesDirty();
        }

        private Rect GetSpriteUVRect(Sprite _sprite)
        {
            // With no sprite, the whole 0..1 texture is mapped.
            if (_sprite == null)
            {
                return new Rect(0, 0, 1, 1);
            }

            // The sprite's pixel rect divided by the texture size gives its UV rect. A 64×64
            // sprite at (128, 0) on a 256×256 texture gives (0.5, 0, 0.25, 0.25).
            return new Rect(_sprite.textureRect.x / _sprite.texture.width, _sprite.textureRect.y / _sprite.texture.height, _sprite.textureRect.width / _sprite.texture.width, _sprite.textureRect.height / _sprite.texture.height);
        }
    }
}
