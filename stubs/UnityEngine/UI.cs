// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.UI
// (Graphic, Image, Text, Selectable, Button, Toggle, InputField, ScrollRect, the horizontal,
// vertical and grid layout groups, LayoutUtility, LayoutRebuilder, ContentSizeFitter), plus Canvas,
// CanvasGroup, CanvasRenderer and RectTransformUtility in UnityEngine.
// Nothing is drawn and no pointer reaches the UI; state, button events, layout and scrolling are
// real. Positions of UI children use Unity's meaning of anchoredPosition (relative to the anchors),
// which the layout and ScrollRect code here computes itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    /// <summary>
    /// Script-side listener lists, canvas placement, interactability checks, scrolling and layout,
    /// with no rendering or input behind them. Events call a snapshot of their script listeners and
    /// skip any listener whose UnityEngine.Object target has been destroyed. Cloned UI components
    /// get their own event and RectOffset instances through a reflective pass over their
    /// UnityEngine fields. Layout groups are both layout elements and controllers, so in one
    /// rebuild a group measures its children, reports its totals to its own parent, and then places
    /// those children. A grid's row count reads the width its parent set in the horizontal pass.
    /// ScrollRect turns content bounds in view space into normalized positions and elastic motion.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The listeners added from script (AddListener); Inspector-wired ones aren't modelled.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            m_Calls.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        static bool AllowInvoke(Delegate d)
        {
            object target = d.Target;
            if (target == null) return true;
            Object uo = target as Object;
            return ReferenceEquals(uo, null) || uo != null;
        }
        /// <summary>The listeners to call: those added before the call, less those on destroyed objects.</summary>
        protected Delegate[] PrepareInvoke() { return m_Calls.Where(AllowInvoke).ToArray(); }
    }

    /// <summary>After Instantiate: the engine shares UnityEngine reference-type field values between the
    /// original and the copy; UI components call Fix from OnCloned to give the copy its own events
    /// (without the listeners added from script, as in Unity) and RectOffsets, as Unity's serializer
    /// copies them by value.</summary>
    internal static class CloneMap
    {
        internal static void Fix(Component copy, Component original)
        {
            for (Type t = copy.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsStatic) continue;
                    object v = f.GetValue(copy);
                    if (v == null || v != f.GetValue(original)) continue;
                    if (v is UnityEventBase) f.SetValue(copy, Activator.CreateInstance(v.GetType(), true));
                    else if (v is RectOffset ro) f.SetValue(copy, new RectOffset(ro.left, ro.right, ro.top, ro.bottom));
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in PrepareInvoke()) ((UnityAction)d)(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in PrepareInvoke()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class CanvasRenderer : Component { }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; Drive(); } }
        public bool isRootCanvas { get { for (Transform t = transform.parent; t != null; t = t.parent) if (t.GetComponent<Canvas>() != null) return false; return true; } }

        internal override void OnActiveChanged(bool activeAndEnabled) { if (activeAndEnabled) Drive(); }

        /// <summary>As Unity does for a root screen-space canvas without a camera: its RectTransform covers
        /// the screen, one canvas unit a pixel, so world space is screen pixels.</summary>
        internal void Drive()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            rt.rotation = Quaternion.identity;
            rt.localScale = Vector3.one;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        // ---- Unity's meaning of anchoredPosition (Core's RectTransform keeps it as localPosition) ----
        /// <summary>A point in rt's local space (origin at its pivot) in its parent's, placed by the anchors.</summary>
        internal static Vector2 PointToParent(RectTransform rt, Vector2 p)
        {
            RectTransform parent = rt.parent as RectTransform;
            Rect pr = parent != null ? parent.rect : new Rect(0f, 0f, Screen.width, Screen.height);
            Vector2 a = new Vector2(rt.anchorMin.x + (rt.anchorMax.x - rt.anchorMin.x) * rt.pivot.x, rt.anchorMin.y + (rt.anchorMax.y - rt.anchorMin.y) * rt.pivot.y);
            Vector2 reference = new Vector2(pr.xMin + pr.width * a.x, pr.yMin + pr.height * a.y);
            Vector3 s = rt.localScale;
            Vector3 v = rt.localRotation * new Vector3(p.x * s.x, p.y * s.y, 0f);
            return reference + rt.anchoredPosition + new Vector2(v.x, v.y);
        }
        /// <summary>rt's rect in the local space of an ancestor (or rt itself); null if it isn't one.</summary>
        internal static Rect? RectIn(RectTransform rt, Transform ancestor)
        {
            Rect r = rt.rect;
            Vector2[] pts = { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax) };
            Transform t = rt;
            while (t != ancestor)
            {
                RectTransform cur = t as RectTransform;
                if (cur == null || t.parent == null) return null;
                for (int i = 0; i < 4; i++) pts[i] = PointToParent(cur, pts[i]);
                t = t.parent;
            }
            float x0 = pts.Min(q => q.x), x1 = pts.Max(q => q.x), y0 = pts.Min(q => q.y), y1 = pts.Max(q => q.y);
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
        /// <summary>Unity's SetInsetAndSizeFromParentEdge from the left (axis 0) or top (axis 1) edge.</summary>
        internal static void SetInsetAndSize(RectTransform rt, int axis, float inset, float size)
        {
            Vector2 amin = rt.anchorMin, amax = rt.anchorMax;
            float edge = axis == 0 ? 0f : 1f;
            amin[axis] = edge; amax[axis] = edge;
            rt.anchorMin = amin; rt.anchorMax = amax;
            Vector2 sd = rt.sizeDelta; sd[axis] = size; rt.sizeDelta = sd;
            Vector2 ap = rt.anchoredPosition;
            ap[axis] = axis == 0 ? inset + size * rt.pivot.x : -inset - size * (1f - rt.pivot.y);
            rt.anchoredPosition = ap;
        }
    }
}

