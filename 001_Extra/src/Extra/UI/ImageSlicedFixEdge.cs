/*
 * Bends the border slices of a sliced Image that has no center fill so that they meet the edges of
 * another RectTransform. ModifyMesh reads targetTransform's corners and moves them into this
 * image's local space. It then rewrites the vertices of the eight border quads as the offset table
 * directs. Coordinates the table marks blank keep what the sprite mesh gave them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	[RequireComponent(typeof(Image))]
	public class ImageSlicedFixEdge : BaseMeshEffect {
		public Image image = null;

		public RectTransform targetTransform = null;

		// メソッドの返却値で new しなくて済むように
		public Vector3[] worldCorners = new Vector3[4];
		public Vector3[] localCorners = new Vector3[4];

		private RectTransform rectTransform { get { return (transform as RectTransform); } }

		public enum Offset {
			// blank
			__,

			// left
			L_,
			// bottom
			_B,
			// right
			R_,
			// top
			_T,

			// left-bottom
			LB,
			// left-top
			LT,
			// right-bottom
			RB,
			// right-top
			RT,
		}
		/// <summary>
		/// Rows are the nine slice blocks and columns the four vertices of a quad. For example,
		/// block 0 keeps vertex 0, sets vertex 1's y to the bottom border, sets vertex 2 to left
		/// and bottom, and sets vertex 3's x to the left border.
		/// </summary>
		private static readonly Offset[,] offset = new Offset[,]{
			// L_, _B, R_, _T,										// block-index
			{ Offset.__, Offset._B, Offset.LB, Offset.L_ },			// 0
			{ Offset._B, Offset._T, Offset.LT, Offset.LB },			// 1
			{ Offset._T, Offset.__, Offset.L_, Offset.LT },			// 2

			{ Offset.L_, Offset.LB, Offset.RB, Offset.R_ },			// 3
			{ Offset.LB, Offset.LT, Offset.RT, Offset.RB },			// 4
			{ Offset.LT, Offset.L_, Offset.R_, Offset.RT },			// 5

			{ Offset.R_, Offset.RB, Offset._B, Offset.__ },			// 6
			{ Offset.RB, Offset.RT, Offset._T, Offset._B },			// 7
			{ Offset.RT, Offset.R_, Offset.__, Offset._T },			// 8
		};
		/// <summary>
		/// Block 4, the center, is left out because with fillCenter off the mesh has only eight
		/// quads. A block's position in this list is its quad's place in the vertex buffer.
		/// </summary>
		private static readonly int[] indexBlankCenter = new int[] { 0, 1, 2, 3, 5, 6, 7, 8 };

		/// <summary>
		/// Gives the target's edges in its parent's space: localPosition plus the bottom-left (0)
		/// or top-right (2) local corner. These are valid only after GetLocalCorners has run in
		/// ModifyMesh. For example, x 100 with corner x -20 gives 80.
		/// </summary>
		public float borderLeft { get { return targetTransform.localPosition.x + localCorners[0].x; } }
		public float borderBottom { get { return targetTransform.localPosition.y + localCorners[0].y; } }
		public float borderRight { get { return targetTransform.localPosition.x + localCorners[2].x; } }
		public float borderTop { get { return targetTransform.localPosition.y + localCorners[2].y; } }

		public override void ModifyMesh(VertexHelper _helper) {
			if (!IsActive()) {
				return;
			}
			if (image.type != Image.Type.Sliced) {
				return;
			}
			if (image.fillCenter) {
				return;
			}
			// Eight quads need 32 vertices, and the loop writes up to index 31.
			if (_helper.currentVertCount < 32) {
				return;
			}

			targetTransform.GetWorldCorners(worldCorners);
			targetTransform.GetLocalCorners(localCorners);

			// The border values are in the parent's space; this image's mesh is relative to its own position there.
			var originX = rectTransform.localPosition.x;
			var originY = rectTransform.localPosition.y;

			for (int quad = 0; quad < indexBlankCenter.Length; ++quad) {
				var block = indexBlankCenter[quad];
				for (int i = 0; i < 4; ++i) {
					var vertex = new UIVertex();
					_helper.PopulateUIVertex(ref vertex, quad * 4 + i);
					var p = vertex.position;
					switch (offset[block, i]) {
					case Offset.__:
						break;
					case Offset.L_:
						p.x = borderLeft - originX;
						break;
					case Offset._B:
						p.y = borderBottom - originY;
						break;
					case Offset.R_:
						p.x = borderRight - originX;
						break;
					case Offset._T:
						p.y = borderTop - originY;
						break;
					case Offset.LB:
						p.x = borderLeft - originX;
						p.y = borderBottom - originY;
						break;
					case Offset.LT:
						p.x = borderLeft - originX;
						p.y = borderTop - originY;
						break;
					case Offset.RB:
						p.x = borderRight - originX;
						p.y = borderBottom - originY;
						break;
					case Offset.RT:
						p.x = borderRight - originX;
						p.y = borderTop - originY;
						break;
					}
					vertex.position = p;
					_helper.SetUIVertex(vertex, quad * 4 + i);
				}
			}
		}

		/// <summary>
		/// Nothing here watches targetTransform, so call this after it moves or resizes to rebuild
		/// the mesh.
		/// </summary>
		public void Refresh() {
			graphic.SetVerticesDirty();
		}
	}
}
