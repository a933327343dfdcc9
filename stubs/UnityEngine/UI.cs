// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.UI
// (Graphic, Image, Text, Selectable, Button, Toggle, InputField, ScrollRect, Mask, layout groups,
// ContentSizeFitter, LayoutElement, LayoutRebuilder, CanvasScaler, GraphicRaycaster), plus Canvas,
// CanvasGroup, CanvasRenderer, RectTransformUtility, Font and the text enums in UnityEngine.
// Nothing is drawn; state, events, layout and scrolling are real. Positions of UI children use
// Unity's meaning of anchoredPosition (relative to the anchors), which the layout and ScrollRect
// code here computes itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    /// <summary>A listener wired in the Inspector: serialized, so Instantiate copies it (with its target
    /// mapped into the copy) and RemoveAllListeners leaves it.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public object argument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        internal abstract Type[] ArgTypes { get; }
        protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            m_Calls.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }
        /// <summary>Removes the listeners added from script; persistent (Inspector) ones stay, as in Unity.</summary>
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return index >= 0 && index < m_PersistentCalls.Count ? m_PersistentCalls[index].target : null; }
        public string GetPersistentMethodName(int index) { return index >= 0 && index < m_PersistentCalls.Count ? m_PersistentCalls[index].methodName : ""; }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { if (index >= 0 && index < m_PersistentCalls.Count) m_PersistentCalls[index].callState = state; }

        /// <summary>Stand-in for Inspector wiring (UnityEventTools.AddPersistentListener): calls
        /// target.methodName with the event's arguments, or with none.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            if (target == null || methodName == null) throw new ArgumentNullException(target == null ? "target" : "methodName");
            PersistentListenerMode mode;
            if (FindMethod(target.GetType(), methodName, ArgTypes) != null) mode = PersistentListenerMode.EventDefined;
            else if (FindMethod(target.GetType(), methodName, Type.EmptyTypes) != null) mode = PersistentListenerMode.Void;
            else throw new ArgumentException("No method " + target.GetType().Name + "." + methodName + " fits this event");
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = mode });
        }
        /// <summary>Stand-in for Inspector wiring with a fixed argument (int, float, string, bool or an Object).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            if (target == null || methodName == null) throw new ArgumentNullException(target == null ? "target" : "methodName");
            PersistentListenerMode mode = argument is int ? PersistentListenerMode.Int : argument is float ? PersistentListenerMode.Float
                : argument is string ? PersistentListenerMode.String : argument is bool ? PersistentListenerMode.Bool : PersistentListenerMode.Object;
            if (mode == PersistentListenerMode.Object && argument != null && !(argument is Object))
                throw new ArgumentException("A persistent argument is an int, float, string, bool or UnityEngine.Object");
            if (FindStatic(target.GetType(), methodName, mode, argument) == null)
                throw new ArgumentException("No method " + target.GetType().Name + "." + methodName + " takes that argument");
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = mode, argument = argument });
        }
        public void RemovePersistentListener(int index) { if (index >= 0 && index < m_PersistentCalls.Count) m_PersistentCalls.RemoveAt(index); }

        static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, args, null);
                if (m != null) return m;
            }
            return null;
        }
        static MethodInfo FindStatic(Type type, string name, PersistentListenerMode mode, object argument)
        {
            Type at = mode == PersistentListenerMode.Int ? typeof(int) : mode == PersistentListenerMode.Float ? typeof(float)
                : mode == PersistentListenerMode.String ? typeof(string) : mode == PersistentListenerMode.Bool ? typeof(bool)
                : argument != null ? argument.GetType() : typeof(Object);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(at)) return m;
                }
            return null;
        }

        static bool AllowInvoke(Delegate d)
        {
            object target = d.Target;
            if (target == null) return true;
            Object uo = target as Object;
            return ReferenceEquals(uo, null) || uo != null;
        }
        /// <summary>Runs the persistent listeners (in order), then hands back the script-added ones to call.</summary>
        protected Delegate[] PrepareInvoke(object[] args)
        {
            Delegate[] runtime = m_Calls.ToArray();
            foreach (PersistentCall pc in m_PersistentCalls.ToArray())
            {
                if (pc == null || pc.callState == UnityEventCallState.Off || pc.target == null || string.IsNullOrEmpty(pc.methodName)) continue;
                MethodInfo m;
                object[] callArgs;
                if (pc.mode == PersistentListenerMode.EventDefined) { m = FindMethod(pc.target.GetType(), pc.methodName, ArgTypes); callArgs = args; }
                else if (pc.mode == PersistentListenerMode.Void) { m = FindMethod(pc.target.GetType(), pc.methodName, Type.EmptyTypes); callArgs = new object[0]; }
                else { m = FindStatic(pc.target.GetType(), pc.methodName, pc.mode, pc.argument); callArgs = new[] { pc.argument }; }
                if (m == null) continue;
                try { m.Invoke(pc.target, callArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return runtime.Where(AllowInvoke).ToArray();
        }
        public override string ToString() { return base.ToString() + " " + GetType().FullName; }

        /// <summary>The copy Instantiate gives a component's event: the persistent calls, with targets in
        /// the copied tree moved to their copies; script-added listeners aren't copied (as in Unity).</summary>
        internal UnityEventBase CopyFor(Component original, Component copy)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall pc in m_PersistentCalls)
                e.m_PersistentCalls.Add(pc == null ? null : new PersistentCall
                {
                    target = CloneMap.Map(pc.target, original, copy), methodName = pc.methodName, mode = pc.mode,
                    argument = pc.argument is Object o ? CloneMap.Map(o, original, copy) : pc.argument, callState = pc.callState
                });
            return e;
        }
    }

    /// <summary>After Instantiate: the engine shares UnityEngine reference-type field values between the
    /// original and the copy; UI components call Fix from OnCloned to give the copy its own events,
    /// RectOffsets and EventTrigger entries, as Unity's serializer copies them by value.</summary>
    internal static class CloneMap
    {
        /// <summary>The copy of target when it lies in the copied tree (found by the same child path and
        /// component order); else target itself. The copy's tree isn't parented yet when this runs.</summary>
        internal static Object Map(Object target, Component original, Component copy)
        {
            if (target == null || original == null || copy == null) return target;
            GameObject tgo = target as GameObject ?? (target as Component)?.gameObject;
            if (tgo == null) return target;
            Transform c = copy.transform, o = original.transform;
            while (c.parent != null) { if (o.parent == null) return target; c = c.parent; o = o.parent; }
            var path = new List<int>();
            Transform t = tgo.transform;
            while (t != null && t != o) { if (t.parent != null) path.Add(t.parent.children.IndexOf(t)); t = t.parent; }
            if (t == null) return target;
            path.Reverse();
            Transform m = c;
            foreach (int i in path) { if (i < 0 || i >= m.childCount) return target; m = m.GetChild(i); }
            if (target is GameObject) return m.gameObject;
            Type type = target.GetType();
            int idx = tgo.GetComponents<Component>().Where(x => x.GetType() == type).ToList().IndexOf((Component)target);
            var candidates = m.gameObject.GetComponents<Component>().Where(x => x.GetType() == type).ToList();
            return idx >= 0 && idx < candidates.Count ? candidates[idx] : target;
        }

        internal static void Fix(Component copy, Component original)
        {
            for (Type t = copy.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsStatic) continue;
                    object v = f.GetValue(copy), ov = f.GetValue(original);
                    if (v is List<EventTrigger.Entry> && ov is List<EventTrigger.Entry> entries)
                        f.SetValue(copy, entries.Select(en => en == null ? null : new EventTrigger.Entry
                        {
                            eventID = en.eventID,
                            callback = en.callback == null ? null : (EventTrigger.TriggerEvent)en.callback.CopyFor(original, copy)
                        }).ToList());
                    if (v == null || v != ov) continue;
                    if (v is UnityEventBase ev) f.SetValue(copy, ev.CopyFor(original, copy));
                    else if (v is RectOffset ro) f.SetValue(copy, new RectOffset(ro.left, ro.right, ro.top, ro.bottom));
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        internal override Type[] ArgTypes { get { return Type.EmptyTypes; } }
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in PrepareInvoke(new object[0])) ((UnityAction)d)(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type[] ArgTypes { get { return new[] { typeof(T0) }; } }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in PrepareInvoke(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        internal override Type[] ArgTypes { get { return new[] { typeof(T0), typeof(T1) }; } }
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in PrepareInvoke(new object[] { arg0, arg1 })) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        internal override Type[] ArgTypes { get { return new[] { typeof(T0), typeof(T1), typeof(T2) }; } }
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in PrepareInvoke(new object[] { arg0, arg1, arg2 })) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Font : Object
    {
        public Material material;
        public string[] fontNames = new string[0];
        public bool dynamic = true;
        public int fontSize;
        public Font() { }
        public Font(string name) { this.name = name; fontNames = new[] { name }; }
        public int lineHeight { get { return Mathf.RoundToInt(fontSize * 1.15f); } }
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "") { fontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public bool cull;
        public bool cullTransparentMesh;
        public int absoluteDepth { get { return -1; } }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public void Clear() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        Camera m_Camera;
        float m_PlaneDistance = 100f;
        float m_ScaleFactor = 1f;
        public int sortingOrder;
        public bool overrideSorting;
        public bool pixelPerfect;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int targetDisplay;
        public float referencePixelsPerUnit = 100f;
        public bool overridePixelPerfect;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; Drive(); } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; Drive(); } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; Drive(); } }
        /// <summary>A root screen-space canvas is scaled by this (CanvasScaler sets it).</summary>
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.0001f, value); Drive(); } }
        public bool isRootCanvas { get { for (Transform t = transform.parent; t != null; t = t.parent) if (t.GetComponent<Canvas>() != null) return false; return true; } }
        public Canvas rootCanvas
        {
            get { Canvas root = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas c = t.GetComponent<Canvas>(); if (c != null) root = c; } return root; }
        }
        public int renderOrder { get { return sortingOrder; } }
        public bool isScreenSpace { get { return renderMode != RenderMode.WorldSpace; } }
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        internal override void OnActiveChanged(bool activeAndEnabled) { if (activeAndEnabled) Drive(); }

        /// <summary>As Unity does for a root screen-space canvas: its RectTransform covers the screen.
        /// Overlay: one canvas unit is scaleFactor pixels and world space is screen pixels. Camera
        /// (with a camera): it sits planeDistance in front of the camera, filling its view.</summary>
        internal void Drive()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = m_ScaleFactor;
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? m_Camera : null;
            if (cam == null)
            {
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rt.rotation = Quaternion.identity;
                rt.localScale = new Vector3(s, s, s);
            }
            else
            {
                float h = cam.orthographic ? 2f * cam.orthographicSize : 2f * m_PlaneDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float k = h / Mathf.Max(1, Screen.height) * s;
                rt.position = cam.transform.position + cam.transform.forward * m_PlaneDistance;
                rt.rotation = cam.transform.rotation;
                rt.localScale = new Vector3(k, k, k);
            }
        }

        static Material s_DefaultMaterial;
        public static Material GetDefaultCanvasMaterial()
        {
            if (s_DefaultMaterial == null) { s_DefaultMaterial = new Material(Shader.Find("UI/Default")); s_DefaultMaterial.name = "Default UI Material"; }
            return s_DefaultMaterial;
        }
        public static Material GetETC1SupportedCanvasMaterial() { return GetDefaultCanvasMaterial(); }
        /// <summary>Drives the root canvases and rebuilds every layout now.</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (Canvas c in Object.FindObjectsOfType<Canvas>()) if (c.isActiveAndEnabled) c.Drive();
            LayoutRebuilder.RebuildAll();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            if (rect == null) return false;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, n);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - ray.origin, n) / denom;
            if (t < 0f) return false;
            worldPoint = ray.GetPoint(t);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 p;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p) && rect.rect.Contains(p);
        }

        // ---- Unity's meaning of anchoredPosition (Core's RectTransform keeps it as localPosition) ----
        internal static Vector2 ParentSize(RectTransform rt)
        {
            RectTransform p = rt.parent as RectTransform;
            if (p != null) { Rect r = p.rect; return new Vector2(r.width, r.height); }
            return new Vector2(Screen.width, Screen.height);
        }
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
        /// <summary>Sets rt's size on an axis keeping its anchors (Unity's SetSizeWithCurrentAnchors).</summary>
        internal static void SetSize(RectTransform rt, int axis, float size)
        {
            Vector2 ps = ParentSize(rt);
            Vector2 sd = rt.sizeDelta;
            sd[axis] = size - ps[axis] * (rt.anchorMax[axis] - rt.anchorMin[axis]);
            rt.sizeDelta = sd;
        }
        /// <summary>Unity's SetInsetAndSizeFromParentEdge from the left (axis 0) or top (axis 1) edge.</summary>
        internal static void SetInsetAndSize(RectTransform rt, int axis, float inset, float size, float scale)
        {
            Vector2 amin = rt.anchorMin, amax = rt.anchorMax;
            float edge = axis == 0 ? 0f : 1f;
            amin[axis] = edge; amax[axis] = edge;
            rt.anchorMin = amin; rt.anchorMax = amax;
            Vector2 sd = rt.sizeDelta; sd[axis] = size; rt.sizeDelta = sd;
            Vector2 ap = rt.anchoredPosition;
            ap[axis] = axis == 0 ? inset + size * rt.pivot.x * scale : -inset - size * (1f - rt.pivot.y) * scale;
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
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial { get { return Canvas.GetDefaultCanvasMaterial(); } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public int depth { get { return -1; } }
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    foreach (Canvas c in t.GetComponents<Canvas>()) if (c.isActiveAndEnabled) return c;
                return null;
            }
        }
        public CanvasRenderer canvasRenderer
        {
            get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color c = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, canvasRenderer.GetColor().a);
            canvasRenderer.SetColor(c);
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled && raycastTarget; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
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
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillCenter = true;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;
        float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return activeSprite; } set { m_OverrideSprite = value; } }
        Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
        public bool hasBorder { get { Sprite s = activeSprite; return s != null && s.border.sqrMagnitude > 0f; } }
        public float pixelsPerUnit
        {
            get
            {
                float spritePpu = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                Canvas c = canvas;
                float refPpu = c != null ? c.referencePixelsPerUnit : 100f;
                return spritePpu / refPpu;
            }
        }
        public override Texture mainTexture
        {
            get
            {
                Sprite s = activeSprite;
                if (s != null) return s.texture;
                if (m_Material != null && m_Material.mainTexture != null) return m_Material.mainTexture;
                return Texture2D.whiteTexture;
            }
        }
        public override void SetNativeSize()
        {
            Sprite s = activeSprite;
            if (s == null || rectTransform == null) return;
            float w = s.rect.width / pixelsPerUnit, h = s.rect.height / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth
        {
            get
            {
                Sprite s = activeSprite;
                if (s == null) return 0f;
                if (type == Type.Sliced || type == Type.Tiled) return (s.border.x + s.border.z) / pixelsPerUnit;
                return s.rect.width / pixelsPerUnit;
            }
        }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight
        {
            get
            {
                Sprite s = activeSprite;
                if (s == null) return 0f;
                if (type == Type.Sliced || type == Type.Tiled) return (s.border.y + s.border.w) / pixelsPerUnit;
                return s.rect.height / pixelsPerUnit;
            }
        }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    /// <summary>No glyphs are laid out here: preferred sizes take each character as half the font size
    /// wide and each line as 1.15 font sizes (times lineSpacing) high.</summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Font m_Font;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float pixelsPerUnit { get { Canvas c = canvas; return c != null ? c.scaleFactor : 1f; } }
        public override Texture mainTexture
        {
            get { return m_Font != null && m_Font.material != null && m_Font.material.mainTexture != null ? m_Font.material.mainTexture : base.mainTexture; }
        }

        static readonly System.Text.RegularExpressions.Regex s_Tags =
            new System.Text.RegularExpressions.Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");
        string[] Lines()
        {
            string s = m_RichText ? s_Tags.Replace(m_Text, "") : m_Text;
            return s.Replace("\r", "").Split('\n');
        }
        float CharWidth { get { return m_FontSize * 0.5f; } }
        float LineHeight { get { return m_FontSize * 1.15f * m_LineSpacing; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return m_Text.Length == 0 ? 0f : Lines().Max(l => l.Length) * CharWidth; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int perLine = m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0f ? Math.Max(1, (int)(width / CharWidth)) : int.MaxValue;
                int lines = 0;
                foreach (string l in Lines()) lines += l.Length == 0 ? 1 : (l.Length + perLine - 1) / perLine;
                return lines * LineHeight;
            }
        }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    // ---------------- selectables ----------------
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [NonSerialized] bool isPointerInside, isPointerDown, hasSelection;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        /// <summary>interactable, and no enabled CanvasGroup above (up to one ignoring its parents) forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }
        protected bool IsHighlighted() { return IsActive() && IsInteractable() && isPointerInside && !isPointerDown && !hasSelection; }
        protected bool IsPressed() { return IsActive() && IsInteractable() && isPointerInside && isPointerDown; }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
        protected override void OnDisable() { isPointerInside = false; isPointerDown = false; hasSelection = false; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press() { if (!IsActive() || !IsInteractable()) return; m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None = 0, Fade = 1 }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>Setting a new value runs onValueChanged, as in Unity.</summary>
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            PlayEffect();
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }
        void PlayEffect() { if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true); }
        protected override void Start() { PlayEffect(); }
        void InternalToggle() { if (!IsActive() || !IsInteractable()) return; isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] bool m_ReadOnly;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 1f, 192f / 255f);
        [SerializeField] bool m_HideMobileInput;
        [NonSerialized] OnValidateInput m_OnValidateInput;
        [NonSerialized] bool m_Focused;
        [NonSerialized] bool m_SelectAll;

        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string value) { SetText(value, false); }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool isFocused { get { return m_Focused; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; if (m_ContentType != ContentType.Custom && value != LineType.SingleLine && m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected) m_ContentType = ContentType.Custom; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; m_ContentType = ContentType.Custom; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Integer; break;
                }
            }
        }

        void SetText(string value, bool sendCallback)
        {
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_Text == value) return;
            if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                m_Text = "";
                OnValidateInput validator = m_OnValidateInput ?? Validate;
                int n = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                for (int i = 0; i < n; ++i) { char c = validator(m_Text, m_Text.Length, value[i]); if (c != 0) m_Text += c; }
            }
            else m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>Keyboard input while focused: the first character replaces the (all-selected) text.</summary>
        internal void TypeCharacters(string input)
        {
            foreach (char ch in input)
            {
                if (!m_Focused) break;
                if ((ch == '\n' || ch == '\r') && m_LineType != LineType.MultiLineNewline) { DeactivateInputField(); break; }
                if (ch == '\t' && m_LineType == LineType.SingleLine) continue;
                string baseText = m_SelectAll ? "" : m_Text;
                if (m_CharacterLimit > 0 && baseText.Length >= m_CharacterLimit) continue;
                char c = ch;
                if (m_OnValidateInput != null) c = m_OnValidateInput(baseText, baseText.Length, ch);
                else if (m_CharacterValidation != CharacterValidation.None) c = Validate(baseText, baseText.Length, ch);
                if (c == 0) continue;
                m_SelectAll = false;
                m_Text = baseText + c;
                m_OnValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.None: return ch;
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    if (pos == 0 && text.Length > 0 && text[0] == '-') return (char)0;
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0) return ch;
                    if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal && text.IndexOfAny(new[] { '.', ',' }) == -1) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
                case CharacterValidation.Name:
                    {
                        char prev = pos > 0 ? text[pos - 1] : ' ';
                        if (char.IsLetter(ch)) return char.IsLetter(prev) || prev == '\'' ? char.ToLowerInvariant(ch) : char.ToUpperInvariant(ch);
                        if ((ch == ' ' || ch == '\'') && prev != ' ' && prev != '\'' && pos > 0) return ch;
                        return (char)0;
                    }
                case CharacterValidation.EmailAddress:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    if (ch == '@' && text.IndexOf('@') == -1) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) != -1) return ch;
                    if (ch == '.') { char prev = pos > 0 ? text[pos - 1] : ' '; return prev != '.' && pos > 0 ? ch : (char)0; }
                    return (char)0;
            }
            return (char)0;
        }

        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
            m_SelectAll = true;
        }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_SelectAll = false;
            m_OnEndEdit.Invoke(m_Text);
        }
        public void ForceLabelUpdate() { UpdateLabel(); }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_Focused) ActivateInputField(); }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        protected override void OnEnable() { UpdateLabel(); }
        protected override void OnDisable() { m_Focused = false; m_SelectAll = false; base.OnDisable(); }
    }

    // ---------------- scrolling and masking ----------------
    /// <summary>
    /// Unity's ScrollRect: content moves inside the viewport (or this rect) by dragging, inertia, elastic
    /// or clamped movement, the wheel, and the normalized positions. onValueChanged runs in LateUpdate
    /// when the content moved or the bounds changed, as in Unity (so also after a normalized position
    /// is set, at that frame's LateUpdate).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] Vector2 m_PointerStartLocalCursor, m_ContentStartPosition, m_Velocity, m_PrevPosition;
        [NonSerialized] Rect m_ViewBounds, m_ContentBounds, m_PrevViewBounds, m_PrevContentBounds;
        [NonSerialized] bool m_Dragging, m_Scrolling;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        float GetNormalizedPosition(int axis)
        {
            EnsureLayout();
            UpdateBounds();
            float contentSize = axis == 0 ? m_ContentBounds.width : m_ContentBounds.height;
            float viewSize = axis == 0 ? m_ViewBounds.width : m_ViewBounds.height;
            float viewMin = axis == 0 ? m_ViewBounds.xMin : m_ViewBounds.yMin;
            float contentMin = axis == 0 ? m_ContentBounds.xMin : m_ContentBounds.yMin;
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }
        protected virtual void SetNormalizedPosition(float value, int axis)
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
        protected void UpdateBounds()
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
        Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Vector2 min = m_ContentBounds.min, max = m_ContentBounds.max;
            if (m_Horizontal)
            {
                min.x += delta.x; max.x += delta.x;
                if (min.x > m_ViewBounds.xMin) offset.x = m_ViewBounds.xMin - min.x;
                else if (max.x < m_ViewBounds.xMax) offset.x = m_ViewBounds.xMax - max.x;
            }
            if (m_Vertical)
            {
                min.y += delta.y; max.y += delta.y;
                if (max.y < m_ViewBounds.yMax) offset.y = m_ViewBounds.yMax - max.y;
                else if (min.y > m_ViewBounds.yMin) offset.y = m_ViewBounds.yMin - min.y;
            }
            return offset;
        }
        static float RubberDelta(float overStretching, float viewSize)
        {
            return (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);
        }
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) { m_Content.anchoredPosition = position; UpdateBounds(); }
        }
        Camera EventCamera(PointerEventData e)
        {
            Camera cam = e.pressEventCamera;
            if (cam != null) return cam;
            Canvas c = GetComponentInParent<Canvas>();
            if (c != null) c = c.rootCanvas;
            return c != null && c.renderMode != RenderMode.ScreenSpaceOverlay ? c.worldCamera : null;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            UpdateBounds();
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, EventCamera(eventData), out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, EventCamera(eventData), out localCursor)) return;
            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                if (offset.x != 0f) position.x = position.x - RubberDelta(offset.x, m_ViewBounds.width);
                if (offset.y != 0f) position.y = position.y - RubberDelta(offset.y, m_ViewBounds.height);
            }
            SetContentAnchoredPosition(position);
        }
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            EnsureLayout();
            UpdateBounds();
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            if (data.IsScrolling()) m_Scrolling = true;
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
            UpdateBounds();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            EnsureLayout();
            UpdateBounds();
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && dt > 0f && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        float speed = m_Velocity[axis];
                        float smoothTime = m_Scrolling ? m_Elasticity * 3f : m_Elasticity;
                        position[axis] = SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis], ref speed, smoothTime, dt);
                        if (Mathf.Abs(speed) < 1f) speed = 0f;
                        m_Velocity[axis] = speed;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, dt);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        position[axis] += m_Velocity[axis] * dt;
                    }
                    else m_Velocity[axis] = 0f;
                }
                if (m_MovementType == MovementType.Clamped)
                {
                    offset = CalculateOffset(position - m_Content.anchoredPosition);
                    position += offset;
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && dt > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / dt;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, dt * 10f);
            }
            if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
            {
                Vector2 np = new Vector2(NormalizedFromBounds(0), NormalizedFromBounds(1));
                UpdatePrevData();
                m_OnValueChanged.Invoke(np);
            }
            m_Scrolling = false;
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
        void UpdatePrevData()
        {
            m_PrevPosition = m_Content == null ? Vector2.zero : m_Content.anchoredPosition;
            m_PrevViewBounds = m_ViewBounds;
            m_PrevContentBounds = m_ContentBounds;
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
        protected override void OnDisable() { m_Dragging = false; m_Scrolling = false; m_Velocity = Vector2.zero; }
        public override bool IsActive() { return base.IsActive() && m_Content != null; }
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class Mask : UIBehaviour
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return true; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects = BlockingObjects.None;
        protected override void OnEnable() { Canvas c = GetComponent<Canvas>(); if (c != null) c.Drive(); }
        public override Camera eventCamera
        {
            get
            {
                Canvas c = GetComponent<Canvas>();
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }
        public override int sortOrderPriority { get { Canvas c = GetComponent<Canvas>(); return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }
    }

    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float referencePixelsPerUnit = 100f;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
        public Unit physicalUnit = Unit.Points;
        public float fallbackScreenDPI = 96f;
        public float defaultSpriteDPI = 96f;
        public float dynamicPixelsPerUnit = 1f;

        protected override void OnEnable() { Handle(); }
        protected virtual void Update() { Handle(); }
        /// <summary>Sets the canvas's scaleFactor (and so its size) for the screen, as Unity does each frame.</summary>
        protected virtual void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas) return;
            if (canvas.renderMode == RenderMode.WorldSpace) { canvas.referencePixelsPerUnit = referencePixelsPerUnit; return; }
            float s = 1f, refPpu = referencePixelsPerUnit;
            switch (uiScaleMode)
            {
                case ScaleMode.ConstantPixelSize: s = scaleFactor; break;
                case ScaleMode.ScaleWithScreenSize:
                    {
                        Vector2 screen = new Vector2(Screen.width, Screen.height);
                        if (screenMatchMode == ScreenMatchMode.MatchWidthOrHeight)
                        {
                            float lw = (float)Math.Log(screen.x / referenceResolution.x, 2), lh = (float)Math.Log(screen.y / referenceResolution.y, 2);
                            s = (float)Math.Pow(2, Mathf.Lerp(lw, lh, matchWidthOrHeight));
                        }
                        else if (screenMatchMode == ScreenMatchMode.Expand) s = Mathf.Min(screen.x / referenceResolution.x, screen.y / referenceResolution.y);
                        else s = Mathf.Max(screen.x / referenceResolution.x, screen.y / referenceResolution.y);
                        break;
                    }
                case ScaleMode.ConstantPhysicalSize:
                    {
                        float dpi = Screen.dpi > 0f ? Screen.dpi : fallbackScreenDPI;
                        float target = physicalUnit == Unit.Centimeters ? 2.54f : physicalUnit == Unit.Millimeters ? 25.4f : physicalUnit == Unit.Inches ? 1f : physicalUnit == Unit.Points ? 72f : 6f;
                        s = dpi / target;
                        refPpu = referencePixelsPerUnit * target / defaultSpriteDPI;
                        break;
                    }
            }
            if (float.IsNaN(s) || float.IsInfinity(s) || s <= 0f) s = 1f;
            canvas.referencePixelsPerUnit = refPpu;
            canvas.scaleFactor = s;
        }
    }

    // ---------------- layout ----------------
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1f, m_MinHeight = -1f, m_PreferredWidth = -1f, m_PreferredHeight = -1f, m_FlexibleWidth = -1f, m_FlexibleHeight = -1f;
        [SerializeField] int m_LayoutPriority = 1;
        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }
        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f)); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f)); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }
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
    /// LateUpdate of its layout components, a ScrollRect rebuilds its content before measuring, and
    /// ForceRebuildLayoutImmediate / Canvas.ForceUpdateCanvases rebuild at once.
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
        public static void MarkLayoutForRebuild(RectTransform rect) { if (rect != null) RebuildFromRoot(rect); }

        static bool Enabled(Component c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }
        static bool HasGroup(Transform t) { return t != null && t.gameObject.GetComponents(typeof(ILayoutGroup)).Any(Enabled); }
        internal static RectTransform LayoutRoot(RectTransform rect)
        {
            RectTransform root = rect;
            while (root.parent is RectTransform p && HasGroup(p)) root = p;
            return root;
        }
        internal static void RebuildFromRoot(RectTransform rect) { ForceRebuildLayoutImmediate(LayoutRoot(rect)); }
        internal static void RebuildAll()
        {
            var roots = new HashSet<RectTransform>();
            foreach (Component c in Object.FindObjectsOfType(typeof(UIBehaviour)))
                if (c is ILayoutController && Enabled(c) && c.transform is RectTransform rt) roots.Add(LayoutRoot(rt));
            foreach (RectTransform r in roots) ForceRebuildLayoutImmediate(r);
        }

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
            foreach (Component c in comps) if (c is ILayoutSelfController) action((ILayoutController)c);
            foreach (Component c in comps) if (!(c is ILayoutSelfController)) action((ILayoutController)c);
            for (int i = 0; i < rect.childCount; i++) Control(rect.GetChild(i) as RectTransform, action);
        }
    }

    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        [SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] FitMode m_VerticalFit = FitMode.Unconstrained;
        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
        RectTransform rectTransform { get { return transform as RectTransform; } }

        void Fit(int axis)
        {
            FitMode fit = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (fit == FitMode.Unconstrained || rectTransform == null) return;
            float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            RectTransformUtility.SetSize(rectTransform, axis, size);
        }
        public virtual void SetLayoutHorizontal() { Fit(0); }
        public virtual void SetLayoutVertical() { Fit(1); }
        public void SetDirty() { if (IsActive() && rectTransform != null) LayoutRebuilder.RebuildFromRoot(rectTransform); }
        protected virtual void LateUpdate() { if (rectTransform != null && LayoutRebuilder.LayoutRoot(rectTransform) == rectTransform) LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform); }
    }

    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        [NonSerialized] List<RectTransform> m_RectChildren = new List<RectTransform>();
        [NonSerialized] Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform rect = transform.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                bool ignore = rect.gameObject.GetComponents(typeof(ILayoutIgnorer)).Any(c => (!(c is Behaviour b) || b.isActiveAndEnabled) && ((ILayoutIgnorer)c).ignoreLayout);
                if (!ignore) m_RectChildren.Add(rect);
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
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            Rect r = rectTransform.rect;
            float available = axis == 0 ? r.width : r.height;
            return (axis == 0 ? padding.left : padding.top) + (available - required) * GetAlignmentOnAxis(axis);
        }
        protected float GetAlignmentOnAxis(int axis) { return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f; }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) { SetChildAlongAxisWithScale(rect, axis, pos, 1f); }
        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float scaleFactor)
        {
            if (rect == null) return;
            RectTransformUtility.SetInsetAndSize(rect, axis, pos, rect.sizeDelta[axis], scaleFactor);
        }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size) { SetChildAlongAxisWithScale(rect, axis, pos, size, 1f); }
        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float size, float scaleFactor)
        {
            if (rect == null) return;
            RectTransformUtility.SetInsetAndSize(rect, axis, pos, size, scaleFactor);
        }
        public void SetDirty() { if (IsActive() && rectTransform != null) LayoutRebuilder.RebuildFromRoot(rectTransform); }
        protected virtual void LateUpdate() { if (rectTransform != null && LayoutRebuilder.LayoutRoot(rectTransform) == rectTransform) LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform); }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ChildScaleWidth;
        [SerializeField] protected bool m_ChildScaleHeight;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
        public bool childScaleWidth { get { return m_ChildScaleWidth; } set { m_ChildScaleWidth = value; } }
        public bool childScaleHeight { get { return m_ChildScaleHeight; } set { m_ChildScaleHeight = value; } }

        void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand, out float min, out float preferred, out float flexible)
        {
            if (!controlSize) { min = child.sizeDelta[axis]; preferred = min; flexible = 0f; }
            else { min = LayoutUtility.GetMinSize(child, axis); preferred = LayoutUtility.GetPreferredSize(child, axis); flexible = LayoutUtility.GetFlexibleSize(child, axis); }
            if (childForceExpand) flexible = Mathf.Max(flexible, 1f);
        }
        float ChildScale(RectTransform child, int axis)
        {
            bool use = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
            return use ? child.localScale[axis] : 1f;
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0f;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            foreach (RectTransform child in rectChildren)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, controlSize, forceExpand, out min, out preferred, out flexible);
                float scale = ChildScale(child, axis);
                min *= scale; preferred *= scale; flexible *= scale;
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
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            bool alongOtherAxis = isVertical ^ (axis == 1);
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (RectTransform child in rectChildren)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, controlSize, forceExpand, out min, out preferred, out flexible);
                    float scale = ChildScale(child, axis);
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0f ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace * scale);
                    if (controlSize) SetChildAlongAxisWithScale(child, axis, startOffset, requiredSpace, scale);
                    else
                    {
                        float offsetInCell = (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis;
                        SetChildAlongAxisWithScale(child, axis, startOffset + offsetInCell, scale);
                    }
                }
            }
            else
            {
                float pos = axis == 0 ? padding.left : padding.top;
                float itemFlexibleMultiplier = 0f;
                float surplus = size - GetTotalPreferredSize(axis);
                if (surplus > 0f)
                {
                    if (GetTotalFlexibleSize(axis) == 0f) pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                    else if (GetTotalFlexibleSize(axis) > 0f) itemFlexibleMultiplier = surplus / GetTotalFlexibleSize(axis);
                }
                float minMaxLerp = 0f;
                if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                    minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
                foreach (RectTransform child in rectChildren)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, controlSize, forceExpand, out min, out preferred, out flexible);
                    float scale = ChildScale(child, axis);
                    float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * itemFlexibleMultiplier;
                    if (controlSize) SetChildAlongAxisWithScale(child, axis, pos, childSize, scale);
                    else
                    {
                        float offsetInCell = (childSize - child.sizeDelta[axis]) * alignmentOnAxis;
                        SetChildAlongAxisWithScale(child, axis, pos + offsetInCell, scale);
                    }
                    pos += childSize * scale + spacing;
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

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int minColumns, preferredColumns;
            if (m_Constraint == Constraint.FixedColumnCount) minColumns = preferredColumns = m_ConstraintCount;
            else if (m_Constraint == Constraint.FixedRowCount) minColumns = preferredColumns = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            else { minColumns = 1; preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count)); }
            SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) * minColumns - spacing.x,
                                  padding.horizontal + (cellSize.x + spacing.x) * preferredColumns - spacing.x, -1f, 0);
        }
        public override void CalculateLayoutInputVertical()
        {
            int minRows;
            if (m_Constraint == Constraint.FixedColumnCount) minRows = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            else if (m_Constraint == Constraint.FixedRowCount) minRows = m_ConstraintCount;
            else
            {
                float width = rectTransform.rect.width;
                int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                minRows = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX);
            }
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
            Rect r = rectTransform.rect;
            float width = r.width, height = r.height;
            int count = rectChildren.Count;
            int cellCountX = 1, cellCountY = 1;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;
                if (count > cellCountX) cellCountY = count / cellCountX + (count % cellCountX > 0 ? 1 : 0);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellCountY = m_ConstraintCount;
                if (count > cellCountY) cellCountX = count / cellCountY + (count % cellCountY > 0 ? 1 : 0);
            }
            else
            {
                cellCountX = cellSize.x + spacing.x <= 0f ? int.MaxValue : Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                cellCountY = cellSize.y + spacing.y <= 0f ? int.MaxValue : Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
            }
            int cornerX = (int)startCorner % 2, cornerY = (int)startCorner / 2;
            int cellsPerMainAxis, actualCellCountX, actualCellCountY;
            if (startAxis == Axis.Horizontal)
            {
                cellsPerMainAxis = cellCountX;
                actualCellCountX = Mathf.Clamp(cellCountX, 1, Math.Max(1, count));
                actualCellCountY = Mathf.Clamp(cellCountY, 1, Math.Max(1, Mathf.CeilToInt(count / (float)cellsPerMainAxis)));
            }
            else
            {
                cellsPerMainAxis = cellCountY;
                actualCellCountY = Mathf.Clamp(cellCountY, 1, Math.Max(1, count));
                actualCellCountX = Mathf.Clamp(cellCountX, 1, Math.Max(1, Mathf.CeilToInt(count / (float)cellsPerMainAxis)));
            }
            Vector2 required = new Vector2(actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x,
                                           actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y);
            Vector2 startOffset = new Vector2(GetStartOffset(0, required.x), GetStartOffset(1, required.y));
            for (int i = 0; i < count; i++)
            {
                int px, py;
                if (startAxis == Axis.Horizontal) { px = i % cellsPerMainAxis; py = i / cellsPerMainAxis; }
                else { px = i / cellsPerMainAxis; py = i % cellsPerMainAxis; }
                if (cornerX == 1) px = actualCellCountX - 1 - px;
                if (cornerY == 1) py = actualCellCountY - 1 - py;
                SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * px, cellSize[0]);
                SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * py, cellSize[1]);
            }
        }
    }
}
