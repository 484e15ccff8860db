/*
 * Recolors every vertex of a UI graphic by combining its color with one fixed color in the chosen
 * blend mode, while keeping each vertex's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Graphic))]
	public class BlendColor : BaseMeshEffect
	{
		public enum Blending
		{
			None,
			Multiply,
			Additive,
			Subtractive,
			Override
		}

		public Blending blending = Blending.Multiply;
		public Color color = Color.grey;

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive() || blending == Blending.None)
			{
				return;
			}

#pragma warning disable CS0219
			var vertex = new UIVertex();
			var vertexColor = new Color();
#pragma warning restore CS0219

			for (var i = 0; i < _helper.currentVertCount; i++)
			{
				vertex = new UIVertex();
				_helper.PopulateUIVertex(ref vertex, i);
				vertexColor = vertex.color;

				switch (blending)
				{
					case Blending.Multiply:
						// Works per channel, e.g. (1, 0.5, 0.5) times grey (0.5, 0.5, 0.5) gives
						// (0.5, 0.25, 0.25). Additive and Subtractive results clamp to 0..1 when
						// stored as Color32.
						vertex.color = vertexColor * color;
						break;
					case Blending.Additive:
						vertex.color = vertexColor + color;
						break;
					case Blending.Subtractive:
						vertex.color = vertexColor - color;
						break;
					case Blending.Override:
						vertex.color = color;
						break;
				}

				// Puts back the original alpha, so no blend mode changes transparency, Override
				// included.
				vertex.color.a = ((Color32)vertexColor).a;
				_helper.SetUIVertex(vertex, i);
			}
		}

		/// <summary>
		/// Call after changing blending or color so the mesh is rebuilt.
		/// </summary>
		public void Refresh()
		{
			graphic.SetVerticesDirty();
		}
	}
}
