// Stand-in for the Unity engine: UnityEngine.EventSystems — the event handler interfaces, event
// data, EventSystem, UIBehaviour, raycaster bases and EventTrigger — plus UIInput, the helper a host
// calls to deliver pointer events to UI objects the way Unity's StandaloneInputModule does.
// There is no UI raycasting here: the host says which object is under the pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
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
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() { m_Used = false; }
        public virtual void Use() { m_Used = true; }
        public virtual bool used { get { return m_Used; } }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule { get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; } }
        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int index, depth, sortingLayer, sortingOrder;
        public Vector3 worldPosition, worldNormal;
        public Vector2 screenPosition;
        public bool isValid { get { return gameObject != null; } }
        public void Clear() { this = new RaycastResult(); }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        GameObject m_PointerPress;
        public GameObject pointerEnter;
        public GameObject rawPointerPress;
        public GameObject pointerDrag;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick;
        public int pointerId = -1;
        public Vector2 position, delta, pressPosition, scrollDelta;
        public float clickTime;
        public int clickCount;
        public bool useDragThreshold = true;
        public bool dragging;
        public InputButton button = InputButton.Left;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject lastPress { get; private set; }
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set { if (m_PointerPress == value) return; lastPress = m_PointerPress; m_PointerPress = value; }
        }
        public Camera enterEventCamera { get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; } }
        public Camera pressEventCamera { get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; } }
        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>eligibleForClick</b>: " + eligibleForClick +
                   "\n<b>pointerEnter</b>: " + pointerEnter + "\n<b>pointerPress</b>: " + pointerPress + "\n<b>pointerDrag</b>: " + pointerDrag +
                   "\n<b>Dragging</b>: " + dragging;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    /// <summary>Base of the UI components (Unity's UIBehaviour); the messages are here so subclasses can override them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
        internal override void OnCloned(Object original) { CloneMap.Fix(this, (Component)original); }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;
        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;

        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
            set { int i = systems.IndexOf(value); if (i >= 0) { systems.RemoveAt(i); systems.Insert(0, value); } }
        }
        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }
        public bool isFocused { get { return true; } }
        public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

        /// <summary>No UI raycasting here: answers UIInput.pointerOverGameObject, which a host sets.</summary>
        public bool IsPointerOverGameObject() { return UIInput.pointerOverGameObject; }
        public bool IsPointerOverGameObject(int pointerId) { return UIInput.pointerOverGameObject; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected) { m_SelectionGuard = false; return; }
            UIInput.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
            m_CurrentSelected = selected;
            UIInput.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            m_SelectionGuard = false;
        }

        protected override void OnEnable() { systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }
        protected override void Start() { if (m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected); }
        public override string ToString() { return "<b>Selected:</b>" + currentSelectedGameObject; }
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }
        /// <summary>No UI raycasting here: finds nothing.</summary>
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    /// <summary>Intercepts every event on its object and runs the entries registered for it.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,
        IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        internal override void OnCloned(Object original) { CloneMap.Fix(this, (Component)original); }
        public List<Entry> triggers { get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; } set { m_Delegates = value; } }
        [Obsolete("Please use triggers instead")] public List<Entry> delegates { get { return triggers; } set { triggers = value; } }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            var list = triggers;
            for (int i = 0, imax = list.Count; i < imax && i < list.Count; ++i)
            {
                Entry ent = list[i];
                if (ent.eventID == id && ent.callback != null) ent.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Execute(EventTriggerType.InitializePotentialDrag, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
        public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
        public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }
    }

    /// <summary>
    /// What a host calls to deliver pointer input to UI objects, as Unity's StandaloneInputModule does for
    /// the mouse (one pointer, left button). The host names the object under the pointer (`go`; null for
    /// none), since nothing here raycasts the UI. An object that is inactive, under a disabled Canvas or
    /// under a CanvasGroup that doesn't block raycasts counts as nothing under the pointer. Events go to
    /// every active and enabled component implementing the handler, on the object or on the first parent
    /// that has one (ExecuteEvents.ExecuteHierarchy); exceptions from handlers are logged and reported
    /// (PlayerLoop.Report) as Unity logs them. Works whether or not the scene has an EventSystem.
    /// Typical use: Click(go) for a tap; PointerDown, Drag..., PointerUp for a drag (a ScrollRect scrolls).
    /// </summary>
    public static class UIInput
    {
        /// <summary>What EventSystem.IsPointerOverGameObject answers.</summary>
        public static bool pointerOverGameObject;
        /// <summary>Seconds between presses on the same object that count as one multi-click.</summary>
        public static float doubleClickTime = 0.3f;

        static PointerEventData data;
        static bool pressing;

        /// <summary>The mouse pointer's event data (position, pointerPress, pointerDrag, dragging, hovered...).</summary>
        public static PointerEventData pointer { get { if (data == null) data = new PointerEventData(EventSystem.current); return data; } }
        /// <summary>True between PointerDown and PointerUp.</summary>
        public static bool isPressed { get { return pressing; } }
        /// <summary>Forgets the pointer state (hover, press, drag) without sending events.</summary>
        public static void Reset() { data = null; pressing = false; pointerOverGameObject = false; }

        public static bool IsRaycastable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool groupsChecked = false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Canvas c in t.GetComponents<Canvas>()) if (!c.enabled) return false;
                if (groupsChecked) continue;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) groupsChecked = true;
                }
            }
            return true;
        }

        static GameObject Target(GameObject go) { return IsRaycastable(go) ? go : null; }
        static void Aim(PointerEventData p, GameObject go, Vector2 pos)
        {
            p.delta = pos - p.position;
            p.position = pos;
            p.scrollDelta = Vector2.zero;
            p.pointerCurrentRaycast = go == null ? new RaycastResult() : new RaycastResult
            {
                gameObject = go, module = FindRaycaster(go), screenPosition = pos, worldPosition = go.transform.position
            };
        }
        static BaseRaycaster FindRaycaster(GameObject go)
        {
            BaseRaycaster found = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var r = t.GetComponent<BaseRaycaster>();
                if (r != null) found = r;
                if (t.GetComponent<Canvas>() != null && found != null) break;
            }
            return found;
        }

        /// <summary>The pointer moved to pos over go: sends exit/enter, and while pressed does the drag
        /// (OnBeginDrag once it moved past EventSystem.pixelDragThreshold, then OnDrag).</summary>
        public static bool Move(GameObject go, Vector2 pos) { return MoveInternal(go, pos, false); }

        /// <summary>Presses the pointer at pos over go: OnPointerDown (else the click handler becomes the
        /// press target), finds the drag target and sends it OnInitializePotentialDrag. A press still
        /// held is released first. True if anything takes the press or the drag.</summary>
        public static bool PointerDown(GameObject go, Vector2 pos)
        {
            if (pressing) PointerUp(pointer.pointerCurrentRaycast.gameObject, pointer.position);
            go = Target(go);
            PointerEventData p = pointer;
            Aim(p, go, pos);
            HandleEnterExit(p, go);
            p.delta = Vector2.zero;
            p.dragging = false;
            p.useDragThreshold = true;
            p.eligibleForClick = true;
            p.pressPosition = pos;
            p.pointerPressRaycast = p.pointerCurrentRaycast;
            p.button = PointerEventData.InputButton.Left;
            pressing = true;

            EventSystem es = EventSystem.current;
            if (es != null && GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, p);

            GameObject newPressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(p));
            if (newPressed == null) newPressed = GetEventHandler<IPointerClickHandler>(go);
            float time = Time.unscaledTime;
            if (newPressed != null && newPressed == p.lastPress && time - p.clickTime < doubleClickTime) ++p.clickCount;
            else p.clickCount = 1;
            p.clickTime = time;
            p.pointerPress = newPressed;
            p.rawPointerPress = go;
            p.pointerDrag = GetEventHandler<IDragHandler>(go);
            if (p.pointerDrag != null) Execute<IInitializePotentialDragHandler>(p.pointerDrag, h => h.OnInitializePotentialDrag(p));
            return newPressed != null || p.pointerDrag != null;
        }

        /// <summary>Begins the drag of the held press now (pressing at pos over go first if nothing is held),
        /// without waiting for the drag threshold. True if something is being dragged.</summary>
        public static bool BeginDrag(GameObject go, Vector2 pos)
        {
            if (!pressing) PointerDown(go, pos);
            PointerEventData p = pointer;
            Aim(p, Target(go), pos);
            HandleEnterExit(p, p.pointerCurrentRaycast.gameObject);
            StartDrag(p);
            return p.dragging;
        }

        /// <summary>Moves the held pointer to pos over go and drags: if the drag hasn't begun it begins at
        /// once where the pointer was (pressing over go at pos first if nothing is held), then the pointer
        /// moves and OnDrag is sent. True if something is dragged.</summary>
        public static bool Drag(GameObject go, Vector2 pos)
        {
            if (!pressing) PointerDown(go, pos);
            if (!pointer.dragging) StartDrag(pointer);
            return MoveInternal(go, pos, true);
        }

        /// <summary>Ends the drag (OnEndDrag to the dragged object) without releasing the press.</summary>
        public static bool EndDrag(GameObject go, Vector2 pos)
        {
            PointerEventData p = pointer;
            if (!p.dragging || p.pointerDrag == null) return false;
            Aim(p, Target(go), pos);
            Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            p.dragging = false;
            p.pointerDrag = null;
            return true;
        }

        /// <summary>Releases the press at pos over go: OnPointerUp to the pressed object, OnPointerClick if
        /// released over the object that took the press (and no drag took it away), else OnDrop on go when
        /// dragging, then OnEndDrag. True if a click was delivered. Does nothing when nothing is pressed.</summary>
        public static bool PointerUp(GameObject go, Vector2 pos)
        {
            if (!pressing) return false;
            go = Target(go);
            PointerEventData p = pointer;
            Aim(p, go, pos);
            pressing = false;
            Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
            GameObject upHandler = GetEventHandler<IPointerClickHandler>(go);
            bool clicked = false;
            if (p.pointerPress != null && p.pointerPress == upHandler && p.eligibleForClick)
                clicked = Execute<IPointerClickHandler>(p.pointerPress, h => h.OnPointerClick(p));
            else if (p.pointerDrag != null && p.dragging)
                ExecuteHierarchy<IDropHandler>(go, h => h.OnDrop(p));
            p.eligibleForClick = false;
            p.pointerPress = null;
            p.rawPointerPress = null;
            if (p.pointerDrag != null && p.dragging) Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            p.dragging = false;
            p.pointerDrag = null;
            if (go != p.pointerEnter) { HandleEnterExit(p, null); HandleEnterExit(p, go); }
            return clicked;
        }

        /// <summary>A tap: PointerDown then PointerUp at the same place. A Button's onClick runs when it is
        /// active, enabled and interactable. True if a click was delivered.</summary>
        public static bool Click(GameObject go, Vector2 pos) { PointerDown(go, pos); return PointerUp(go, pos); }
        public static bool Click(GameObject go) { return Click(go, go != null ? (Vector2)go.transform.position : Vector2.zero); }

        /// <summary>Press over go at from, drag in steps to to, release: a swipe.</summary>
        public static void Swipe(GameObject go, Vector2 from, Vector2 to, int steps)
        {
            PointerDown(go, from);
            steps = Math.Max(1, steps);
            for (int i = 1; i <= steps; i++) Drag(go, Vector2.LerpUnclamped(from, to, i / (float)steps));
            PointerUp(go, to);
        }

        /// <summary>A mouse wheel turn over go: OnScroll to go or its first parent handling it.</summary>
        public static bool Scroll(GameObject go, Vector2 scrollDelta)
        {
            go = Target(go);
            PointerEventData p = pointer;
            Aim(p, go, p.position);
            p.scrollDelta = scrollDelta;
            return ExecuteHierarchy<IScrollHandler>(go, h => h.OnScroll(p)) != null;
        }

        /// <summary>Types text into an InputField as a user does: focuses it, replaces its text one character
        /// at a time (onValueChanged for each), then, when submit is true, ends the edit (onEndEdit).</summary>
        public static bool TypeText(InputField field, string text, bool submit = true)
        {
            if (field == null || !field.IsActive() || !field.IsInteractable() || field.readOnly) return false;
            field.ActivateInputField();
            field.TypeCharacters(text ?? "");
            if (submit) field.DeactivateInputField();
            return true;
        }

        static bool MoveInternal(GameObject go, Vector2 pos, bool forceDrag)
        {
            go = Target(go);
            PointerEventData p = pointer;
            Aim(p, go, pos);
            HandleEnterExit(p, go);
            if (!pressing || p.pointerDrag == null) return false;
            if (!p.dragging && (forceDrag || ShouldStartDrag(p))) StartDrag(p);
            if (p.dragging) Execute<IDragHandler>(p.pointerDrag, h => h.OnDrag(p));
            return p.dragging;
        }
        static bool ShouldStartDrag(PointerEventData p)
        {
            if (!p.useDragThreshold) return true;
            float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
            return (p.pressPosition - p.position).sqrMagnitude >= threshold * threshold;
        }
        static void StartDrag(PointerEventData p)
        {
            if (p.pointerDrag == null) return;
            if (!p.dragging)
            {
                Execute<IBeginDragHandler>(p.pointerDrag, h => h.OnBeginDrag(p));
                p.dragging = true;
            }
            if (p.pointerPress != p.pointerDrag)
            {
                Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
                p.eligibleForClick = false;
                p.pointerPress = null;
                p.rawPointerPress = null;
            }
        }

        static void HandleEnterExit(PointerEventData p, GameObject newEnter)
        {
            if (newEnter == null || p.pointerEnter == null)
            {
                foreach (GameObject h in p.hovered.ToArray()) Execute<IPointerExitHandler>(h, x => x.OnPointerExit(p));
                p.hovered.Clear();
                if (newEnter == null) { p.pointerEnter = null; return; }
            }
            if (p.pointerEnter == newEnter) return;
            GameObject common = CommonRoot(p.pointerEnter, newEnter);
            if (p.pointerEnter != null)
            {
                for (Transform t = p.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (common != null && common.transform == t) break;
                    Execute<IPointerExitHandler>(t.gameObject, x => x.OnPointerExit(p));
                    p.hovered.Remove(t.gameObject);
                }
            }
            p.pointerEnter = newEnter;
            for (Transform t = newEnter.transform; t != null && t.gameObject != common; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, x => x.OnPointerEnter(p));
                p.hovered.Add(t.gameObject);
            }
        }
        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (Transform t1 = a.transform; t1 != null; t1 = t1.parent)
                for (Transform t2 = b.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        // ---- Unity's ExecuteEvents ----
        static bool ShouldSend<T>(Component c) where T : IEventSystemHandler
        {
            if (!(c is T)) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }
        /// <summary>Calls f on every active and enabled component of go implementing T. True if there was one.</summary>
        internal static bool Execute<T>(GameObject go, Action<T> f) where T : IEventSystemHandler
        {
            if (go == null) return false;
            var handlers = new List<Component>();
            foreach (Component c in go.GetComponents<Component>()) if (ShouldSend<T>(c)) handlers.Add(c);
            foreach (Component c in handlers)
            {
                try { f((T)(object)c); }
                catch (Exception e) { PlayerLoop.Report(e); }
            }
            return handlers.Count > 0;
        }
        /// <summary>Execute on root, else on its parents in turn; returns the object that handled it.</summary>
        internal static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> f) where T : IEventSystemHandler
        {
            if (root == null) return null;
            var chain = new List<GameObject>();
            for (Transform t = root.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (GameObject go in chain) if (Execute(go, f)) return go;
            return null;
        }
        internal static bool CanHandle<T>(GameObject go) where T : IEventSystemHandler
        {
            if (go == null) return false;
            foreach (Component c in go.GetComponents<Component>()) if (ShouldSend<T>(c)) return true;
            return false;
        }
        /// <summary>The object that would handle T for root: root or its first parent with a handler.</summary>
        internal static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            for (Transform t = root.transform; t != null; t = t.parent) if (CanHandle<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}
