/*
 * Copies the assigned sprite's bounds, rects, offset and texture size into inspector fields
 * whenever a value changes in the editor; sprite must be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageTest : MonoBehaviour
{
		public Image image;
		public Sprite sprite;
		public Rect textureRect;
		public Vector2 textureRectOffset;
		public Bounds bounds;
		public Rect rect;
		public float width;
		public float height;

		void Start ()
		{	
		}

		private void OnValidate ()
		{
				bounds = sprite.bounds;
				textureRect = sprite.textureRect;
				textureRectOffset = sprite.textureRectOffset;
				rect = sprite.rect;
				width = sprite.texture.width;
				height = sprite.texture.height;
		}
}
