// Part of the plain stand-in for the Unity engine: ScrollRect, InputField, Mask and the layout components (layout is not computed).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal(); void CalculateLayoutInputVertical();
		float minWidth { get; } float preferredWidth { get; } float flexibleWidth { get; }
		float minHeight { get; } float preferredHeight { get; } float flexibleHeight { get; }
		int layoutPriority { get; }
	}
	public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }
	public interface ILayoutIgnorer { bool ignoreLayout { get; } }

	[ExecuteInEditMode, DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement, ILayoutElement, ILayoutGroup
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField, Placeholder] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f, m_DecelerationRate = 0.135f, m_ScrollSensitivity = 1f;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;
		[SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility, m_VerticalScrollbarVisibility;
		[SerializeField] float m_HorizontalScrollbarSpacing, m_VerticalScrollbarSpacing;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Velocity, m_PrevPosition;
		[NonSerialized] bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
		public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
		public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }
		public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		Bounds ViewBounds() { var r = viewRect.rect; return new Bounds(r.center, r.size); }
		Bounds ContentBounds()
		{
			if (m_Content == null) return new Bounds();
			var c = new Vector3[4]; m_Content.GetWorldCorners(c);
			var v = viewRect; var b = new Bounds(v.InverseTransformPoint(c[0]), Vector3.zero);
			for (int i = 1; i < 4; i++) b.Encapsulate(v.InverseTransformPoint(c[i]));
			return b;
		}
		float GetNormalized(int axis)
		{
			var vb = ViewBounds(); var cb = ContentBounds();
			if (cb.size[axis] <= vb.size[axis] || Mathf.Approximately(cb.size[axis], vb.size[axis])) return vb.min[axis] > cb.min[axis] ? 1 : 0;
			return (vb.min[axis] - cb.min[axis]) / (cb.size[axis] - vb.size[axis]);
		}
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null) return;
			var vb = ViewBounds(); var cb = ContentBounds();
			float hidden = cb.size[axis] - vb.size[axis];
			float minPos = vb.min[axis] - value * hidden;
			var lp = m_Content.localPosition;
			float n = lp[axis] + minPos - cb.min[axis];
			if (Mathf.Abs(lp[axis] - n) > 0.01f) { lp[axis] = n; m_Content.localPosition = lp; var v = m_Velocity; v[axis] = 0; m_Velocity = v; ValueChanged(); }
		}
		public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); } }
		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalizedPosition(value, 1); } }
		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
			if (position != m_Content.anchoredPosition) { m_Content.anchoredPosition = position; ValueChanged(); }
		}
		void ValueChanged() { m_PrevPosition = m_Content.anchoredPosition; m_OnValueChanged.Invoke(normalizedPosition); }
		public virtual void StopMovement() { m_Velocity = Vector2.zero; }
		/// <summary>
		/// Unity springs Elastic content back using elasticity and keeps the scrollbars' value and
		/// size in step. This stub clamps every movement type except Unrestricted at once and never
		/// touches the scrollbars. Velocity here comes only from the velocity setter, because
		/// dragging never records one as Unity does.
		/// </summary>
		protected virtual void LateUpdate()
		{
			if (m_Content == null) return;
			// As in the engine, a content that something else moved since the last frame (the code, through its position) raises the event.
			if (m_Content.anchoredPosition != m_PrevPosition) ValueChanged();
			if (m_Dragging || m_Velocity == Vector2.zero) return;
			float dt = Time.unscaledDeltaTime;
			var p = m_Content.anchoredPosition + m_Velocity * dt;
			if (m_Inertia) { m_Velocity *= Mathf.Pow(m_DecelerationRate, dt); if (m_Velocity.magnitude < 1) m_Velocity = Vector2.zero; } else m_Velocity = Vector2.zero;
			SetContentAnchoredPosition(p);
			if (m_MovementType != MovementType.Unrestricted)
			{
				if (m_Horizontal) horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition);
				if (m_Vertical) verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition);
			}
		}
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive()) m_Dragging = true; }
		/// <summary>
		/// Adds the pointer delta straight to the position. Unity instead tracks the drag from its
		/// start point and lets Elastic content stretch past the edge.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || m_Content == null) return;
			SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
		/// <summary>
		/// Adds scrollDelta unchanged. Unity negates its y part first, so a wheel turn moves the
		/// content the opposite way here.
		/// </summary>
		public virtual void OnScroll(PointerEventData data) { if (m_Content != null) SetContentAnchoredPosition(m_Content.anchoredPosition + data.scrollDelta * m_ScrollSensitivity); }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return -1; } }
		public virtual float preferredWidth { get { return -1; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return -1; } }
		public virtual float preferredHeight { get { return -1; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return -1; } }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[SerializeField, Placeholder] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] InputType m_InputType;
		[SerializeField] CharacterValidation m_CharacterValidation;
		[SerializeField] LineType m_LineType;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] bool m_ReadOnly;
		[NonSerialized] bool m_Focused;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		/// <summary>
		/// This is a plain field here. Unity's setter also adjusts line type, input type, keyboard
		/// type and character validation to suit the content type.
		/// </summary>
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
		public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public bool shouldHideMobileInput { get; set; }
		public OnValidateInput onValidateInput { get; set; }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return m_Focused; } }
		public int caretPosition { get; set; }
		public string text
		{
			get { return m_Text; }
			// Only truncation and the password mask apply here. characterValidation and
			// onValidateInput are ignored, though Unity applies them to text set this way.
			set
			{
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (m_Text == v) return;
				m_Text = v;
				if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', v.Length) : v;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
		public void ActivateInputField() { m_Focused = true; }
		public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; m_OnEndEdit.Invoke(m_Text); }
		public void ForceLabelUpdate() { }
		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { DeactivateInputField(); }
		/// <summary>
		/// Empty, so keyboard input never edits the text. In Unity this handler processes key
		/// presses while the field is focused.
		/// </summary>
		public virtual void OnUpdateSelected(BaseEventData eventData) { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	[ExecuteInEditMode, RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
	public class Mask : UIBehaviour, IMaterialModifier
	{
		[SerializeField] bool m_ShowMaskGraphic = true;
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera); }
		/// <summary>
		/// Returns the material unchanged, where Unity returns a stencil material that clips the
		/// children, so nothing is masked here.
		/// </summary>
		public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
	}
	[RequireComponent(typeof(RectTransform)), ExecuteInEditMode]
	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
		[SerializeField] int m_LayoutPriority = 1;
		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
		public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		/// <summary>
		/// Does nothing here; Unity marks the layout for rebuild.
		/// </summary>
		protected void SetDirty() { }
	}


	[DisallowMultipleComponent, ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
		protected RectTransform rectTransform { get { return (RectTransform)transform; } }
		protected List<RectTransform> rectChildren
		{
			get
			{
				var l = new List<RectTransform>();
				foreach (Transform t in transform)
					if (t.gameObject.activeInHierarchy && t is RectTransform rt) { var ig = t.GetComponent<ILayoutIgnorer>(); if (ig == null || !ig.ignoreLayout) l.Add(rt); }
				return l;
			}
		}
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		/// <summary>
		/// These are fixed values here. Unity's layout groups work out sizes from their children
		/// and place the children in SetLayoutHorizontal and SetLayoutVertical, which do nothing in
		/// this stub.
		/// </summary>
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return 0; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return 0; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		protected void SetDirty() { }
		protected override void OnRectTransformDimensionsChange() { }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth = true, m_ChildControlHeight = true;
		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
	}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
