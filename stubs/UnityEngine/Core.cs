// Stand-in for the Unity engine: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour. Plain, but its state is real: the object tree, components, active flags, layers,
// Find, Instantiate (a Unity-like copy of serialized fields) and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        internal bool destroyQueued;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { PlayerLoop.DestroyLater(obj, t); return; }
            PlayerLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, and the object is destroyed at once whatever it is.
        /// Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            PlayerLoop.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.sceneHandle = Scene.DontDestroyHandle;
            foreach (Transform t in go.transform.root.SelfAndDescendants()) t.gameObject.sceneHandle = Scene.DontDestroyHandle;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, new Pose(position, rotation), true); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.AllInHierarchyOrder())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in GameObject.AllInHierarchyOrder())
                if (go.activeInHierarchy) foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            return list.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        /// <summary>Called on the copy made by Instantiate after its fields were copied.</summary>
        internal virtual void OnCloned(Object original) { }
    }

    internal struct Pose
    {
        public Vector3 position; public Quaternion rotation;
        public Pose(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal int sceneHandle;
        Transform trans;

        /// <summary>
        /// Any int is stored as given. Unity accepts only layers 0 to 31 and logs an error for
        /// anything else.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag. Unity's tag setter throws a UnityException when the tag
        /// is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManager.CurrentHandleForNewObjects;
            bool rect = components.Contains(typeof(RectTransform));
            trans = rect ? new RectTransform() : new Transform();
            trans.Attach(this);
            this.components.Add(trans);
            GameObject.Register(this);
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = trans; t != null; t = t.parentInternal) if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            var before = trans.SelfAndDescendants().Select(t => t.gameObject).ToDictionary(g => g, g => g.activeInHierarchy);
            activeSelfFlag = value;
            PlayerLoop.ActiveChanged(before);
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = trans;
            t.localPositionInternal = old.localPositionInternal; t.localRotationInternal = old.localRotationInternal; t.localScaleInternal = old.localScaleInternal;
            t.Attach(this);
            t.parentInternal = old.parentInternal;
            if (old.parentInternal != null) { int i = old.parentInternal.children.IndexOf(old); old.parentInternal.children[i] = t; }
            foreach (Transform c in old.children) { c.parentInternal = t; t.children.Add(c); }
            old.children.Clear();
            components[components.IndexOf(old)] = t;
            trans = t;
        }

        /// <summary>
        /// DisallowMultipleComponent is never checked here, so a second copy of such a component is
        /// always added. Unity refuses to add the second copy.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return trans;
            if (type == typeof(RectTransform))
            {
                if (trans is RectTransform) return trans;
                ReplaceTransform(new RectTransform());
                return trans;
            }
            // Only one required type per attribute is read. Unity's RequireComponent also takes up
            // to three types and adds each one missing.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in trans.SelfAndDescendants())
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parentInternal)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // ---- registry ----
        static readonly List<GameObject> all = new List<GameObject>();
        static void Register(GameObject go) { all.Add(go); }
        internal static void Unregister(GameObject go) { all.Remove(go); }
        internal static IEnumerable<GameObject> Roots()
        {
            return all.Where(g => !g.destroyed && g.trans.parentInternal == null).ToList();
        }
        internal static IEnumerable<GameObject> AllInHierarchyOrder()
        {
            foreach (GameObject r in Roots())
                foreach (Transform t in r.trans.SelfAndDescendants()) yield return t.gameObject;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in AllInHierarchyOrder())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.trans;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentInternal;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && rooted && t.parentInternal != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject go) { owner = go; }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                bool before = isActiveAndEnabled;
                enabledFlag = value;
                PlayerLoop.EnabledChanged(this, before);
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }
        /// <summary>Told when the object's active state or this enabled flag changed.</summary>
        internal virtual void OnActiveChanged(bool activeAndEnabled) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakeCalled, startCalled, onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<PlayerLoop.Invocation> invokes = new List<PlayerLoop.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return PlayerLoop.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
            var e = m.Invoke(this, args) as IEnumerator;
            return e == null ? null : PlayerLoop.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (ReferenceEquals(c.root, routine)) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionInternal = Vector3.zero;
        internal Quaternion localRotationInternal = Quaternion.identity;
        internal Vector3 localScaleInternal = Vector3.one;

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public void SetSiblingIndex(int index)
        {
            // On a root object this does nothing, because only children lists are reordered. Unity
            // also reorders root objects within their scene.
            if (parentInternal == null) return;
            var list = parentInternal.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentInternal) if (t == p) return true; return false; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            var before = SelfAndDescendants().Select(t => t.gameObject).ToDictionary(g => g, g => g.activeInHierarchy);
            if (parentInternal != null) parentInternal.children.Remove(this);
            parentInternal = p == null ? null : p;
            if (parentInternal != null)
            {
                parentInternal.children.Add(this);
                foreach (Transform t in SelfAndDescendants()) t.gameObject.sceneHandle = parentInternal.gameObject.sceneHandle;
            }
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = parentInternal == null ? Vector3.one : parentInternal.lossyScale;
                localScaleInternal = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            PlayerLoop.ActiveChanged(before);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (!c.destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return localPositionInternal; } set { localPositionInternal = value; } }
        public Quaternion localRotation { get { return localRotationInternal; } set { localRotationInternal = value; } }
        public Vector3 localScale { get { return localScaleInternal; } set { localScaleInternal = value; } }
        public Vector3 localEulerAngles { get { return localRotationInternal.eulerAngles; } set { localRotationInternal = Quaternion.Euler(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPositionInternal, localRotationInternal, localScaleInternal);
                return parentInternal == null ? m : parentInternal.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return parentInternal == null ? localPositionInternal : parentInternal.TransformPoint(localPositionInternal); }
            set { localPositionInternal = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentInternal == null ? localRotationInternal : parentInternal.rotation * localRotationInternal; }
            set { localRotationInternal = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleInternal;
                // The scale is the plain product of local scales down the chain, so the rotations
                // of parents are ignored. Unity's lossyScale is taken from the full matrix, so a
                // rotated, scaled parent skews it.
                for (Transform t = parentInternal; t != null; t = t.parentInternal) s = Vector3.Scale(s, t.localScaleInternal);
                return s;
            }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotationInternal = localRotationInternal * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotationInternal = localRotationInternal * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    /// <summary>
    /// Only Self is defined. Unity also has World = 0, which here can only be passed as a cast
    /// value or a default, and that takes the world branch in Rotate.
    /// </summary>
    public enum Space { Self = 1 }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        /// <summary>The rectangle in local space; anchors spread over the parent's rect.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform p = parent as RectTransform;
                if (p != null) { Rect pr = p.rect; size += Vector2.Scale(anchorMax - anchorMin, new Vector2(pr.width, pr.height)); }
                else if (anchorMax != anchorMin) size += Vector2.Scale(anchorMax - anchorMin, new Vector2(Screen.width, Screen.height));
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public class UnityException : Exception { public UnityException(string m) : base(m) { } }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The single type is kept in m_Type0. Unity's attribute also has m_Type1 and m_Type2,
        /// filled by its two- and three-type constructors.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string h) { header = h; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}
