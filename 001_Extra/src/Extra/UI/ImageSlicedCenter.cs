/*
 * Moves the inner edges of a sliced Image's nine-cell mesh onto a rectangle set by code, so the
 * hole can differ from the sprite's own borders. The rectangle lives in the private rect field, in
 * coordinates centred on the RectTransform. The border, centre and size properties read and write
 * it, then call Refresh, which marks the graphic dirty so ModifyMesh runs again.
 * IsRaycastLocationValid can also refuse hits inside the same rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Image))]
	public class ImageSlicedCenter : BaseMeshEffect, ICanvasRaycastFilter
	{
		public Image image;

		/// <summary>
		/// Rows are mesh cells and columns are the four vertices of that cell's quad; each entry
		/// names the inner edge lines the vertex is moved onto. For row 0, the first vertex stays
		/// put, and the others go to the bottom line, the bottom-left inner corner and the left
		/// line.
		/// </summary>
		private static readonly Offset[,] offset = new Offset[,] { { Offset.__, Offset._B, Offset.LB, Offset.L_ }, { Offset._B, Offset._T, Offset.LT, Offset.LB }, { Offset._T, Offset.__, Offset.L_, Offset.LT }, { Offset.L_, Offset.LB, Offset.RB, Offset.R_ }, { Offset.LB, Offset.LT, Offset.RT, Offset.RB }, { Offset.LT, Offset.L_, Offset.R_, Offset.RT }, { Offset.R_, Offset.RB, Offset._B, Offset.__ }, { Offset.RB, Offset.RT, Offset._T, Offset._B }, { Offset.RT, Offset.R_, Offset.__, Offset._T } };
		private static readonly int[] indexFillCenter = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
		/// <summary>
		/// Cell 4 is absent because without fillCenter the mesh has no middle quad, so quad v maps
		/// to cell indexBlankCenter[v].
		/// </summary>
		private static readonly int[] indexBlankCenter = new int[] { 0, 1, 2, 3, 5, 6, 7, 8 };

		public bool raycastCenter = true;

		/// <summary>
		/// With the default zero rect every border reads as half of sizeDelta, so the inner edges
		/// meet in the middle.
		/// </summary>
		private Rect rect = default(Rect);

		private RectTransform rectTransform { get { return (RectTransform)transform; } }

		public float borderLeft
		{
			get
			{
				// Example: sizeDelta.x 100 and rect.xMin -30 give a left border of 20.
				return rect.xMin + rectTransform.sizeDelta.x * 0.5f;
			}
			set
			{
				rect.xMin = value - rectTransform.sizeDelta.x * 0.5f;
				Refresh();
			}
		}

		public float borderBottom
		{
			get
			{
				return rect.yMin + rectTransform.sizeDelta.y * 0.5f;
			}
			set
			{
				rect.yMin = value - rectTransform.sizeDelta.y * 0.5f;
				Refresh();
			}
		}

		public float borderRight
		{
			get
			{
				return rectTransform.sizeDelta.x * 0.5f - rect.xMax;
			}
			set
			{
				rect.xMax = rectTransform.sizeDelta.x * 0.5f - value;
				Refresh();
			}
		}

		public float borderTop
		{
			get
			{
				return rectTransform.sizeDelta.y * 0.5f - rect.yMax;
			}
			set
			{
				rect.yMax = rectTransform.sizeDelta.y * 0.5f - value;
				Refresh();
			}
		}

		public float centerX
		{
			get
			{
				return rect.center.x;
			}
			set
			{
				Vector2 center = rect.center;
				center.x = value;
				rect.center = center;
				Refresh();
			}
		}

		public float centerY
		{
			get
			{
				return rect.center.y;
			}
			set
			{
				Vector2 center = rect.center;
				center.y = value;
				rect.center = center;
				Refresh();
			}
		}

		public float width
		{
			get
			{
				return rect.width;
			}
			set
			{
				// Setting Rect.width moves only xMax, so the centre is restored to grow both
				// sides: x -10 with width 20, set to 40, ends as -20 to 20.
				Vector2 center = rect.center;
				rect.width = value;
				rect.center = center;
				Refresh();
			}
		}

		public float height
		{
			get
			{
				return rect.height;
			}
			set
			{
				Vector2 center = rect.center;
				rect.height = value;
				rect.center = center;
				Refresh();
			}
		}

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive()) return;
			if (image.type != Image.Type.Sliced || !image.hasBorder) return;

			UIVertex vertex;

			vertex = new UIVertex();
			_helper.PopulateUIVertex(ref vertex, 0);
			float L = vertex.position.x;
			float B = vertex.position.y;

			// Vertex 0 is the outer bottom-left, and 34 or 30 is the third vertex of the last quad
			// (9 quads with a filled centre, 8 without), taken as the outer top-right.
			_helper.PopulateUIVertex(ref vertex, image.fillCenter ? 34 : 30);
			float R = vertex.position.x;
			float T = vertex.position.y;

			int[] indexCenter = image.fillCenter ? indexFillCenter : indexBlankCenter;
			for (int v = 0; v < indexCenter.Length; ++v) for (int n = 0; n < 4; ++n)
				{
					vertex = new UIVertex();
					_helper.PopulateUIVertex(ref vertex, v * 4 + n);
					Vector3 pos = vertex.position;
					switch (offset[indexCenter[v], n])
					{
						case Offset.__: break;
						case Offset.L_: pos.x = L + borderLeft; break;
						case Offset._B: pos.y = B + borderBottom; break;
						case Offset.R_: pos.x = R - borderRight; break;
						case Offset._T: pos.y = T - borderTop; break;
						case Offset.LB: pos.x = L + borderLeft; pos.y = B + borderBottom; break;
						case Offset.LT: pos.x = L + borderLeft; pos.y = T - borderTop; break;
						case Offset.RB: pos.x = R - borderRight; pos.y = B + borderBottom; break;
						case Offset.RT: pos.x = R - borderRight; pos.y = T - borderTop; break;
						default: break;
					}
					vertex.position = pos;
					_helper.SetUIVertex(vertex, v * 4 + n);
				}
		}

		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}

		public bool IsRaycastLocationValid(Vector2 _sp, Camera _cam)
		{
			if (!enabled) return true;
			if (raycastCenter) return true;

			Vector2 lp;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, _sp, _cam, out lp);
			// The local point is measured from the pivot; this makes it relative to the middle,
			// the frame rect uses. With pivot (0,0) and size 100, local 50 becomes 0.
			lp.x += (rectTransform.pivot.x - 0.5f) * rectTransform.sizeDelta.x;
			lp.y += (rectTransform.pivot.y - 0.5f) * rectTransform.sizeDelta.y;

			return !rect.Contains(lp);
		}

		public void SetNativeBorder()
		{
			if (image != null && image.sprite != null)
			{
				// Sprite border is left, bottom, right, top, and each setter refreshes, so four
				// rebuilds are requested.
				borderLeft = image.sprite.border.x;
				borderBottom = image.sprite.border.y;
				borderRight = image.sprite.border.z;
				borderTop = image.sprite.border.w;
			}
		}

		public enum Offset { __, L_, _B, R_, _T, LB, LT, RB, RT }
	}
}
