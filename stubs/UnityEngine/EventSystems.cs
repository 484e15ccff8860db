// Part of the plain stand-in for the Unity engine: UIBehaviour, the event system, event data and handler interfaces (no raycasts: nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
		protected virtual void OnValidate() { }
		protected virtual void Reset() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnBeforeTransformParentChanged() { }
		protected virtual void OnTransformParentChanged() { }
		protected virtual void OnDidApplyAnimationProperties() { }
		protected virtual void OnCanvasGroupChanged() { }
		protected virtual void OnCanvasHierarchyChanged() { }
		public bool IsDestroyed() { return this == null; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual bool used { get { return m_Used; } }
		public virtual void Use() { m_Used = true; }
		public virtual void Reset() { m_Used = false; }
	}
	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		/// <summary>
		/// With no event system, this getter gives null and the selectedObject setter does nothing
		/// in this stub; Unity reads the event system directly, which fails with a
		/// NullReferenceException when it is null.
		/// </summary>
		public BaseInputModule currentInputModule { get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; } }
		public GameObject selectedObject { get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; } set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); } }
	}
	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = false; pointerId = -1; useDragThreshold = true; }
		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		GameObject m_PointerPress;
		public GameObject pointerPress { get { return m_PointerPress; } set { if (m_PointerPress == value) return; lastPress = m_PointerPress; m_PointerPress = value; } }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector3 worldPosition { get; set; }
		public Vector3 worldNormal { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public Camera enterEventCamera { get { return pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null; } }
		public Camera pressEventCamera { get { return pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null; } }
		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
		public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
	}

	public struct RaycastResult
	{
		GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
		public BaseRaycaster module;
		public float distance, index;
		public int depth, sortingLayer, sortingOrder;
		public Vector3 worldPosition, worldNormal;
		public Vector2 screenPosition;
		public bool isValid { get { return module != null && gameObject != null; } }
		public void Clear() { this = default(RaycastResult); }
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract Camera eventCamera { get; }
		public virtual int sortOrderPriority { get { return int.MinValue; } }
		public virtual int renderOrderPriority { get { return int.MinValue; } }
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
		public abstract void Process();
		public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual void UpdateModule() { }
		public virtual bool IsModuleSupported() { return true; }
	}
	public abstract class PointerInputModule : BaseInputModule { }
	/// <summary>
	/// Process does nothing in this stub, and EventSystem has no Update to call it, so no pointer,
	/// keyboard or touch events are sent and firstSelectedGameObject is never selected by the
	/// module; Unity's module processes input each frame and selects that object when it activates.
	/// </summary>
	public class StandaloneInputModule : PointerInputModule { public override void Process() { } }

	[DisallowMultipleComponent]
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		[NonSerialized] GameObject m_Selected;
		[SerializeField] GameObject m_FirstSelected;
		[SerializeField] bool m_sendNavigationEvents = true;
		[SerializeField] int m_DragThreshold = 5;
		public static EventSystem current
		{
			get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
			// The setter moves any value to the front, even one that never registered in OnEnable
			// or null; Unity logs an error for an unknown event system and leaves the order as it
			// is.
			set { s_Systems.Remove(value); s_Systems.Insert(0, value); }
		}
		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
		/// <summary>
		/// This stub gives the first BaseInputModule on the object, enabled or not; Unity gives the
		/// module it last activated, or null.
		/// </summary>
		public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }
		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get { return m_Selected; } }
		public GameObject lastSelectedGameObject { get; private set; }
		/// <summary>
		/// This stub always returns true; Unity reports whether the application has focus.
		/// </summary>
		public bool isFocused { get { return true; } }
		public bool alreadySelecting { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			// A nested selection made during a select or deselect callback is dropped silently
			// here; Unity logs an error before returning.
			if (alreadySelecting || selected == m_Selected) return;
			alreadySelecting = true;
			try
			{
				ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
				lastSelectedGameObject = m_Selected;
				m_Selected = selected;
				ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
			}
			finally { alreadySelecting = false; }
		}
		/// <summary>
		/// This stub never raycasts and only clears the list, so callers always get no hits; Unity
		/// fills it from every active raycaster, sorted.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
		/// <summary>
		/// This stub always returns false, with or without a pointer id; Unity asks the current
		/// input module.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		/// <summary>
		/// This stub's body is empty; Unity collects the BaseInputModule components on the object
		/// here.
		/// </summary>
		public void UpdateModules() { }
		protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if (!(data is T t)) throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
			return t;
		}
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
		public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

		static bool Usable(Component c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }
		// Calls the handler on every enabled component of the target that implements it.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			int n = 0;
			foreach (var c in target.GetComponents<Component>())
			{
				if (!(c is T h) || !Usable(c)) continue;
				n++;
				try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
			}
			return n > 0;
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (var t = root != null ? root.transform : null; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) { Execute(t.gameObject, eventData, callbackFunction); return t.gameObject; }
			return null;
		}
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			if (go == null) return false;
			foreach (var c in go.GetComponents<Component>()) if (c is T && Usable(c)) return true;
			return false;
		}
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root != null ? root.transform : null; t != null; t = t.parent) if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
	}
}
