/*
 * Mirrors a Simple Image's texture horizontally or vertically by swapping UVs between its four
 * corner vertices; positions stay unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Image))]
	public class ImageFlip : BaseMeshEffect
	{
		public Image image = null;

		public bool flipX = false;
		public bool flipY = false;

		public override void ModifyMesh(VertexHelper _helper)
		{
			if(!enabled || !IsActive() || image == null)
			{
				return;
			}

			if(image.type != Image.Type.Simple)
			{
				return;
			}

			// Copies every vertex first, so each swap reads the original values.
			var currentVerts = new UIVertex[_helper.currentVertCount];

			for(int i = 0; i < (_helper.currentVertCount); i++)
			{
				currentVerts[i] = new UIVertex();
				_helper.PopulateUIVertex(ref currentVerts[i], i);
			}

			Vector2 tmp;

			// Indices 0 to 3 are the Simple quad's bottom-left, top-left, top-right and
			// bottom-right corners. Swapping 0↔3 and 1↔2 therefore exchanges left and right.
			if(flipX)
			{
				tmp = currentVerts[0].uv0;
				currentVerts[0].uv0 = currentVerts[3].uv0;
				currentVerts[3].uv0 = tmp;

				tmp = currentVerts[1].uv0;
				currentVerts[1].uv0 = currentVerts[2].uv0;
				currentVerts[2].uv0 = tmp;
			}

			// Swapping 0↔1 and 3↔2 exchanges bottom and top. With both flags set, the texture is
			// turned 180°.
			if(flipY)
			{
				tmp = currentVerts[0].uv0;
				currentVerts[0].uv0 = currentVerts[1].uv0;
				currentVerts[1].uv0 = tmp;

				tmp = currentVerts[3].uv0;
				currentVerts[3].uv0 = currentVerts[2].uv0;
				currentVerts[2].uv0 = tmp;
			}

			for(int i = 0; i < (_helper.currentVertCount); i++)
			{
				_helper.SetUIVertex(currentVerts[i], i);
			}
		}

		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}
	}
}
