/*
 * Copies a colour from targetGraphic onto this object's CanvasRenderer, polling in Update and
 * reapplying only on change. OnDisable sets the renderer back to this Graphic's own colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Graphic))]
	public class ReferColor : BaseMeshEffect
	{
		public Graphic targetGraphic;
		public bool referRenderer;

		private Color currentColor;

		protected override void OnEnable()
		{
			base.OnEnable();
			if (targetGraphic != null)
			{
				currentColor = referRenderer ? targetGraphic.canvasRenderer.GetColor() : GetGraphicColor();
				graphic.SetVerticesDirty();
				graphic.canvasRenderer.SetColor(currentColor);
			}
		}

		protected override void OnDisable()
		{
			graphic.canvasRenderer.SetColor(graphic.color);
			graphic.SetVerticesDirty();
		}

		private void Update()
		{
			if (targetGraphic != null)
			{
				Color color = referRenderer ? targetGraphic.canvasRenderer.GetColor() : GetGraphicColor();
				if (currentColor != color)
				{
					currentColor = color;
					graphic.SetVerticesDirty();
					graphic.canvasRenderer.SetColor(currentColor);
				}
			}
		}

		public override void ModifyMesh(VertexHelper _vh)
		{
		}

		/// <summary>
		/// Multiplies Graphic.color along a chain: first the target, then that target's own enabled
		/// ReferColor target, and so on. Example: A refers to B and B refers to C, which gives
		/// B.color × C.color.
		/// </summary>
		private Color GetGraphicColor()
		{
			Color color = Color.white;
			ReferColor next = this;
			do
			{
				color *= next.targetGraphic.color;
				next = next.targetGraphic.GetComponent<ReferColor>();
			} while (next != null && next.enabled && next.targetGraphic != null);
			return color;
		}
	}
}
