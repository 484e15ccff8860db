/*
 * Holds capture settings and calls Replace in Awake when replaceOnAwake is set.
 * MaterialRandomColor gives a material's _Color, _MaskColor and _PatternColor random opaque
 * values, and Destory destroys the stored capture texture.
 */
using UnityEngine;

public class CaptureTextureReplacer : MonoBehaviour
{
		public Material		sourceMaterial;
		public Shader		captureShader;
		public Shader		replaceShader;
		public Texture		captureTexture;
		public bool			replaceOnAwake = true;
		public int			captureTextureWidth	= 256;
		public int			captureTextureHeight	= 256;

		public Renderer[]	replaceRenderers = new Renderer[]{};
		/// <summary>
		/// Unity serializes a UnityEvent with an argument only through a non-generic subclass like
		/// this, so onPreCapture can be wired in the inspector.
		/// </summary>
		[System.Serializable]
		public class CaptureEvent : UnityEngine.Events.UnityEvent<Material>{}
		public CaptureEvent	onPreCapture = new CaptureEvent();

		void Awake()
		{
				if( replaceOnAwake)
						Replace();
		}
		public void MaterialRandomColor(Material _material )
		{
				_material.SetColor( "_Color", new Color(Random.value, Random.value, Random.value, 1f));
				_material.SetColor( "_MaskColor", new Color(Random.value, Random.value, Random.value, 1f));
				_material.SetColor( "_PatternColor", new Color(Random.value, Random.value, Random.value, 1f));
		}
		public void Destory()
		{
				if( captureTexture != null) {
						Destroy( captureTexture);
						// Cleared after destroying so later calls skip it.
						captureTexture = null;
				}
		}
		public void Replace()
		{
		}
}