namespace UnityEngine.UI
{
    // ---------------- graphics ----------------
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>The material set, else the default UI material.</summary>
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) { s_DefaultMaterial = new Material(Shader.Find("UI/Default")); s_DefaultMaterial.name = "Default UI Material"; }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }

    /// <summary>A simple (not sliced or filled) image; as a layout child its preferred size is its sprite's.</summary>
    public class Image : Graphic, ILayoutElement
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        /// <summary>Sprite pixels per canvas unit; the canvas's reference pixels per unit is Unity's 100 (no CanvasScaler here).</summary>
        float pixelsPerUnit { get { return (m_Sprite != null ? m_Sprite.pixelsPerUnit : 100f) / 100f; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return m_Sprite == null ? 0f : m_Sprite.rect.width / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return m_Sprite == null ? 0f : m_Sprite.rect.height / pixelsPerUnit; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    /// <summary>
    /// Unlike Unity's Text, this class is not a layout element. In a layout group its object
    /// therefore gets min and preferred sizes of 0, as an object with no layout element would, and
    /// not the size of its text.
    /// </summary>
    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] bool m_RichText = true;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
    }

    // ---------------- selectables ----------------
    public class Selectable : UIBehaviour
    {
        /// <summary>True unless an enabled CanvasGroup on the object or above it forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            // Unity's IsInteractable also needs the Selectable's own interactable flag, and it
            // stops climbing at a CanvasGroup with ignoreParentGroups set. This stub has neither,
            // so only enabled CanvasGroups all the way to the root decide.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>What a click does: runs onClick when the button is active and interactable.</summary>
        void Press() { if (!IsActive() || !IsInteractable()) return; m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        /// <summary>
        /// Setting isOn here only stores the flag. Unity's setter also updates the check mark
        /// graphic, notifies the toggle group and runs onValueChanged when the value changes, and
        /// this class has no onValueChanged at all.
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
    }

    /// <summary>
    /// Setting text here only stores it (null becomes empty) and copies it to the text component.
    /// Unity's setter also applies the character limit and content type and runs onValueChanged, an
    /// event this class does not have.
    /// </summary>
    public class InputField : Selectable
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected Text m_TextComponent;
        /// <summary>The field's text, shown on its text component as it is set.</summary>
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; if (m_TextComponent != null) m_TextComponent.text = m_Text; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
    }

    // ---------------- scrolling ----------------
    /// <summary>
    /// Unity's ScrollRect with its defaults (both axes, elastic, inertia), without a pointer: content
    /// moves by the normalized positions or a script, and content left outside the view settles back
    /// as in Unity. onValueChanged runs in LateUpdate when the content moved or the bounds changed, as
    /// in Unity (so also after a normalized position is set, at that frame's LateUpdate).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        const float Elasticity = 0.1f, DecelerationRate = 0.135f;

        [SerializeField] RectTransform m_Content;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] Vector2 m_Velocity, m_PrevPosition;
        [NonSerialized] Rect m_ViewBounds, m_ContentBounds, m_PrevViewBounds, m_PrevContentBounds;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } }
        RectTransform viewRect { get { return (RectTransform)transform; } }

        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        float GetNormalizedPosition(int axis)
        {
            EnsureLayout();
            UpdateBounds();
            return NormalizedFromBounds(axis);
        }
        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            EnsureLayout();
            UpdateBounds();
            float hidden = (axis == 0 ? m_ContentBounds.width : m_ContentBounds.height) - (axis == 0 ? m_ViewBounds.width : m_ViewBounds.height);
            float contentMinPosition = (axis == 0 ? m_ViewBounds.xMin : m_ViewBounds.yMin) - value * hidden;
            float newPos = m_Content.anchoredPosition[axis] + contentMinPosition - (axis == 0 ? m_ContentBounds.xMin : m_ContentBounds.yMin);
            Vector2 ap = m_Content.anchoredPosition;
            if (Mathf.Abs(ap[axis] - newPos) > 0.01f)
            {
                ap[axis] = newPos;
                m_Content.anchoredPosition = ap;
                m_Velocity[axis] = 0f;
                UpdateBounds();
            }
        }

        void EnsureLayout() { if (m_Content != null) LayoutRebuilder.RebuildFromRoot(m_Content); }
        void UpdateBounds()
        {
            RectTransform view = viewRect;
            m_ViewBounds = view.rect;
            if (m_Content == null) { m_ContentBounds = new Rect(); return; }
            Rect? inView = RectTransformUtility.RectIn(m_Content, view);
            Rect cb;
            if (inView.HasValue) cb = inView.Value;
            else
            {
                Rect r = m_Content.rect;
                Vector3[] pts = { new Vector3(r.xMin, r.yMin), new Vector3(r.xMin, r.yMax), new Vector3(r.xMax, r.yMin), new Vector3(r.xMax, r.yMax) };
                var local = pts.Select(p => view.InverseTransformPoint(m_Content.TransformPoint(p))).ToArray();
                float x0 = local.Min(p => p.x), x1 = local.Max(p => p.x), y0 = local.Min(p => p.y), y1 = local.Max(p => p.y);
                cb = new Rect(x0, y0, x1 - x0, y1 - y0);
            }
            // As Unity: content smaller than the view counts as the view's size, placed by its pivot.
            Vector2 size = cb.size, center = cb.center, pivot = m_Content.pivot;
            Vector2 excess = m_ViewBounds.size - size;
            if (excess.x > 0f) { center.x -= excess.x * (pivot.x - 0.5f); size.x = m_ViewBounds.width; }
            if (excess.y > 0f) { center.y -= excess.y * (pivot.y - 0.5f); size.y = m_ViewBounds.height; }
            m_ContentBounds = new Rect(center - size * 0.5f, size);
        }
        /// <summary>How far the content must move to be back inside the view.</summary>
        Vector2 CalculateOffset()
        {
            Vector2 offset = Vector2.zero;
            Vector2 min = m_ContentBounds.min, max = m_ContentBounds.max;
            if (min.x > m_ViewBounds.xMin) offset.x = m_ViewBounds.xMin - min.x;
            else if (max.x < m_ViewBounds.xMax) offset.x = m_ViewBounds.xMax - max.x;
            if (max.y < m_ViewBounds.yMax) offset.y = m_ViewBounds.yMax - max.y;
            else if (min.y > m_ViewBounds.yMin) offset.y = m_ViewBounds.yMin - min.y;
            return offset;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            EnsureLayout();
            UpdateBounds();
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset();
            if (dt > 0f && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (offset[axis] != 0f)
                    {
                        float speed = m_Velocity[axis];
                        position[axis] = SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis], ref speed, Elasticity, dt);
                        if (Mathf.Abs(speed) < 1f) speed = 0f;
                        m_Velocity[axis] = speed;
                    }
                    else
                    {
                        m_Velocity[axis] *= Mathf.Pow(DecelerationRate, dt);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        position[axis] += m_Velocity[axis] * dt;
                    }
                }
                if (position != m_Content.anchoredPosition) { m_Content.anchoredPosition = position; UpdateBounds(); }
            }
            if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
            {
                Vector2 np = new Vector2(NormalizedFromBounds(0), NormalizedFromBounds(1));
                m_PrevPosition = m_Content.anchoredPosition;
                m_PrevViewBounds = m_ViewBounds;
                m_PrevContentBounds = m_ContentBounds;
                m_OnValueChanged.Invoke(np);
            }
        }
        float NormalizedFromBounds(int axis)
        {
            float contentSize = axis == 0 ? m_ContentBounds.width : m_ContentBounds.height;
            float viewSize = axis == 0 ? m_ViewBounds.width : m_ViewBounds.height;
            float viewMin = axis == 0 ? m_ViewBounds.xMin : m_ViewBounds.yMin;
            float contentMin = axis == 0 ? m_ContentBounds.xMin : m_ContentBounds.yMin;
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }
        static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float deltaTime)
        {
            smoothTime = Mathf.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTo = target;
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (originalTo - current > 0f == output > originalTo) { output = originalTo; currentVelocity = (output - originalTo) / deltaTime; }
            return output;
        }
        protected virtual void OnDisable() { m_Velocity = Vector2.zero; }
    }

    // ---------------- layout ----------------
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return GetLayoutProperty(rect, e => axis == 0 ? e.minWidth : e.minHeight, 0f); }
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return Mathf.Max(GetMinSize(rect, axis), GetLayoutProperty(rect, e => axis == 0 ? e.preferredWidth : e.preferredHeight, 0f));
        }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return GetLayoutProperty(rect, e => axis == 0 ? e.flexibleWidth : e.flexibleHeight, 0f); }
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0f;
            float value = defaultValue;
            int maxPriority = int.MinValue;
            foreach (Component c in rect.gameObject.GetComponents(typeof(ILayoutElement)))
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                var e = (ILayoutElement)c;
                int priority = e.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = property(e);
                if (prop < 0f) continue;
                if (priority > maxPriority) { value = prop; maxPriority = priority; }
                else if (prop > value) value = prop;
            }
            return value;
        }
    }

    /// <summary>
    /// Layout as Unity's LayoutRebuilder does it (sizes bottom-up, then placement top-down, horizontal
    /// then vertical). Unity rebuilds at the canvas update; here each layout root rebuilds in the
    /// LateUpdate of its layout groups, a ScrollRect rebuilds its content before measuring, and
    /// ForceRebuildLayoutImmediate rebuilds at once.
    /// </summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Calculate(layoutRoot, e => e.CalculateLayoutInputHorizontal());
            Control(layoutRoot, c => c.SetLayoutHorizontal());
            Calculate(layoutRoot, e => e.CalculateLayoutInputVertical());
            Control(layoutRoot, c => c.SetLayoutVertical());
        }

        static bool Enabled(Component c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }
        static bool HasGroup(Transform t) { return t != null && t.gameObject.GetComponents(typeof(ILayoutGroup)).Any(Enabled); }
        internal static RectTransform LayoutRoot(RectTransform rect)
        {
            RectTransform root = rect;
            while (root.parent is RectTransform p && HasGroup(p)) root = p;
            return root;
        }
        internal static void RebuildFromRoot(RectTransform rect) { ForceRebuildLayoutImmediate(LayoutRoot(rect)); }

        static void Calculate(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null) return;
            var comps = rect.gameObject.GetComponents(typeof(ILayoutElement)).Where(Enabled).ToList();
            if (comps.Count > 0 || HasGroup(rect))
            {
                for (int i = 0; i < rect.childCount; i++) Calculate(rect.GetChild(i) as RectTransform, action);
                foreach (Component c in comps) action((ILayoutElement)c);
            }
        }
        static void Control(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null) return;
            var comps = rect.gameObject.GetComponents(typeof(ILayoutController)).Where(Enabled).ToList();
            if (comps.Count == 0) return;
            foreach (Component c in comps) action((ILayoutController)c);
            for (int i = 0; i < rect.childCount; i++) Control(rect.GetChild(i) as RectTransform, action);
        }
    }

    /// <summary>ScrollManger switches one on and off; no scene holds one, so it fits nothing here.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour { }

    /// <summary>Children are laid out from the upper left corner (Unity's default child alignment).</summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [NonSerialized] List<RectTransform> m_RectChildren = new List<RectTransform>();
        [NonSerialized] Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform rect = transform.GetChild(i) as RectTransform;
                if (rect != null && rect.gameObject.activeInHierarchy) m_RectChildren.Add(rect);
            }
        }
        public abstract void CalculateLayoutInputVertical();
        public virtual float minWidth { get { return m_TotalMinSize.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferredSize.x; } }
        public virtual float flexibleWidth { get { return m_TotalFlexibleSize.x; } }
        public virtual float minHeight { get { return m_TotalMinSize.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferredSize.y; } }
        public virtual float flexibleHeight { get { return m_TotalFlexibleSize.y; } }
        public virtual int layoutPriority { get { return 0; } }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }
        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin; m_TotalPreferredSize[axis] = totalPreferred; m_TotalFlexibleSize[axis] = totalFlexible;
        }
        /// <summary>Where the children start on an axis: the left or top padding.</summary>
        protected float GetStartOffset(int axis) { return axis == 0 ? padding.left : padding.top; }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            RectTransformUtility.SetInsetAndSize(rect, axis, pos, size);
        }
        protected virtual void LateUpdate() { if (rectTransform != null && LayoutRebuilder.LayoutRoot(rectTransform) == rectTransform) LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform); }
    }

    /// <summary>Children get their layout sizes and share the free space (Unity's default child control
    /// size and force expand).</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        static void GetChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            min = LayoutUtility.GetMinSize(child, axis);
            preferred = LayoutUtility.GetPreferredSize(child, axis);
            flexible = Mathf.Max(LayoutUtility.GetFlexibleSize(child, axis), 1f);
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0f;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            foreach (RectTransform child in rectChildren)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, out min, out preferred, out flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0) { totalMin -= spacing; totalPreferred -= spacing; }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            Rect r = rectTransform.rect;
            float size = axis == 0 ? r.width : r.height;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (RectTransform child in rectChildren)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, out min, out preferred, out flexible);
                    SetChildAlongAxis(child, axis, GetStartOffset(axis), Mathf.Clamp(innerSize, min, size));
                }
            }
            else
            {
                float pos = GetStartOffset(axis);
                float itemFlexibleMultiplier = 0f;
                float surplus = size - GetTotalPreferredSize(axis);
                if (surplus > 0f && GetTotalFlexibleSize(axis) > 0f) itemFlexibleMultiplier = surplus / GetTotalFlexibleSize(axis);
                float minMaxLerp = 0f;
                if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                    minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
                foreach (RectTransform child in rectChildren)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, out min, out preferred, out flexible);
                    float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * itemFlexibleMultiplier;
                    SetChildAlongAxis(child, axis, pos, childSize);
                    pos += childSize + spacing;
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    /// <summary>Unity's default grid: as many columns as fit the width, filled row by row from the upper
    /// left. constraintCount is kept for the game to read; no fixed column or row count applies here.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int minColumns = 1, preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count));
            SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) * minColumns - spacing.x,
                                  padding.horizontal + (cellSize.x + spacing.x) * preferredColumns - spacing.x, -1f, 0);
        }
        public override void CalculateLayoutInputVertical()
        {
            float width = rectTransform.rect.width;
            int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            int minRows = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX);
            float minSpace = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
            SetLayoutInputForAxis(minSpace, minSpace, -1f, 1);
        }
        public override void SetLayoutHorizontal() { SetCellsAlongAxis(0); }
        public override void SetLayoutVertical() { SetCellsAlongAxis(1); }

        void SetCellsAlongAxis(int axis)
        {
            if (axis == 0)
            {
                // The horizontal pass only sizes the cells; both positions are set in the vertical pass.
                foreach (RectTransform rect in rectChildren)
                {
                    rect.anchorMin = new Vector2(0f, 1f); rect.anchorMax = new Vector2(0f, 1f);
                    rect.sizeDelta = cellSize;
                }
                return;
            }
            float width = rectTransform.rect.width;
            int cellCountX = cellSize.x + spacing.x <= 0f ? int.MaxValue : Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            for (int i = 0; i < rectChildren.Count; i++)
            {
                int px = i % cellCountX, py = i / cellCountX;
                SetChildAlongAxis(rectChildren[i], 0, padding.left + (cellSize[0] + spacing[0]) * px, cellSize[0]);
                SetChildAlongAxis(rectChildren[i], 1, padding.top + (cellSize[1] + spacing[1]) * py, cellSize[1]);
            }
        }
    }
}
