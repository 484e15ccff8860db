/*
 * Tints a UI graphic with a gradient. Each vertex's place inside its RectTransform rect picks a
 * blend of the corner colors, which multiplies the vertex color while the original alpha is kept.
 * The upper, lower, left and right properties set two corners at once but read back only one of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Graphic))]
	public class GradientColor : BaseMeshEffect
	{
		public enum Direction
		{
			None,
			Vertical,
			Horizontal,
			Both
		}

		public Direction direction = Direction.Vertical;
		public Color upperLeft = Color.white;
		public Color upperRight = Color.white;
		public Color lowerLeft = Color.white;
		public Color lowerRight = Color.white;

		public Color upper
		{
			get { return upperLeft; }
			set { upperLeft = upperRight = value; }
		}

		public Color lower
		{
			get { return lowerLeft; }
			set { lowerLeft = lowerRight = value; }
		}

		public Color left
		{
			get { return upperLeft; }
			set { upperLeft = lowerLeft = value; }
		}

		public Color right
		{
			get { return upperRight; }
			set { upperRight = lowerRight = value; }
		}

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive() || direction == Direction.None)
			{
				return;
			}

			var rectTrans = transform as RectTransform;
			var rect = rectTrans.rect;

#pragma warning disable CS0219
			var vertex = new UIVertex();
			var vertexColor = new Color();
#pragma warning restore CS0219

			for (var i = 0; i < _helper.currentVertCount; i++)
			{
				vertex = new UIVertex();
				_helper.PopulateUIVertex(ref vertex, i);

				// Gives a normalised position, 0 at the rect's bottom or left edge and 1 at its
				// top or right edge. For example, yMin −50, height 100 and vertex y 0 give v 0.5.
				float v = (vertex.position.y - rect.yMin) / (rect.height);
				float h = (vertex.position.x - rect.xMin) / (rect.width);
				vertexColor = vertex.color;

				switch (direction)
				{
					case Direction.Vertical:
						// Blends from lowerLeft at the bottom edge to upperLeft at the top edge;
						// the right-hand corners are not used in this mode.
						vertex.color = vertex.color * Color.Lerp(lowerLeft, upperLeft, v);
						break;
					case Direction.Horizontal:
						vertex.color = vertex.color * Color.Lerp(upperLeft, lowerRight, h);
						break;
					case Direction.Both:
						// Bilinear: blends the left corners by v and the right corners by v, then
						// mixes those two results by h.
						vertex.color = vertex.color * Color.Lerp(Color.Lerp(lowerLeft, upperLeft, v), Color.Lerp(lowerRight, upperRight, v), h);
						break;
				}

				vertex.color.a = ((Color32)vertexColor).a;
				_helper.SetUIVertex(vertex, i);
			}
		}

		/// <summary>
		/// Call after changing colors or direction so the mesh is rebuilt.
		/// </summary>
		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}
	}
}
