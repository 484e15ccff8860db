/*
 * Shrinks a Text's vertices so text laid out with both overflows set to Overflow fits its rect,
 * and with enableOverscale may also enlarge them. Scaling is about the rect point that matches the
 * alignment. ratio and pivot are rewritten on every ModifyMesh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Text))]
	public class TextFitter : BaseMeshEffect
	{
		public Text text;

		public bool enableOverscale = false;

		[SerializeField]
		private Vector2 ratio;

		[SerializeField]
		private Vector2 pivot;

		public bool preserveAspect = true;

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!text || !isActiveAndEnabled) return;
			if (text.horizontalOverflow != HorizontalWrapMode.Overflow || text.verticalOverflow != VerticalWrapMode.Overflow) return;

			Rect r = ((RectTransform)transform).rect;
			switch (text.alignment)
			{
				case TextAnchor.UpperLeft: pivot = new Vector2(r.xMin, r.yMax); break;
				case TextAnchor.UpperCenter: pivot = new Vector2(r.center.x, r.yMax); break;
				case TextAnchor.UpperRight: pivot = new Vector2(r.xMax, r.yMax); break;
				case TextAnchor.MiddleLeft: pivot = new Vector2(r.xMin, r.center.y); break;
				case TextAnchor.MiddleCenter: pivot = new Vector2(r.center.x, r.center.y); break;
				case TextAnchor.MiddleRight: pivot = new Vector2(r.xMax, r.center.y); break;
				case TextAnchor.LowerLeft: pivot = new Vector2(r.xMin, r.yMin); break;
				case TextAnchor.LowerCenter: pivot = new Vector2(r.center.x, r.yMin); break;
				case TextAnchor.LowerRight: pivot = new Vector2(r.xMax, r.yMin); break;
				default: break;
			}

			// Example: a rect width of 100 with a preferred width of 200 gives 0.5.
			ratio = new Vector2(r.width / text.preferredWidth, r.height / text.preferredHeight);
			if (!enableOverscale)
			{
				if (ratio.x > 1) ratio.x = 1;
				if (ratio.y > 1) ratio.y = 1;
				// When the text already fits both ways, the mesh is left untouched.
				if (ratio.x >= 1 && ratio.y >= 1) return;
			}
			if (preserveAspect)
			{
				// Uses the smaller factor for both axes: (0.5, 0.8) becomes (0.5, 0.5).
				if (ratio.x > ratio.y) ratio.x = ratio.y;
				else ratio.y = ratio.x;
			}

			for (int v = 0; v < _helper.currentVertCount; ++v)
			{
				UIVertex vertex = new UIVertex();
				_helper.PopulateUIVertex(ref vertex, v);
				// Scales the offset from pivot: x 60 with pivot 0 and ratio 0.5 gives 30.
				vertex.position.x = (vertex.position.x - pivot.x) * ratio.x + pivot.x;
				vertex.position.y = (vertex.position.y - pivot.y) * ratio.y + pivot.y;
				_helper.SetUIVertex(vertex, v);
			}
		}

		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}
	}
}
