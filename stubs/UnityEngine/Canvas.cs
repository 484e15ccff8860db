// Part of the plain stand-in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility (point-in-rect maths).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

	[RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
	public sealed class Canvas : Behaviour
	{
		public static event Action willRenderCanvases;
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public bool pixelPerfect { get; set; }
		public bool overrideSorting { get; set; }
		public bool overridePixelPerfect { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which gives the order the canvas is drawn in.
		/// </summary>
		public int renderOrder { get { return 0; } }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
		public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var x = t.GetComponent<Canvas>(); if (x != null) c = x; } return c; } }
		/// <summary>
		/// Always the whole screen here, whatever the render mode or camera, where Unity gives the
		/// pixel rect the canvas actually draws into.
		/// </summary>
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public static void ForceUpdateCanvases() { willRenderCanvases?.Invoke(); Graphic.RebuildDirty(); }
		public static Material GetDefaultCanvasMaterial() { return Graphic.defaultGraphicMaterial; }
	}
	[Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

	public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		Material m_Material;
		Texture m_Texture;
		[NonSerialized] Mesh m_Mesh;
		public bool cull { get; set; }
		/// <summary>
		/// hasMoved is always false and absoluteDepth always -1 in this stub, where Unity reports
		/// the renderer's actual movement and depth.
		/// </summary>
		public bool hasMoved { get { return false; } }
		public int absoluteDepth { get { return -1; } }
		public int materialCount { get; set; } = 1;
		public bool cullTransparentMesh { get; set; }
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
		public void SetMaterial(Material material, Texture texture) { m_Material = material; m_Texture = texture; }
		/// <summary>
		/// The index is ignored: one material is kept for every slot, where Unity keeps one per
		/// index up to materialCount.
		/// </summary>
		public void SetMaterial(Material material, int index) { m_Material = material; }
		public Material GetMaterial() { return m_Material; }
		public Material GetMaterial(int index) { return m_Material; }
		public void SetTexture(Texture texture) { m_Texture = texture; }
		public void SetMesh(Mesh mesh) { m_Mesh = mesh; }
		public void Clear() { m_Mesh = null; }
		/// <summary>
		/// Clipping is not applied in this stub, while Unity clips the rendered mesh to the rect.
		/// </summary>
		public void EnableRectClipping(Rect rect) { }
		public void DisableRectClipping() { }
	}

	public sealed class RectTransformUtility
	{
		RectTransformUtility() { }
		// The point where the ray through the screen point meets the rect's plane, in world space.
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector2.zero;
			var plane = rect.position; var normal = rect.rotation * Vector3.back;
			Vector3 origin, dir;
			if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, plane.z - 100f); dir = Vector3.forward; }
			else { var ray = cam.ScreenPointToRay(screenPoint); origin = ray.origin; dir = ray.direction; }
			float denom = Vector3.Dot(dir, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float t = Vector3.Dot(plane - origin, normal) / denom;
			if (t < 0) return false;
			worldPoint = origin + dir * t;
			return true;
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
			localPoint = rect.InverseTransformPoint(w);
			return true;
		}
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var l) && rect.rect.Contains(l);
		}
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint); }
		/// <summary>
		/// Returns the point unchanged, where Unity snaps it to pixels when the canvas is pixel
		/// perfect.
		/// </summary>
		public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			var c = new Vector3[4]; var rt = child as RectTransform; if (rt == null) return new Bounds();
			rt.GetWorldCorners(c); var b = new Bounds(root.InverseTransformPoint(c[0]), Vector3.zero);
			for (int i = 1; i < 4; i++) b.Encapsulate(root.InverseTransformPoint(c[i]));
			return b;
		}
		public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}

namespace UnityEngine.Sprites
{
	public static class DataUtility
	{
		public static Vector4 GetInnerUV(Sprite sprite)
		{
			var o = GetOuterUV(sprite); var b = sprite.border; var t = sprite.texture;
			float w = t != null ? Math.Max(1, t.width) : 1, h = t != null ? Math.Max(1, t.height) : 1;
			return new Vector4(o.x + b.x / w, o.y + b.y / h, o.z - b.z / w, o.w - b.w / h);
		}
		public static Vector4 GetOuterUV(Sprite sprite)
		{
			var t = sprite.texture; var r = sprite.textureRect;
			float w = t != null ? Math.Max(1, t.width) : 1, h = t != null ? Math.Max(1, t.height) : 1;
			return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
		}
		/// <summary>
		/// Always zero here, unlike Unity, which gives the sprite's padding.
		/// </summary>
		public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }
		public static Vector2 GetMinSize(Sprite sprite) { return new Vector2(sprite.border.x + sprite.border.z, sprite.border.y + sprite.border.w); }
	}
}
