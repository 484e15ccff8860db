/*
 * Reads the whole render texture into CPU memory and crops a width by height window around a
 * screen-space center into a new texture, shown as a sprite on outImage when one is set. Ticking
 * testCapture in the inspector triggers one capture.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenderImageCapture : MonoBehaviour
{
		public RenderTexture renderTexture;

		[Header("Capture Texture")]
		public Vector2 center;
		public Image outImage;
		public bool testCapture;
		public int width = 300;
		public int height = 200;

		[Header("Screen Size")]
		public int screenWidth = 720;
		public int screenHeight = 1280;

		void Update ()
		{
				if( testCapture) {
						testCapture = false;
						Capture();
				}
		}
		public void Capture ()
		{
				int texWidth = renderTexture.width;
				int texHeight = renderTexture.height;
				Texture2D tex = new Texture2D (texWidth, texHeight, TextureFormat.ARGB32, false);
				// ReadPixels copies from the active render texture, so it is set just for the read
				// and cleared after.
				RenderTexture.active = renderTexture;
				tex.ReadPixels (new Rect (0, 0, texWidth, texHeight), 0, 0, false);
				RenderTexture.active = null;

				Texture2D output = new Texture2D (width, height, TextureFormat.RGBA32, false);
				// Screen pixels map to texture pixels by texHeight/screenHeight, used for both
				// axes. Example: a 360 by 640 texture for a 720 by 1280 screen gives 0.5, so a 300
				// px window with center.x 0 samples u from about 0.29 to 0.71, 150 texture pixels.
				float scale = (float)texHeight / (float)screenHeight;
				for (int ii = 0; ii < height; ii++) {
						float fy = 0.5f + ((float)ii + center.y - (float)height * 0.5f) / (float)texHeight * scale;
						for (int jj = 0; jj < width; jj++) {
								float fx = 0.5f + (((float)jj + center.x - (width * 0.5f))/texWidth) * scale;
								output.SetPixel( jj, ii, tex.GetPixelBilinear( fx, fy));
						}
				}
				output.Apply ();
				Destroy (tex);

				if( outImage != null) {
						Sprite newSprite = Sprite.Create( output, new Rect(0,0, width, height), new Vector2( 0.5f, 0.5f), 100);
						newSprite.name = "CaptureTexture";
						outImage.sprite = newSprite;
				}
		}
}
