/*
 * Scrolls a second UV channel across a UI graphic. Awake reads the pixel size of the material's
 * _DetailTex texture, and Update marks the vertices dirty on each unpaused frame. Each rebuild
 * then writes uv1 from vertex positions plus an offset that moves over time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Graphic))]
	public class AnimationAsUV1 : BaseMeshEffect
	{
		public Vector2 speed = new Vector2(100, 100);
		public bool fitHeight = true;
		public bool fitWidth = false;
		public bool pause = false;

		float uv1Width = 0.0f;
		float uv1Height = 0.0f;
		Vector2 offset = Vector2.zero;

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive()) return;

			// Maps rect size onto texture size: a 256-wide texture on a 128-wide rect gives 2, so
			// vertex x 64 becomes uv1 x 128 before the offset. An axis that is not fitted keeps
			// uv1 in local position units.
			float fitRatioW = (fitWidth) ? (uv1Width / ((RectTransform)this.transform).rect.width) : 1f;
			float fitRatioH = (fitHeight) ? (uv1Height / ((RectTransform)this.transform).rect.height) : 1f;

			for (var i = 0; i < _helper.currentVertCount; i++)
			{
				UIVertex vertex;
#pragma warning disable CS0219
				vertex = new UIVertex();
#pragma warning restore CS0219
				_helper.PopulateUIVertex(ref vertex, i);
				vertex.uv1 = new Vector2((vertex.position.x * fitRatioW) + this.offset.x, (vertex.position.y * fitRatioH) + this.offset.y);
				_helper.SetUIVertex(vertex, i);
			}

			if (!pause)
			{
				// The offset advances on each rebuild and wraps by texture size, e.g. 250 + 0.1 s
				// × 100 = 260, and 260 % 256 = 4. C# % keeps the sign, so a negative speed wraps
				// into negative values.
				offset.x = (offset.x + ((Time.deltaTime * this.speed.x))) % this.uv1Width;
				offset.y = (offset.y + ((Time.deltaTime * this.speed.y))) % this.uv1Height;
			}
		}

		#region Unity methods
		protected override void Awake()
		{
			base.Awake();
			Texture tex = graphic.material.GetTexture("_DetailTex");
			uv1Width = tex.width;
			uv1Height = tex.height;
		}

		protected override void Start()
		{
			base.Start();
		}

		void Update()
		{
			if (!pause) graphic.SetVerticesDirty();
		}
		#endregion
	}
}
