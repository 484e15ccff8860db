/*
 * Rounds the corners of a Sliced Image that has borders. It copies 16 vertices from the Image's
 * own mesh into a 4×4 grid and re-triangulates the edge and centre cells as quads. Each corner
 * cell is replaced with a quarter ellipse fanned around its inner grid vertex. The verts and
 * indices lists are reused across rebuilds, so the grid must be added first and the arc vertices
 * appended after it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using System.Collections.Generic;

namespace Extra.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageCircleSliced : BaseMeshEffect
    {
        public Image image;
        public int division = 24;

        private List<UIVertex> verts = new List<UIVertex>();
        private List<int> indices = new List<int>();

        /// <summary>
        /// Grid slot k takes source vertex meshIndex9[k], filled four per row. Used when fillCenter
        /// is on and the source mesh includes the centre cell.
        /// </summary>
        private readonly int[] meshIndex9 = new int[16]{
            00,01,
            08,09,
            12,13,
            20,21,
            24,25,
            32,33,

            27,26,
            35,34
        };

        /// <summary>
        /// The same grid for when fillCenter is off and the centre cell is absent from the source
        /// mesh, which shifts the later source indices.
        /// </summary>
        private readonly int[] meshIndex8 = new int[16]{
            00,01,
            08,09,
            12,13,
            16,17,
            20,21,
            28,29,

            23,22,
            31,30
        };

        public override void ModifyMesh(VertexHelper _helper)
        {
            if (!IsActive())
            {
                return;
            }

            if (image.sprite == null)
            {
                return;
            }

            if (image.type != Image.Type.Sliced || !image.hasBorder)
            {
                return;
            }

            // Cleared on each rebuild because both lists are fields reused across calls.
            verts.Clear();
            indices.Clear();

            AddVertMesh(_helper);

            // Adds the edge cells and, if enabled, the centre. The four corner cells get no quad;
            // AddCorner draws them instead.
            AddQuad(1, 2, 6, 5);
            AddQuad(4, 5, 9, 8);
            if (image.fillCenter)
            {
                AddQuad(5, 6, 10, 9);
            }
            AddQuad(6, 7, 11, 10);
            AddQuad(9, 10, 14, 13);

            // Inner vertices 5, 6, 9 and 10 are the arc centres, and the outer grid corners give
            // the radii. The start angles of 270°, 180°, 0° and 90° make each arc sweep its own
            // quadrant.
            AddCorner(5, 0, 270 * Mathf.Deg2Rad);
            AddCorner(6, 3, 180 * Mathf.Deg2Rad);
            AddCorner(9, 12, 0);
            AddCorner(10, 15, 90 * Mathf.Deg2Rad);

            // Replaces the Image's mesh with the rebuilt one.
            _helper.Clear();
            _helper.AddUIVertexStream(verts, indices);
        }

        public void AddVertMesh(VertexHelper _helper)
        {
            // The table choice must match whether the source mesh has the centre cell.
            int[] meshIndex = (image.fillCenter) ? meshIndex9 : meshIndex8;
            for (int i = 0; i < 16; i++)
            {
                UIVertex vert = new UIVertex();
                _helper.PopulateUIVertex(ref vert, meshIndex[i]);
                verts.Add(vert);
            }
        }

        public void AddQuad(int _0, int _1, int _2, int _3)
        {
            indices.Add(_0);
            indices.Add(_1);
            indices.Add(_2);
            indices.Add(_0);
            indices.Add(_2);
            indices.Add(_3);
        }

        public void AddCorner(int _ic, int _ir, float _startRad)
        {
            // The radii are the border size between the centre and corner vertices, taken
            // separately in x and y, so non-square borders give elliptical arcs. ux and uy do the
            // same in UV space.
            float rx = Mathf.Abs(verts[_ir].position.x - verts[_ic].position.x);
            float ry = Mathf.Abs(verts[_ir].position.y - verts[_ic].position.y);
            float ux = Mathf.Abs(verts[_ir].uv0.x - verts[_ic].uv0.x);
            float uy = Mathf.Abs(verts[_ir].uv0.y - verts[_ic].uv0.y);

            // Index of the first arc vertex, since arc vertices are appended after the grid and
            // any earlier arcs.
            int startPoint = verts.Count;

            // Takes division/4 steps of 2π/division each, clockwise; division 24 gives 6 steps of
            // 15°, or 7 arc vertices. Integer division truncates, so 26 gives 6 steps of about
            // 13.8° and an arc shorter than 90°.
            for (int i = 0; i <= division / 4; i++)
            {
                float angle = _startRad - i * Mathf.PI * 2f / division;
                float cos = Mathf.Cos(angle);
                float sin = Mathf.Sin(angle);

                UIVertex pos = new UIVertex();
                pos = verts[_ic];
                pos.position += new Vector3(cos * rx, sin * ry);
                pos.uv0 += new Vector2(cos * ux, sin * uy);
                verts.Add(pos);
            }

            for (int i = 0; i < division / 4; i++)
            {
                // Fans triangles from the centre vertex across consecutive arc points.
                indices.Add(_ic);
                indices.Add(startPoint + i + 1);
                indices.Add(startPoint + i);
            }
        }

        public void Refresh()
        {
            graphic.SetVerticesDirty();
        }
    }
}
