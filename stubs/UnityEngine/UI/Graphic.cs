// Part of the plain stand-in for the Unity engine: UI graphics, the vertex helper and mesh effects (meshes are built, never drawn).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Graphics add themselves to a shared dirty set when a drawn property changes. RebuildDirty
	/// empties that set and calls Rebuild on each live, enabled graphic. UpdateGeometry then fills
	/// a VertexHelper through OnPopulateMesh and the active mesh modifiers, copies it into a Mesh
	/// and passes that to the CanvasRenderer. Image, RawImage and Text supply their own quads or
	/// sizes, and BaseMeshEffect marks its graphic dirty when it is enabled or disabled.
	/// </summary>
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }
	public interface ICanvasElement { void Rebuild(CanvasUpdate executing); Transform transform { get; } void LayoutComplete(); void GraphicUpdateComplete(); bool IsDestroyed(); }
	public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }
	public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
	public interface IMaskable { void RecalculateMasking(); }
	public interface IClippable { GameObject gameObject { get; } void RecalculateClipping(); RectTransform rectTransform { get; } void Cull(Rect clipRect, bool validRect); void SetClipRect(Rect value, bool validRect); }

	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0, uv1, uv2, uv3;
		public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero, uv1 = Vector2.zero };
	}

	public class VertexHelper : IDisposable
	{
		readonly List<Vector3> m_Positions = new List<Vector3>(), m_Normals = new List<Vector3>();
		readonly List<Color32> m_Colors = new List<Color32>();
		readonly List<Vector2> m_Uv0 = new List<Vector2>(), m_Uv1 = new List<Vector2>(), m_Uv2 = new List<Vector2>(), m_Uv3 = new List<Vector2>();
		readonly List<Vector4> m_Tangents = new List<Vector4>();
		readonly List<int> m_Indices = new List<int>();
		public VertexHelper() { }
		public VertexHelper(Mesh m)
		{
			m_Positions.AddRange(m.vertices); m_Colors.AddRange(m.colors32); m_Uv0.AddRange(m.uv); m_Indices.AddRange(m.triangles);
			while (m_Colors.Count < m_Positions.Count) m_Colors.Add(new Color32(255, 255, 255, 255));
			while (m_Uv0.Count < m_Positions.Count) m_Uv0.Add(Vector2.zero);
			for (int i = 0; i < m_Positions.Count; i++) { m_Uv1.Add(Vector2.zero); m_Uv2.Add(Vector2.zero); m_Uv3.Add(Vector2.zero); m_Normals.Add(Vector3.back); m_Tangents.Add(new Vector4(1, 0, 0, -1)); }
		}
		public void Clear() { m_Positions.Clear(); m_Colors.Clear(); m_Uv0.Clear(); m_Uv1.Clear(); m_Uv2.Clear(); m_Uv3.Clear(); m_Normals.Clear(); m_Tangents.Clear(); m_Indices.Clear(); }
		public int currentVertCount { get { return m_Positions.Count; } }
		public int currentIndexCount { get { return m_Indices.Count; } }
		public void PopulateUIVertex(ref UIVertex v, int i)
		{
			v.position = m_Positions[i]; v.color = m_Colors[i]; v.uv0 = m_Uv0[i]; v.uv1 = m_Uv1[i]; v.uv2 = m_Uv2[i]; v.uv3 = m_Uv3[i]; v.normal = m_Normals[i]; v.tangent = m_Tangents[i];
		}
		public void SetUIVertex(UIVertex v, int i)
		{
			m_Positions[i] = v.position; m_Colors[i] = v.color; m_Uv0[i] = v.uv0; m_Uv1[i] = v.uv1; m_Uv2[i] = v.uv2; m_Uv3[i] = v.uv3; m_Normals[i] = v.normal; m_Tangents[i] = v.tangent;
		}
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
		{
			m_Positions.Add(position); m_Colors.Add(color); m_Uv0.Add(uv0); m_Uv1.Add(uv1); m_Uv2.Add(Vector2.zero); m_Uv3.Add(Vector2.zero); m_Normals.Add(normal); m_Tangents.Add(tangent);
		}
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { AddVert(position, color, uv0, Vector2.zero, Vector3.back, new Vector4(1, 0, 0, -1)); }
		public void AddVert(UIVertex v) { AddVert(v.position, v.color, v.uv0, v.uv1, v.normal, v.tangent); m_Uv2[m_Uv2.Count - 1] = v.uv2; m_Uv3[m_Uv3.Count - 1] = v.uv3; }
		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = currentVertCount;
			for (int i = 0; i < 4; i++) AddVert(verts[i]);
			AddTriangle(start, start + 1, start + 2); AddTriangle(start + 2, start + 3, start);
		}
		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			int start = currentVertCount;
			if (verts != null) foreach (var v in verts) AddVert(v);
			if (indices != null) foreach (var i in indices) m_Indices.Add(i + start);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null) return;
			int start = currentVertCount;
			for (int i = 0; i < verts.Count; i++) { AddVert(verts[i]); m_Indices.Add(start + i); }
		}
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (var i in m_Indices) { var v = new UIVertex(); PopulateUIVertex(ref v, i); stream.Add(v); }
		}
		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			// Copies only positions, colours, the first two UV sets, normals and indices, unlike
			// Unity's FillMesh, which also writes tangents and the third and fourth UV sets.
			mesh.vertices = m_Positions.ToArray(); mesh.colors32 = m_Colors.ToArray(); mesh.uv = m_Uv0.ToArray(); mesh.uv2 = m_Uv1.ToArray(); mesh.normals = m_Normals.ToArray(); mesh.triangles = m_Indices.ToArray();
			mesh.RecalculateBounds();
		}
		public void Dispose() { Clear(); }
	}

	[ExecuteInEditMode]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		internal static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
		protected static Material s_DefaultUI;
		protected static Texture2D s_WhiteTexture;
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[NonSerialized] protected Mesh m_Mesh;

		public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); } }
		public virtual Color color { get { return m_Color; } set { if (m_Color.Equals(value)) return; m_Color = value; SetVerticesDirty(); } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		/// <summary>
		/// Always -1, the value Unity gives only to a graphic that no canvas has drawn yet.
		/// </summary>
		public int depth { get { return -1; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer { get { var c = GetComponent<CanvasRenderer>(); return c != null ? c : gameObject.AddComponent<CanvasRenderer>(); } }
		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); } }
		public virtual Material materialForRendering
		{
			get
			{
				var m = material;
				foreach (var mod in GetComponents<IMaterialModifier>()) m = mod.GetModifiedMaterial(m);
				return m;
			}
		}
		public virtual Texture mainTexture { get { if (s_WhiteTexture == null) s_WhiteTexture = Texture2D.whiteTexture; return s_WhiteTexture; } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		/// <summary>
		/// These do nothing here, unlike Unity, which queues a layout or material rebuild with the
		/// canvas.
		/// </summary>
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { if (!m_Destroyed) s_Dirty.Add(this); }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void Rebuild(CanvasUpdate update) { if (update == CanvasUpdate.PreRender) UpdateGeometry(); }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		protected virtual void UpdateMaterial() { }
		// Builds the mesh as the engine does before drawing: OnPopulateMesh, then every enabled mesh modifier on the object.
		protected virtual void UpdateGeometry()
		{
			var vh = new VertexHelper();
			var r = rectTransform.rect;
			if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh); else vh.Clear();
			foreach (var c in GetComponents<Component>())
				if (c is IMeshModifier mod && (!(c is Behaviour b) || b.isActiveAndEnabled)) mod.ModifyMesh(vh);
			if (m_Mesh == null) m_Mesh = new Mesh();
			vh.FillMesh(m_Mesh);
			canvasRenderer.SetMesh(m_Mesh);
		}
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var r = GetPixelAdjustedRect();
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2); vh.AddTriangle(2, 3, 0);
		}
		internal static void RebuildDirty()
		{
			if (s_Dirty.Count == 0) return;
			var l = new List<Graphic>(s_Dirty); s_Dirty.Clear();
			foreach (var g in l)
			{
				if (g.m_Destroyed || !g.isActiveAndEnabled) continue;
				try { g.Rebuild(CanvasUpdate.PreRender); } catch (Exception e) { Debug.LogException(e); }
			}
		}
		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
		protected override void OnDisable() { base.OnDisable(); s_Dirty.Remove(this); }
		protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); }
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!isActiveAndEnabled) return false;
			if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera)) return false;
			foreach (var f in GetComponents<ICanvasRaycastFilter>()) if (f is Behaviour b && b.isActiveAndEnabled && !f.IsRaycastLocationValid(sp, eventCamera)) return false;
			return true;
		}
		/// <summary>
		/// Points and rects come back unchanged here, unlike Unity, which snaps them to pixels on a
		/// pixel-perfect canvas.
		/// </summary>
		public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
		public Rect GetPixelAdjustedRect() { return rectTransform.rect; }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
		/// <summary>
		/// Sets the target colour at once and ignores duration and ignoreTimeScale, unlike Unity,
		/// which tweens over the duration.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			var cur = canvasRenderer.GetColor();
			canvasRenderer.SetColor(new Color(useRGB ? targetColor.r : cur.r, useRGB ? targetColor.g : cur.g, useRGB ? targetColor.b : cur.b, useAlpha ? targetColor.a : cur.a));
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
	}

	public abstract class MaskableGraphic : Graphic, IMaskable, IMaterialModifier
	{
		[SerializeField] bool m_Maskable = true;
		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
		public bool isMaskingGraphic { get; set; }
		public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
		public virtual void RecalculateMasking() { }
		public virtual void RecalculateClipping() { }
		public virtual void Cull(Rect clipRect, bool validRect) { }
		public virtual void SetClipRect(Rect clipRect, bool validRect) { }
	}

	public class Image : MaskableGraphic, ICanvasRaycastFilter, ILayoutElement
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

		[SerializeField, Placeholder] Sprite m_Sprite;
		[NonSerialized] Sprite m_OverrideSprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect, m_FillCenter = true, m_FillClockwise = true;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[Range(0, 1), SerializeField] float m_FillAmount = 1f;
		[SerializeField] int m_FillOrigin;
		[SerializeField] float m_AlphaHitTestMinimumThreshold;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
		public Type type { get { return m_Type; } set { m_Type = value; SetVerticesDirty(); } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
		public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; SetVerticesDirty(); } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; SetVerticesDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; SetVerticesDirty(); } }
		public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; SetVerticesDirty(); } }
		public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
		public float eventAlphaThreshold { get { return 1 - m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = 1 - value; } }
		public bool hasBorder { get { return overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f; } }
		/// <summary>
		/// Divides by a fixed 100, where Unity divides by the canvas's reference pixels per unit.
		/// </summary>
		public float pixelsPerUnit { get { return overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f : 1f; } }
		public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : (m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : base.mainTexture); } }
		public override void SetNativeSize()
		{
			if (overrideSprite == null) return;
			var r = overrideSprite.rect;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(r.width / pixelsPerUnit, r.height / pixelsPerUnit);
		}
		// Simple: one quad. Sliced: the engine's nine quads (eight without fillCenter), left to right columns, bottom to top.
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// Tiled and Filled fall back to one plain quad, and sliced UVs are even thirds here,
			// unlike Unity, which tiles, fills and takes the sliced UVs from the sprite's border.
			if (m_Type != Type.Sliced) { base.OnPopulateMesh(vh); return; }
			vh.Clear();
			var r = GetPixelAdjustedRect(); Color32 c = color;
			var b = overrideSprite != null ? overrideSprite.border / pixelsPerUnit : Vector4.zero;
			float[] xs = { r.xMin, r.xMin + b.x, r.xMax - b.z, r.xMax }, ys = { r.yMin, r.yMin + b.y, r.yMax - b.w, r.yMax };
			for (int x = 0; x < 3; x++)
				for (int y = 0; y < 3; y++)
				{
					if (!m_FillCenter && x == 1 && y == 1) continue;
					int i = vh.currentVertCount;
					vh.AddVert(new Vector3(xs[x], ys[y]), c, new Vector2(x / 3f, y / 3f));
					vh.AddVert(new Vector3(xs[x], ys[y + 1]), c, new Vector2(x / 3f, (y + 1) / 3f));
					vh.AddVert(new Vector3(xs[x + 1], ys[y + 1]), c, new Vector2((x + 1) / 3f, (y + 1) / 3f));
					vh.AddVert(new Vector3(xs[x + 1], ys[y]), c, new Vector2((x + 1) / 3f, y / 3f));
					vh.AddTriangle(i, i + 1, i + 2); vh.AddTriangle(i + 2, i + 3, i);
				}
		}
		/// <summary>
		/// Always true here, unlike Unity, which tests the sprite's alpha against
		/// alphaHitTestMinimumThreshold.
		/// </summary>
		public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
		public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }
		public override Texture mainTexture { get { return m_Texture != null ? m_Texture : (m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : base.mainTexture); } }
		public override void SetNativeSize()
		{
			var t = mainTexture; if (t == null) return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(t.width * uvRect.width, t.height * uvRect.height);
		}
	}

	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField] Font m_Font;
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true, m_BestFit, m_AlignByGeometry;
		[SerializeField] int m_MinSize = 10, m_MaxSize = 40;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

		public virtual string text { get { return m_Text; } set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); SetLayoutDirty(); } }
		public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetVerticesDirty(); } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetVerticesDirty(); } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; SetVerticesDirty(); } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; SetVerticesDirty(); } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; SetVerticesDirty(); } }
		public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
		public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetVerticesDirty(); } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; SetVerticesDirty(); } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; SetVerticesDirty(); } }
		/// <summary>
		/// Fixed at 1, unlike Unity, which derives it from the canvas scale.
		/// </summary>
		public float pixelsPerUnit { get { return 1f; } }
		public override Texture mainTexture { get { return m_Font != null && m_Font.material != null && m_Font.material.mainTexture != null ? m_Font.material.mainTexture : base.mainTexture; } }

		/// <summary>
		/// Width is estimated from the character code alone, half the font size below 0x2000 and
		/// the full size from there up, unlike Unity, which measures glyphs from the font.
		/// </summary>
		static float CharWidth(char c, int size) { return (c < 0x2000 ? 0.5f : 1f) * size; }
		string Visible() { return m_RichText ? System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]*>", "") : m_Text; }
		public virtual float preferredWidth
		{
			get { float best = 0; foreach (var line in Visible().Split('\n')) { float w = 0; foreach (var c in line) w += CharWidth(c, m_FontSize); best = Math.Max(best, w); } return best; }
		}
		public virtual float preferredHeight { get { return Visible().Split('\n').Length * m_FontSize * m_LineSpacing; } }
		public virtual float minWidth { get { return 0; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public override void SetNativeSize() { rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight); }
		// One quad for every character of the text, tags and line breaks included, laid out left to right.
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// Alignment, wrapping, best fit and the font are ignored here, unlike Unity's text
			// generator.
			vh.Clear();
			var r = rectTransform.rect; Color32 c = color;
			float x = r.xMin, y = r.yMax;
			foreach (var ch in m_Text)
			{
				float w = ch == '\n' ? 0 : CharWidth(ch, m_FontSize);
				int s = vh.currentVertCount;
				vh.AddVert(new Vector3(x, y), c, new Vector2(0, 1)); vh.AddVert(new Vector3(x + w, y), c, new Vector2(1, 1));
				vh.AddVert(new Vector3(x + w, y - m_FontSize), c, new Vector2(1, 0)); vh.AddVert(new Vector3(x, y - m_FontSize), c, new Vector2(0, 0));
				vh.AddTriangle(s, s + 1, s + 2); vh.AddTriangle(s + 2, s + 3, s);
				if (ch == '\n') { x = r.xMin; y -= m_FontSize * m_LineSpacing; } else x += w;
			}
		}
	}

	[RequireComponent(typeof(RectTransform))]
	[ExecuteInEditMode]
	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		[NonSerialized] Graphic m_Graphic;
		protected Graphic graphic { get { if (m_Graphic == null) m_Graphic = GetComponent<Graphic>(); return m_Graphic; } }
		protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
		protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
		public virtual void ModifyMesh(Mesh mesh) { }
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
