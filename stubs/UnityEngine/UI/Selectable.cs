// Part of the plain stand-in for the Unity engine: selectables (Button, Toggle, Slider, Scrollbar) with their events and state colours.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_DisabledColor;
		[SerializeField] float m_ColorMultiplier, m_FadeDuration;
		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }
		public static ColorBlock defaultColorBlock
		{
			get { return new ColorBlock { m_NormalColor = new Color32(255, 255, 255, 255), m_HighlightedColor = new Color32(245, 245, 245, 255), m_PressedColor = new Color32(200, 200, 200, 255), m_DisabledColor = new Color32(200, 200, 200, 128), m_ColorMultiplier = 1f, m_FadeDuration = 0.1f }; }
		}
	}
	[Serializable]
	public struct SpriteState
	{
		[SerializeField] Sprite m_HighlightedSprite, m_PressedSprite, m_DisabledSprite;
		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}
	[Serializable]
	public class AnimationTriggers
	{
		[SerializeField] string m_NormalTrigger = "Normal", m_HighlightedTrigger = "Highlighted", m_PressedTrigger = "Pressed", m_DisabledTrigger = "Disabled";
		public string normalTrigger { get { return m_NormalTrigger; } set { m_NormalTrigger = value; } }
		public string highlightedTrigger { get { return m_HighlightedTrigger; } set { m_HighlightedTrigger = value; } }
		public string pressedTrigger { get { return m_PressedTrigger; } set { m_PressedTrigger = value; } }
		public string disabledTrigger { get { return m_DisabledTrigger; } set { m_DisabledTrigger = value; } }
	}
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		[SerializeField] Mode m_Mode;
		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
	}

	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Disabled = 3 }

		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[NonSerialized] bool m_GroupsAllowInteraction = true;
		[NonSerialized] SelectionState m_CurrentSelectionState;
		[NonSerialized] bool isPointerInside, isPointerDown, hasSelection;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; OnSetProperty(); } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
		public bool interactable { get { return m_Interactable; } set { if (m_Interactable == value) return; m_Interactable = value; if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null); OnSetProperty(); } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }
		protected SelectionState currentSelectionState { get { return m_CurrentSelectionState; } }

		protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
		protected override void OnCanvasGroupChanged()
		{
			bool allow = true;
			for (var t = transform; t != null; t = t.parent)
			{
				var g = (CanvasGroup)t.m_GameObject.Strict(typeof(CanvasGroup));
				if (g != null && g.enabled) { if (!g.interactable) { allow = false; break; } if (g.ignoreParentGroups) break; }
			}
			if (allow != m_GroupsAllowInteraction) { m_GroupsAllowInteraction = allow; OnSetProperty(); }
		}
		public virtual bool IsInteractable() { OnCanvasGroupChanged(); return m_GroupsAllowInteraction && m_Interactable; }
		protected override void OnDidApplyAnimationProperties() { OnSetProperty(); }
		protected override void OnEnable() { base.OnEnable(); isPointerDown = false; DoStateTransition(currentSelectionState, true); }
		protected override void OnDisable() { InstantClearState(); base.OnDisable(); }
		void OnSetProperty() { DoStateTransition(currentSelectionState, false); }
		protected virtual void InstantClearState()
		{
			isPointerInside = false; isPointerDown = false; hasSelection = false;
			switch (m_Transition)
			{
				case Transition.ColorTint: StartColorTween(Color.white, true); break;
				case Transition.SpriteSwap: DoSpriteSwap(null); break;
			}
		}
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			m_CurrentSelectionState = state;
			if (!gameObject.activeInHierarchy) return;
			Color tint; Sprite sprite;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; break;
				default: tint = m_Colors.normalColor; sprite = null; break;
			}
			// Animation transitions do nothing here, where Unity sets the state's trigger on the
			// Animator.
			switch (m_Transition)
			{
				case Transition.ColorTint: StartColorTween(tint * m_Colors.colorMultiplier, instant); break;
				case Transition.SpriteSwap: DoSpriteSwap(sprite); break;
			}
		}
		void StartColorTween(Color c, bool instant) { if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(c, instant ? 0f : m_Colors.fadeDuration, true, true); }
		void DoSpriteSwap(Sprite s) { if (image != null) image.overrideSprite = s; }
		protected void UpdateSelectionState(BaseEventData eventData)
		{
			if (!IsInteractable()) { m_CurrentSelectionState = SelectionState.Disabled; return; }
			m_CurrentSelectionState = isPointerDown && isPointerInside ? SelectionState.Pressed : isPointerInside || hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
		}
		void Evaluate(BaseEventData eventData) { UpdateSelectionState(eventData); DoStateTransition(m_CurrentSelectionState, false); }
		protected bool IsHighlighted(BaseEventData eventData) { return IsActive() && IsInteractable() && (isPointerInside || hasSelection) && !isPointerDown; }
		protected bool IsPressed(BaseEventData eventData) { return IsPressed(); }
		protected bool IsPressed() { return IsActive() && isPointerInside && isPointerDown; }
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true; Evaluate(eventData);
		}
		public virtual void OnPointerUp(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; isPointerDown = false; Evaluate(eventData); }
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; Evaluate(eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; Evaluate(eventData); }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; Evaluate(eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; Evaluate(eventData); }
		/// <summary>
		/// Empty, unlike Unity, which moves the selection to a neighbouring selectable.
		/// </summary>
		public virtual void OnMove(AxisEventData eventData) { }
		public virtual void Select() { if (EventSystem.current != null && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject); }
		/// <summary>
		/// Each of these returns the stored neighbour whatever the navigation mode. Unity does that
		/// only in Explicit mode, searches for the nearest selectable in that direction otherwise,
		/// and returns null for None.
		/// </summary>
		public Selectable FindSelectableOnUp() { return m_Navigation.selectOnUp; }
		public Selectable FindSelectableOnDown() { return m_Navigation.selectOnDown; }
		public Selectable FindSelectableOnLeft() { return m_Navigation.selectOnLeft; }
		public Selectable FindSelectableOnRight() { return m_Navigation.selectOnRight; }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		void Press() { if (!IsActive() || !IsInteractable()) return; m_OnClick.Invoke(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; Press(); }
		/// <summary>
		/// The Pressed tint stays here. Unity fades back to the current state after the fade
		/// duration.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData) { Press(); if (!IsActive() || !IsInteractable()) return; DoStateTransition(SelectionState.Pressed, false); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
	{
		public enum ToggleTransition { None = 0, Fade = 1 }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); PlayEffect(true); } }
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		protected override void OnEnable() { base.OnEnable(); SetToggleGroup(m_Group, false); PlayEffect(true); }
		protected override void OnDisable() { SetToggleGroup(null, false); base.OnDisable(); }
		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMemberValue) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}
		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this, sendCallback); }
			}
			PlayEffect(toggleTransition == ToggleTransition.None);
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}
		void PlayEffect(bool instant) { if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true); }
		void InternalToggle() { if (!IsActive() || !IsInteractable()) return; isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; InternalToggle(); }
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	/// <summary>
	/// When allowSwitchOff is false and no toggle is on, Unity turns one on as the group starts;
	/// this stub never does.
	/// </summary>
	[DisallowMultipleComponent]
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
		/// <summary>
		/// Nothing checks that the toggle belongs to this group, unlike Unity, which throws
		/// ArgumentException for one that is not registered.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (var t in m_Toggles.ToArray()) if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
		}
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t.isOn); }
		public void SetAllTogglesOff() { bool old = m_AllowSwitchOff; m_AllowSwitchOff = true; foreach (var t in m_Toggles.ToArray()) t.isOn = false; m_AllowSwitchOff = old; }
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField, Placeholder] RectTransform m_FillRect;
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue = 0f, m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public void SetValueWithoutNotify(float input) { Set(input, false); }
		float ClampValue(float input) { float v = Mathf.Clamp(input, minValue, maxValue); return m_WholeNumbers ? Mathf.Round(v) : v; }
		protected virtual void Set(float input, bool sendCallback = true)
		{
			float v = ClampValue(input);
			if (m_Value == v) return;
			m_Value = v;
			UpdateVisuals();
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
		protected override void OnEnable() { base.OnEnable(); Set(m_Value, false); UpdateVisuals(); }
		/// <summary>
		/// Only the fill's anchors follow the value and handleRect is never positioned, unlike
		/// Unity, which anchors the handle at the value as well.
		/// </summary>
		void UpdateVisuals()
		{
			if (m_FillRect == null) return;
			bool vertical = m_Direction == Direction.BottomToTop || m_Direction == Direction.TopToBottom;
			bool reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
			int axis = vertical ? 1 : 0;
			Vector2 amin = Vector2.zero, amax = Vector2.one;
			if (reverse) amin[axis] = 1 - normalizedValue; else amax[axis] = normalizedValue;
			m_FillRect.anchorMin = amin; m_FillRect.anchorMax = amax;
		}
		/// <summary>
		/// Empty: dragging never changes the value here, whereas Unity sets it from the pointer
		/// position.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[Range(0f, 1f), SerializeField] float m_Value, m_Size = 0.2f;
		[Range(0f, 11f), SerializeField] int m_NumberOfSteps;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float value
		{
			get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
			set { Set(value); }
		}
		public void SetValueWithoutNotify(float input) { Set(input, false); }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		void Set(float input, bool sendCallback = true)
		{
			float old = m_Value; m_Value = Mathf.Clamp01(input);
			if (old == m_Value) return;
			if (sendCallback) m_OnValueChanged.Invoke(value);
		}
		/// <summary>
		/// Dragging does nothing, and the handle is never moved or resized by value and size,
		/// unlike Unity.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}
}
