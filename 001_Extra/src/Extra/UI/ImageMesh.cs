/*
 * Replaces a Simple Image's quad with an arbitrary Mesh stretched over the rect. Positions are
 * scaled by rect size over mesh bounds and shifted by the pivot. UVs are remapped into the
 * sprite's outer UV rect, colors are the Image color times any mesh vertex colors, and triangles
 * are copied unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace Extra.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageMesh : BaseMeshEffect
    {
        public Image image;
        public Mesh mesh;

        public override void ModifyMesh(VertexHelper _helper)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            if (image == null || mesh == null)
            {
                return;
            }

            if (image.type != Image.Type.Simple)
            {
                return;
            }

            _helper.Clear();

            // With no sprite, every UV stays at zero.
            Vector4 uvOuter = (image.sprite != null)
                ? DataUtility.GetOuterUV(image.sprite)
                : Vector4.zero;

            Rect rect = ((RectTransform)transform).rect;

            Vector2 pivot = ((RectTransform)transform).pivot;

            for (int i = 0; i < mesh.vertices.Length; i++)
            {
                // For a mesh with x from 0 to 2, rect width 100 and pivot 0.5, x 0 maps to −50 and
                // x 2 maps to 50. A mesh whose bounds start at zero therefore spans the rect.
                Vector3 position = new Vector3(
                    ((mesh.vertices[i].x * rect.width) / mesh.bounds.size.x) - (rect.width * pivot.x),
                    ((mesh.vertices[i].y * rect.height) / mesh.bounds.size.y) - (rect.height * pivot.y),
                    mesh.vertices[i].z
                );

                // Mesh colors are used only when the mesh has any, indexed per vertex.
                Color color = (mesh.colors.Length > 0) ? (image.color * mesh.colors[i]) : (image.color);

                // Mesh UVs in 0..1 land inside the sprite's atlas region, e.g. u 0.5 with outer x
                // 0.2 and z 0.6 gives 0.4.
                Vector2 uv = new Vector2(
                    (mesh.uv[i].x * (uvOuter.z - uvOuter.x)) + uvOuter.x,
                    (mesh.uv[i].y * (uvOuter.w - uvOuter.y)) + uvOuter.y
                );

                _helper.AddVert(position, color, uv);
            }

            // The indices match because vertices were added in mesh order right after Clear.
            for (int i = 0; i < mesh.triangles.Length; i += 3)
            {
                _helper.AddTriangle(mesh.triangles[i], mesh.triangles[i + 1], mesh.triangles[i + 2]);
            }
        }

        public void Refresh()
        {
            graphic.SetVerticesDirty();
        }
    }
}
