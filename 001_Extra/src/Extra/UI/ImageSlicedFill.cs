/*
 * Hides chosen cells of a sliced Image with a filled centre by collapsing their quads to one
 * point, so they draw nothing while the vertex count stays the same. fillCorners holds one flag
 * per cell in Corner order. The named properties read or write it, either one cell or a whole row,
 * column or all nine. Changing a flag does not rebuild the mesh; Refresh marks the graphic dirty
 * so ModifyMesh applies it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Image))]
	public class ImageSlicedFill : BaseMeshEffect
	{
		public Image image;

		/// <summary>
		/// Needs at least nine entries, since ModifyMesh indexes it from 0 to 8 by cell.
		/// </summary>
		public bool[] fillCorners = new bool[] { true, true, true, true, true, true, true, true, true };
		private enum Corner { BottomLeft, MiddleLeft, TopLeft, BottomCenter, MiddleCenter, TopCenter, BottomRight, MiddleRight, TopRight }
		public bool bottomLeft
		{
			get { return fillCorners[(int)Corner.BottomLeft]; }
			set { fillCorners[(int)Corner.BottomLeft] = value; }
		}
		public bool middleLeft
		{
			get { return fillCorners[(int)Corner.MiddleLeft]; }
			set { fillCorners[(int)Corner.MiddleLeft] = value; }
		}
		public bool topLeft
		{
			get { return fillCorners[(int)Corner.TopLeft]; }
			set { fillCorners[(int)Corner.TopLeft] = value; }
		}

		public bool bottomCenter
		{
			get { return fillCorners[(int)Corner.BottomCenter]; }
			set { fillCorners[(int)Corner.BottomCenter] = value; }
		}
		public bool middleCenter
		{
			get { return fillCorners[(int)Corner.MiddleCenter]; }
			set { fillCorners[(int)Corner.MiddleCenter] = value; }
		}
		public bool topCenter
		{
			get { return fillCorners[(int)Corner.TopCenter]; }
			set { fillCorners[(int)Corner.TopCenter] = value; }
		}

		public bool bottomRight
		{
			get { return fillCorners[(int)Corner.BottomRight]; }
			set { fillCorners[(int)Corner.BottomRight] = value; }
		}
		public bool middleRight
		{
			get { return fillCorners[(int)Corner.MiddleRight]; }
			set { fillCorners[(int)Corner.MiddleRight] = value; }
		}
		public bool topRight
		{
			get { return fillCorners[(int)Corner.TopRight]; }
			set { fillCorners[(int)Corner.TopRight] = value; }
		}


		/// <summary>
		/// Group getters report only the middle cell of their group, so they can read true while
		/// other cells in it are false; all reads only the middle centre.
		/// </summary>
		public bool bottom
		{
			get { return fillCorners[(int)Corner.BottomCenter]; }
			set { fillCorners[(int)Corner.BottomLeft] = fillCorners[(int)Corner.BottomCenter] = fillCorners[(int)Corner.BottomRight] = value; }
		}
		public bool middle
		{
			get { return fillCorners[(int)Corner.MiddleCenter]; }
			set { fillCorners[(int)Corner.MiddleLeft] = fillCorners[(int)Corner.MiddleCenter] = fillCorners[(int)Corner.MiddleRight] = value; }
		}
		public bool top
		{
			get { return fillCorners[(int)Corner.TopCenter]; }
			set { fillCorners[(int)Corner.TopLeft] = fillCorners[(int)Corner.TopCenter] = fillCorners[(int)Corner.TopRight] = value; }
		}

		public bool left
		{
			get { return fillCorners[(int)Corner.MiddleLeft]; }
			set { fillCorners[(int)Corner.BottomLeft] = fillCorners[(int)Corner.MiddleLeft] = fillCorners[(int)Corner.TopLeft] = value; }
		}
		public bool center
		{
			get { return fillCorners[(int)Corner.MiddleCenter]; }
			set { fillCorners[(int)Corner.BottomCenter] = fillCorners[(int)Corner.MiddleCenter] = fillCorners[(int)Corner.TopCenter] = value; }
		}
		public bool right
		{
			get { return fillCorners[(int)Corner.MiddleRight]; }
			set { fillCorners[(int)Corner.BottomRight] = fillCorners[(int)Corner.MiddleRight] = fillCorners[(int)Corner.TopRight] = value; }
		}

		public bool all
		{
			get { return fillCorners[(int)Corner.MiddleCenter]; }
			set { fillCorners[(int)Corner.BottomLeft] = fillCorners[(int)Corner.MiddleLeft] = fillCorners[(int)Corner.TopLeft] = fillCorners[(int)Corner.BottomCenter] = fillCorners[(int)Corner.MiddleCenter] = fillCorners[(int)Corner.TopCenter] = fillCorners[(int)Corner.BottomRight] = fillCorners[(int)Corner.MiddleRight] = fillCorners[(int)Corner.TopRight] = value; }
		}

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive()) return;
			// Without fillCenter the mesh has eight quads, not the nine this loop walks, so the
			// effect does nothing then.
			if (image.type != Image.Type.Sliced || !image.fillCenter || !image.hasBorder) return;

			for (int v = 0; v < 9; ++v) for (int n = 0; n < 4; ++n)
				{
					UIVertex vertex = new UIVertex();
					// A kept cell copies each vertex onto itself, while a hidden one sets all four
					// to its first vertex, making a zero-area quad. Example: with cell 2 hidden,
					// vertices 8 to 11 all take vertex 8.
					_helper.PopulateUIVertex(ref vertex, fillCorners[v] ? v * 4 + n : v * 4);
					_helper.SetUIVertex(vertex, v * 4 + n);
				}
		}

		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}
	}
}
