/*
 * Sets the CanvasRenderer colour of targetGraphic to enabledColor or disabledColor. Update polls
 * selectable every frame but reapplies only when interactable changes. OnEnable applies the
 * current state, and OnDisable puts the renderer back to Graphic.color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tints targetGraphic by whether selectable is interactable, through the CanvasRenderer so
	/// Graphic.color is kept.
	/// </summary>
	[RequireComponent(typeof(Graphic))]
	public class InteractableColor : BaseMeshEffect
	{
		public Graphic targetGraphic;
		
		public Selectable selectable;

		public Color enabledColor = Color.white;
		public Color disabledColor = Color.gray;

		public bool ignoreAlpha;

		private bool currentInteractable;

		protected override void OnEnable()
		{
			base.OnEnable();
			if (targetGraphic != null && selectable != null)
			{
				currentInteractable = selectable.interactable;
				targetGraphic.SetVerticesDirty();
				Color color = currentInteractable ? enabledColor : disabledColor;
				// With ignoreAlpha the alpha already on the renderer is kept, so only RGB is
				// replaced.
				if (ignoreAlpha) color.a = targetGraphic.canvasRenderer.GetColor().a;
				targetGraphic.canvasRenderer.SetColor(color);
			}
		}

		protected override void OnDisable()
		{
			if (targetGraphic != null)
			{
				targetGraphic.canvasRenderer.SetColor(targetGraphic.color);
				targetGraphic.SetVerticesDirty();
			}
		}

		private void Update()
		{
			if (targetGraphic != null && selectable != null)
				if (currentInteractable != selectable.interactable)
				{
					currentInteractable = selectable.interactable;
					targetGraphic.SetVerticesDirty();
					Color color = currentInteractable ? enabledColor : disabledColor;
					if (ignoreAlpha) color.a = targetGraphic.canvasRenderer.GetColor().a;
					targetGraphic.canvasRenderer.SetColor(color);
				}
		}

		/// <summary>
		/// Leaves the mesh unchanged; the colour is applied through the renderer instead.
		/// </summary>
		public override void ModifyMesh(VertexHelper _vh)
		{
		}
	}
}
