/*
 * Renders a camera into a temporary render texture and copies out a width-by-height block. The
 * block's center is offset by centerX and centerY from the render's center. The static
 * CaptureTriming does the work and frees its intermediate textures. The instance overload passes
 * in the inspector fields and, when image is set, shows the result as a sprite. The returned
 * texture is never destroyed here.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace Extra.Misc
{
    public class RenderCapture : MonoBehaviour
    {
        public Camera renderCamera = null;
        public int renderWidth = 1024;
        public int renderHeight = 1024;
        public int centerX = 0;
        public int centerY = 0;
        public int width = 128;
        public int height = 128;
        public TextureFormat format = TextureFormat.RGBA32;
        public Image image = null;

        public static Texture2D CaptureTriming(Camera _renderCamera, int _renderWidth, int _renderHeight
            , int _centerX, int _centerY, int _width, int _height
            , [Optional, DefaultParameterValue(TextureFormat.RGBA32)]TextureFormat _format)
        {
            var renderTexture = new RenderTexture(_renderWidth, _renderHeight, 24, RenderTextureFormat.ARGB32);

            _renderCamera.targetTexture = renderTexture;
            _renderCamera.Render();

            RenderTexture.active = renderTexture;
            // ReadPixels copies from RenderTexture.active, so the render texture must be made
            // active first.
            var renderedTexture = new Texture2D(_renderWidth, _renderHeight, TextureFormat.ARGB32, false);
            renderedTexture.ReadPixels(new Rect(0, 0, _renderWidth, _renderHeight), 0, 0);

            // The active texture and the camera target are cleared before Release, so the camera
            // draws to its normal target again.
            RenderTexture.active = null;
            _renderCamera.targetTexture = null;
            renderTexture.Release();
            Destroy(renderTexture);

            var newTexture = new Texture2D(_width, _height, _format, false);

            for(int y = 0; y < _height; ++y)
            {
                for(int x = 0; x < _width; ++x)
                {
                    // Example: with a 1024 by 1024 render, center 0,0 and a 128 by 128 size, x
                    // runs from 512+0-64 = 448 to 575, and y does the same.
                    var pixelColor = renderedTexture.GetPixel(_renderWidth / 2 + _centerX - _width / 2 + x, _renderHeight / 2 + _centerY - _height / 2 + y);
                    newTexture.SetPixel(x, y, pixelColor);
                }
            }
            // Apply uploads the SetPixel changes, and false skips mipmap updates.
            newTexture.Apply(false);
            Destroy(renderedTexture);

            return newTexture;
        }

        public Texture2D CaptureTriming()
        {
            var texture2D = CaptureTriming(renderCamera, renderWidth, renderHeight, centerX, centerY, width, height, format);
            if (image != null)
            {
                // The sprite covers the whole width by height texture, pivots at its center and
                // uses 100 pixels per unit.
                var sprite = Sprite.Create(texture2D, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100f);
                sprite.name = "CaptureTexture";
                image.sprite = sprite;
            }
            return texture2D;
        }
    }
}
