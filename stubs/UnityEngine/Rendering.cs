// Part of the plain stand-in for the Unity engine: cameras, renderers, materials, textures, sprites, meshes (plain data, no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_Near = 0.3f, m_Far = 1000f, m_Depth;
		[SerializeField] bool m_Orthographic;
		[SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get
			{
				foreach (var go in World.LiveObjects())
					if (go.CompareTag("MainCamera") && go.activeInHierarchy) { var c = (Camera)go.Strict(typeof(Camera)); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Array.ConvertAll(FindObjectsOfType<Camera>(), c => c); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public Rect pixelRect { get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); } set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)pixelRect.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)pixelRect.height; } }
		/// <summary>
		/// The setter ignores the value, so aspect always follows the pixel size, unlike Unity,
		/// which keeps a set aspect until ResetAspect.
		/// </summary>
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
		public RenderTexture targetTexture { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public void Render() { }
		// Simple maths: an orthographic mapping when orthographic, a pinhole one otherwise.
		float HalfHeight(float z) { return m_Orthographic ? m_OrthographicSize : Math.Max(1e-4f, z) * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p);
			float h = HalfHeight(l.z), w = h * aspect;
			return new Vector3(0.5f + l.x / (2f * w), 0.5f + l.y / (2f * h), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z), w = h * aspect;
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * w, (v.y - 0.5f) * 2f * h, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { var r = pixelRect; return ViewportToWorldPoint(new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { var a = ScreenToWorldPoint(new Vector3(s.x, s.y, m_Near)); var b = ScreenToWorldPoint(new Vector3(s.x, s.y, m_Far)); return new Ray(a, b - a); }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new Shader with that name, unlike Unity, which returns null when no
		/// shader by that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
		public int renderQueue { get; set; } = 2000;
	}

	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }
		internal override Object CloneAsset() { var m = (Material)base.CloneAsset(); m.m_Props = new Dictionary<string, object>(m_Props); return m; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		T Get<T>(string k, T d) { return m_Props.TryGetValue(k, out var v) && v is T t ? t : d; }
		/// <summary>
		/// True only for properties already set on this material, unlike Unity, which checks the
		/// shader's properties.
		/// </summary>
		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
		public void CopyPropertiesFromMaterial(Material m) { m_Props = new Dictionary<string, object>(m.m_Props); }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_Offset", Vector2.zero); }
		public void SetTextureOffset(string n, Vector2 v) { m_Props[n + "_ST_Offset"] = v; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST_Scale", Vector2.one); }
		public void SetTextureScale(string n, Vector2 v) { m_Props[n + "_ST_Scale"] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetFloat(string n, float v) { m_Props[n] = v; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetInt(string n, int v) { SetFloat(n, v); }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
		/// <summary>
		/// Keywords are not tracked: IsKeywordEnabled always gives false, unlike Unity.
		/// </summary>
		public void EnableKeyword(string k) { } public void DisableKeyword(string k) { }
		public bool IsKeywordEnabled(string k) { return false; }
		public void SetPass(int pass) { }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(1f / Math.Max(1, width), 1f / Math.Max(1, height)); } }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		static Texture2D s_White, s_Black;
		internal Texture2D() : this(4, 4) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
		{
			m_Width = width; m_Height = height; this.format = format;
			m_Pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
		}
		internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.m_Pixels = (Color[])m_Pixels.Clone(); return t; }
		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }
		public static Texture2D whiteTexture { get { return s_White ?? (s_White = new Texture2D { name = "UnityWhite" }); } }
		public static Texture2D blackTexture { get { if (s_Black == null) { s_Black = new Texture2D(4, 4) { name = "UnityBlack" }; s_Black.SetPixels(new Color[16]); } return s_Black; } }
		/// <summary>
		/// Coordinates are always clamped to the edge, while Unity's GetPixel follows wrapMode
		/// (Repeat, for example, wraps them).
		/// </summary>
		int Index(int x, int y) { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); return y * m_Width + x; }
		public Color GetPixel(int x, int y) { return m_Pixels.Length == 0 ? Color.clear : m_Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = c; }
		public Color GetPixelBilinear(float u, float v)
		{
			if (m_Pixels.Length == 0) return Color.clear;
			float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f; int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y); float fx = x - x0, fy = y - y0;
			return Color.LerpUnclamped(Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
		}
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int w, int h) { var r = new Color[w * h]; for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j); return r; }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
		public Color32[] GetPixels32() { return Array.ConvertAll(m_Pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
		public void Apply() { } public void Apply(bool updateMipmaps) { } public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { m_Width = w; m_Height = h; m_Pixels = new Color[w * h]; return true; }
		public bool Resize(int w, int h, TextureFormat f, bool mip) { format = f; return Resize(w, h); }
		// Reads the active render target: there is no drawing, so the pixels read are clear.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.clear);
		}
		// Takes the PNG/JPEG size from the header (8x8 otherwise); the pixels are white, as nothing is decoded.
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0) return false;
			int w = 8, h = 8;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P') { w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]; h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]; }
			else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC2) { h = data[i + 5] << 8 | data[i + 6]; w = data[i + 7] << 8 | data[i + 8]; break; }
					i += 2 + len;
				}
			}
			if (w <= 0 || h <= 0 || (long)w * h > 16L * 1024 * 1024) { w = 8; h = 8; }
			Resize(w, h);
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
			return true;
		}
		/// <summary>
		/// The bytes are not copied into the texture; only null gives false.
		/// </summary>
		public bool LoadRawTextureData(byte[] data) { return data != null; }
		public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, m_Pixels); }
		/// <summary>
		/// Returns PNG bytes and ignores quality, unlike Unity, which encodes a JPEG.
		/// </summary>
		public byte[] EncodeToJPG(int quality = 75) { return EncodeToPNG(); }
	}

	internal static class Png
	{
		internal static byte[] Encode(int w, int h, Color[] px)
		{
			var raw = new System.IO.MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new System.IO.MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var o = new System.IO.MemoryStream();
			o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var hdr = new byte[13]; Be(hdr, 0, w); Be(hdr, 4, h); hdr[8] = 8; hdr[9] = 6;
			Chunk(o, "IHDR", hdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void Be(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static void Chunk(System.IO.Stream o, string type, byte[] data)
		{
			var b = new byte[4]; Be(b, 0, data.Length); o.Write(b, 0, 4);
			var td = new byte[4 + data.Length]; System.Text.Encoding.ASCII.GetBytes(type, 0, 4, td, 0); Array.Copy(data, 0, td, 4, data.Length);
			o.Write(td, 0, td.Length);
			uint crc = 0xFFFFFFFF;
			foreach (var x in td) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			Be(b, 0, (int)~crc); o.Write(b, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool IsCreated() { return m_Created; }
		bool m_Created;
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
		public void DiscardContents() { }
		/// <summary>
		/// Each call allocates a new texture and ReleaseTemporary does nothing, unlike Unity, which
		/// pools temporary textures for reuse.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { texture = new Texture2D(); rect = new Rect(0, 0, 4, 4); pivot = new Vector2(2, 2); pixelsPerUnit = 100; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
		}
		public Texture2D texture { get; private set; }
		public Texture2D associatedAlphaSplitTexture { get { return null; } }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 textureRectOffset { get { return Vector2.zero; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Vector4 border { get; private set; }
		public bool packed { get { return false; } }
		public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public Vector2[] uv
		{
			get
			{
				float w = Math.Max(1, texture != null ? texture.width : 1), h = Math.Max(1, texture != null ? texture.height : 1);
				return new[] { new Vector2(rect.xMin / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMax / h), new Vector2(rect.xMin / w, rect.yMin / h), new Vector2(rect.xMax / w, rect.yMin / h) };
			}
		}
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }
		internal override Object CloneAsset() { var m = (Mesh)base.CloneAsset(); m.vertices = (Vector3[])vertices.Clone(); m.triangles = (int[])triangles.Clone(); return m; }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get { return Array.ConvertAll(colors, c => (Color32)c); } set { colors = Array.ConvertAll(value, c => (Color)c); } }
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; bounds = default(Bounds); }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = default(Bounds); return; }
			var b = new Bounds(vertices[0], Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b;
		}
		/// <summary>
		/// Fills normals with zero vectors, unlike Unity, which computes them from the triangles.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
		public void MarkDynamic() { }
		public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
		public void SetColors(List<Color32> c) { colors32 = c.ToArray(); }
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
		/// <summary>
		/// The submesh index is ignored; the single triangle list is replaced.
		/// </summary>
		public void SetTriangles(List<int> t, int submesh) { triangles = t.ToArray(); }
		public void SetTriangles(int[] t, int submesh) { triangles = (int[])t.Clone(); }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public int fontSize { get { return 0; } }
		public bool dynamic { get { return true; } }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
	}
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public bool isEmpty { get { return m_Props.Count == 0; } }
		public void Clear() { m_Props.Clear(); }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Color GetColor(string n) { return m_Props.TryGetValue(n, out var v) && v is Color c ? c : Color.clear; }
		public void SetFloat(string n, float f) { m_Props[n] = f; }
		public float GetFloat(string n) { return m_Props.TryGetValue(n, out var v) && v is float f ? f : 0f; }
		public void SetVector(string n, Vector4 v4) { m_Props[n] = v4; }
		public Vector4 GetVector(string n) { return m_Props.TryGetValue(n, out var v) && v is Vector4 x ? x : Vector4.zero; }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
		public Texture GetTexture(string n) { return m_Props.TryGetValue(n, out var v) ? v as Texture : null; }
	}

	public class Renderer : Component
	{
		[NonSerialized] MaterialPropertyBlock m_Block;
		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }
		/// <summary>
		/// Clears dest instead of copying the set block's values into it, as Unity does.
		/// </summary>
		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); }
		public bool HasPropertyBlock() { return m_Block != null; }
		Material m_Material;
		Material[] m_Materials;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		/// <summary>
		/// Hands out the shared material itself, so changes reach every renderer holding that
		/// reference, unlike Unity, which gives this renderer its own copy on first access.
		/// </summary>
		public Material material { get { if (m_Material == null) m_Material = new Material((Shader)null) { name = "Default-Material (Instance)" }; return m_Material; } set { m_Material = value; } }
		public Material[] sharedMaterials { get { return m_Materials ?? (m_Material != null ? new[] { m_Material } : new Material[0]); } set { m_Materials = value; if (value != null && value.Length > 0) m_Material = value[0]; } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }
		/// <summary>
		/// A zero-size box at the transform's position, unlike Unity's world-space box around what
		/// is drawn.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool receiveShadows { get; set; }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; }
	}
	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}
}
