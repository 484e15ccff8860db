/*
 * Shows a second sprite when an Image is turned away from world +Z. Update compares the object's
 * forward with world forward and swaps between rightSprite and wrongSprite. On the back side, the
 * mesh rebuild also mirrors the UVs horizontally inside the sprite's region.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	[RequireComponent(typeof(Image))]
	public class ImageBothSides : BaseMeshEffect
	{
		public Image image = null;

		public Sprite rightSprite = null;
		public Sprite wrongSprite = null;

		float dotValue = 0.0f;

		void Update()
		{
			// A negative dot means the object's forward is turned more than 90° away from world
			// +Z.
			dotValue = Vector3.Dot(Vector3.forward, transform.forward);

			image.sprite = (dotValue >= 0) ? rightSprite : wrongSprite;
		}

		public override void ModifyMesh(VertexHelper _helper)
		{
			if (!IsActive() || image == null)
			{
				return;
			}

			// Uses the dotValue from the last Update, and mirrors only on the back side.
			if (dotValue < 0 && image.sprite != null)
			{
				Rect uv = GetSpriteUVRect(image.sprite);

				for (var i = 0; i < _helper.currentVertCount; i++)
				{
					UIVertex vertex;
#pragma warning disable CS0219
					vertex = new UIVertex();
#pragma warning restore CS0219
					_helper.PopulateUIVertex(ref vertex, i);
					// Reflects u inside the sprite's outer UV: with xMin 0.2 and xMax 0.6, u 0.2
					// becomes 0.6 and 0.6 becomes 0.2.
					vertex.uv0 = new Vector2(uv.xMax - (vertex.uv0.x - uv.x), vertex.uv0.y);
					_helper.SetUIVertex(vertex, i);
				}
			}
		}

		private Rect GetSpriteUVRect(Sprite _sprite)
		{
			// Uses the sprite's outer UVs on its actual texture (atlas included), already in 0..1.
			Vector4 outer = UnityEngine.Sprites.DataUtility.GetOuterUV(_sprite);
			// The vector holds xMin, yMin, xMax and yMax in x, y, z and w.
			return Rect.MinMaxRect(outer.x, outer.y, outer.z, outer.w);
		}
	}
}
