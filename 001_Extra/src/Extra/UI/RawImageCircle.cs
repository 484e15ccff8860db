/*
 * Replaces a RawImage's quad with an ellipse fan inscribed in its rect, mapping the texture from
 * an ellipse of the same shape inside uvRect. Refresh marks the graphic dirty so that a changed
 * division or radiusRatio is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(RawImage))]
	public class RawImageCircle : BaseMeshEffect
	{
		public RawImage rawImage;

		public int division = 32;

		[Range(0, 1)]
		public float radiusRatio = 1;

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive()) return;
			if (rawImage == null) return;

			// Fewer than four segments is raised to four, and the field itself is changed.
			if (division < 4) division = 4;

			_helper.Clear();

			float[] cos = new float[division + 1];
			float[] sin = new float[division + 1];
			float param;
			for (int n = 0; n < division; ++n)
			{
				param = 2 * Mathf.PI * n / division;
				// The 0.5 lets radiusRatio 1 reach the rect edge: a width of 100 gives a radius of
				// 50.
				cos[n] = Mathf.Cos(param) * radiusRatio * 0.5f;
				sin[n] = Mathf.Sin(param) * radiusRatio * 0.5f;
			}
			param = 2 * Mathf.PI;
			cos[division] = Mathf.Cos(param) * radiusRatio * 0.5f;
			sin[division] = Mathf.Sin(param) * radiusRatio * 0.5f;

			Rect localRect = ((RectTransform)transform).rect;
			float cx = localRect.center.x;
			float cy = localRect.center.y;
			float z = transform.localPosition.z;
			float w = localRect.width;
			float h = localRect.height;

			Rect uvRect = rawImage.uvRect;
			float u = uvRect.center.x;
			float v = uvRect.center.y;
			float uw = uvRect.width;
			float vh = uvRect.height;

			Vector3 origin = new Vector3(cx, cy, z);
			Vector2 uv = new Vector2(u, v);

			Color color = rawImage.color;

			Vector3[] pos = new Vector3[division + 1];
			Vector2[] uvs = new Vector2[division + 1];
			for (int n = 0; n < division + 1; ++n)
			{
				pos[n] = new Vector3(cx + cos[n] * w, cy + sin[n] * h, z);
				uvs[n] = new Vector2(u + cos[n] * uw, v + sin[n] * vh);
			}

			int t = 0;
			for (int n = 0; n < division; ++n)
			{
				_helper.AddVert(origin, color, uv);
				_helper.AddVert(pos[n], color, uvs[n]);
				_helper.AddVert(pos[n + 1], color, uvs[n + 1]);
				// Each triangle adds its own three vertices, so the mesh has 3 × division
				// vertices. C# evaluates the arguments left to right, giving t, t+1, t+2.
				_helper.AddTriangle(t++, t++, t++);
			}
		}

		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}
	}
}
