// Stand-in for the Unity engine: the player loop that a host steps frame by frame (the
// MonoBehaviour life cycle, coroutines, Invoke and CancelInvoke, deferred Destroy, scene
// switching), Time, yield instructions, scenes, and Instantiate's copy of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host calls: register scenes, load one, step frames, quit.</summary>
    public static class PlayerLoop
    {
        /// <summary>Script execution order by type name (lower runs first), as Unity's project settings hold it.</summary>
        public static readonly Dictionary<string, int> executionOrder = new Dictionary<string, int>();
        /// <summary>Scene setups by name: each creates that scene's objects.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<string> sceneOrder = new List<string>();
        /// <summary>Exceptions thrown by game callbacks (Unity logs them and goes on).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quitting;

        internal class Invocation { public string method; public float time; public float repeat; }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingSync = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        static int deferDepth;
        static float fixedAccumulator;
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOp;

        public static void RegisterScene(string name, Action setup)
        {
            scenes[name] = setup;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        static int Order(MonoBehaviour mb)
        {
            int o;
            return executionOrder.TryGetValue(mb.GetType().Name, out o) ? o : 0;
        }
        static List<MonoBehaviour> Sorted(IEnumerable<MonoBehaviour> list)
        {
            return list.Select((b, i) => new { b, i }).OrderBy(x => Order(x.b)).ThenBy(x => x.i).Select(x => x.b).ToList();
        }

        // ---- messages ----
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }
        internal static object CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                object[] a = m.GetParameters().Length == 0 ? new object[0] : args;
                object r = m.Invoke(mb, a);
                // Only the results of Start, OnEnable and Awake are run as coroutines. An
                // OnTriggerEnter that returns an IEnumerator is invoked, but its body never runs,
                // unlike Unity, where it runs as a coroutine.
                if (r is IEnumerator e && (name == "Start" || name == "OnEnable" || name == "Awake")) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); return null; }
        }
        public static void Report(Exception ex)
        {
            exceptions.Add(ex);
            Debug.LogException(ex);
        }

        // ---- life cycle state ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) { behaviours.Add(mb); Sync(new[] { mb }); }
        }
        internal static void ActiveChanged(Dictionary<GameObject, bool> before)
        {
            var changed = before.Where(kv => kv.Key.activeInHierarchy != kv.Value).Select(kv => kv.Key).ToList();
            if (changed.Count == 0) return;
            foreach (GameObject go in changed)
                foreach (Component c in go.components)
                    if (c is Behaviour b) b.OnActiveChanged(go.activeInHierarchy);
            Sync(changed.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList());
        }
        internal static void EnabledChanged(Behaviour b, bool before)
        {
            b.OnActiveChanged(b.isActiveAndEnabled);
            if (b is MonoBehaviour mb) Sync(new[] { mb });
        }

        /// <summary>Between Begin and End no Awake/OnEnable/OnDisable runs; End runs them in execution order.</summary>
        public static void BeginDeferred() { deferDepth++; }
        public static void EndDeferred()
        {
            if (--deferDepth > 0) return;
            var list = pendingSync.ToList();
            pendingSync.Clear();
            Sync(list);
        }

        static void Sync(IEnumerable<MonoBehaviour> list)
        {
            if (deferDepth > 0) { foreach (var mb in list) if (!pendingSync.Contains(mb)) pendingSync.Add(mb); return; }
            foreach (MonoBehaviour mb in Sorted(list))
            {
                if (mb.destroyed || mb.gameObject == null) continue;
                bool active = mb.gameObject.activeInHierarchy;
                if (active && !mb.awakeCalled)
                {
                    mb.awakeCalled = true;
                    CallMessage(mb, "Awake");
                    if (mb.destroyed) continue;
                    active = mb.gameObject.activeInHierarchy;
                }
                if (active && mb.enabledFlag && !mb.onEnableCalled)
                {
                    mb.onEnableCalled = true;
                    CallMessage(mb, "OnEnable");
                }
                else if ((!active || !mb.enabledFlag) && mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    CallMessage(mb, "OnDisable");
                }
                if (!mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o) { if (!o.destroyQueued) { o.destroyQueued = true; destroyQueue.Add(o); } }
        internal static void DestroyLater(Object o, float t) { timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable"); }
                        if (mb.awakeCalled) CallMessage(mb, "OnDestroy");
                    }
                if (go.transform.parentInternal != null) go.transform.parentInternal.children.Remove(go.transform);
                go.transform.parentInternal = null;
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) KillComponent(c);
                    g.destroyed = true;
                    GameObject.Unregister(g);
                }
            }
            else if (o is Component c)
            {
                // Destroying a Transform silently does nothing here, unlike Unity, which logs an
                // error that destroying the transform component is not permitted.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable"); }
                    if (mb.awakeCalled) CallMessage(mb, "OnDestroy");
                }
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void KillComponent(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); behaviours.Remove(mb); }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string methodName)
        {
            var co = new Coroutine(owner, e, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            co.Advance();
            if (!co.done) running.Add(co);
            return co;
        }
        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done) continue;
                if (ready(co)) co.Advance();
            }
            running.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            mb.invokes.Add(new Invocation { method = method, time = Time.time + time, repeat = repeat });
        }

        // ---- the frame ----
        /// <summary>Runs one frame of dt seconds of game time.</summary>
        public static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;

            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            // At most ten fixed steps run per frame, and leftover time stays in the accumulator
            // for later frames. Unity instead bounds a long frame by Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime && steps < 10)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                foreach (MonoBehaviour mb in Sorted(behaviours.ToList())) if (Alive(mb) && mb.startCalled) CallMessage(mb, "FixedUpdate");
                RunCoroutines(co => co.waitFor is WaitForFixedUpdate);
                // Triggers uses an axis-aligned bounds overlap and sends only enter and exit
                // messages. Unity's physics tests the real collider shapes and also sends
                // OnTriggerStay on each fixed step of contact.
                Triggers();
            }

            RunStarts();
            foreach (MonoBehaviour mb in Sorted(behaviours.ToList())) if (Alive(mb) && mb.startCalled) CallMessage(mb, "Update");
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.gameObject.activeInHierarchy || mb.destroyed) continue;
                foreach (Invocation inv in mb.invokes.ToList())
                {
                    if (inv.time > Time.time || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0) inv.time += inv.repeat; else mb.invokes.Remove(inv);
                    CallMessage(mb, inv.method);
                }
            }
            RunCoroutines(co => co.Ready());
            RunStarts();
            AI.NavMeshAgent.StepAll(Time.deltaTime);
            foreach (MonoBehaviour mb in Sorted(behaviours.ToList())) if (Alive(mb) && mb.startCalled) CallMessage(mb, "LateUpdate");
            Animator.StepAll(Time.deltaTime);
            RunCoroutines(co => co.waitFor is WaitForEndOfFrame);

            foreach (var kv in timedDestroy.Where(kv => kv.Key <= Time.time).ToList()) { timedDestroy.Remove(kv); QueueDestroy(kv.Value); }
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                AsyncOperation op = pendingSceneOp;
                pendingScene = null; pendingSceneOp = null;
                LoadSceneNow(s);
                if (op != null) op.Finish();
            }
        }
        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.isActiveAndEnabled; }

        // ---- trigger events: a trigger collider whose bounds meet another collider's, one of
        // them with a Rigidbody, sends OnTriggerEnter/OnTriggerExit to the scripts of both ----
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
        static void Triggers()
        {
            var cols = GameObject.AllInHierarchyOrder().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabledFlag && !c.destroyed).ToList();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider t in cols.Where(c => c.isTrigger))
            {
                Bounds tb = t.bounds;
                foreach (Collider c in cols)
                    if (c != t && c.gameObject != t.gameObject && !now.Contains(new KeyValuePair<Collider, Collider>(c, t))
                        && (t.attachedRigidbody != null || c.attachedRigidbody != null) && tb.Intersects(c.bounds))
                        now.Add(new KeyValuePair<Collider, Collider>(t, c));
            }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) SendTrigger(p, "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) SendTrigger(p, "OnTriggerExit");
            touching = now;
        }
        static void SendTrigger(KeyValuePair<Collider, Collider> p, string message)
        {
            foreach (var side in new[] { p, new KeyValuePair<Collider, Collider>(p.Value, p.Key) })
                if (!side.Key.destroyed && !side.Value.destroyed)
                    foreach (MonoBehaviour mb in side.Key.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (Alive(mb)) CallMessage(mb, message, side.Value);
        }
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Sorted(behaviours.Where(b => !b.startCalled && b.onEnableCalled).ToList()))
            {
                if (!Alive(mb) || mb.startCalled) continue;
                mb.startCalled = true;
                CallMessage(mb, "Start");
            }
        }

        /// <summary>Destroys the active scene's objects (but those kept with DontDestroyOnLoad) and builds the named one.</summary>
        public static void LoadSceneNow(string name)
        {
            Action setup;
            if (!scenes.TryGetValue(name, out setup)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            int old = SceneManager.activeHandle;
            foreach (GameObject root in GameObject.Roots().ToList()) if (root.sceneHandle == old && old != 0) DestroyNow(root);
            Scene scene = SceneManager.NewScene(name);
            BeginDeferred();
            try { setup(); }
            finally { EndDeferred(); }
            SceneManager.RaiseLoaded(scene);
        }

        /// <summary>Sends OnApplicationFocus / OnApplicationPause to every live script.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Sorted(behaviours.ToList())) if (Alive(mb)) CallMessage(mb, message, args);
        }
        /// <summary>Quits as Unity does: OnApplicationQuit to every live script, then OnDisable/OnDestroy.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent and the quitting flag set; no script is disabled or
            // destroyed here. Unity goes on to send OnDisable and OnDestroy as it shuts down.
            quitting = true;
            SendToAll("OnApplicationQuit");
        }
        /// <summary>Forgets every object and scene (tests start from nothing).</summary>
        public static void Reset()
        {
            foreach (GameObject root in GameObject.Roots().ToList()) { root.destroyed = true; foreach (Transform t in root.transform.SelfAndDescendants()) { t.gameObject.destroyed = true; GameObject.Unregister(t.gameObject); foreach (Component c in t.gameObject.components) c.destroyed = true; } }
            behaviours.Clear(); pendingSync.Clear(); running.Clear(); destroyQueue.Clear(); timedDestroy.Clear();
            exceptions.Clear(); touching.Clear(); deferDepth = 0; fixedAccumulator = 0; pendingScene = null; pendingSceneOp = null; quitting = false;
            Time.Reset();
            SceneManager.Reset();
            Animator.all.Clear();
            AI.NavMeshAgent.all.Clear();
        }
    }

    // ---- coroutines and yield instructions ----
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;
        public bool isDone { get { return done; } }
        public float progress { get { return prog; } }
        /// <summary>
        /// This AsyncOperation has no completed event and no allowSceneActivation, unlike Unity's.
        /// </summary>
        internal virtual void Finish() { done = true; prog = 1f; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator e, string methodName)
        {
            this.owner = owner; root = e; this.methodName = methodName;
            stack.Push(e);
        }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready()
        {
            object w = waitFor;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= waitUntil;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
            return true;
        }

        internal void Advance()
        {
            while (!done)
            {
                if (owner.destroyed) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { PlayerLoop.Report(ex); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitFor = y;
                if (y is WaitForSeconds ws) waitUntil = Time.time + ws.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float unscaledTime;
        public static float realtimeSinceStartup;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    /// <summary>Instantiate: copies a GameObject tree with its components; serialized fields are
    /// copied as Unity's serializer does, and references into the copied tree point at the copy.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Pose? pose, bool worldSpace)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var map0 = new Dictionary<object, object>();
                CopyFields(original, copy, map0);
                copy.name = original.name + "(Clone)";
                copy.OnCloned(original);
                return copy;
            }
            PlayerLoop.BeginDeferred();
            try
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                GameObject clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var kv in map.ToList())
                    if (kv.Key is Component sc && !(kv.Key is Transform)) CopyFields(sc, kv.Value, map);
                foreach (var kv in map.ToList()) if (kv.Key is Object so) ((Object)kv.Value).OnCloned(so);
                Transform t = clone.transform;
                if (parent != null) t.SetParent(parent, worldSpace);
                if (pose.HasValue) { t.position = pose.Value.position; t.rotation = pose.Value.rotation; }
                if (original is Component oc) return (Object)map[oc];
                return clone;
            }
            finally { PlayerLoop.EndDeferred(); }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            bool rect = src.transform is RectTransform;
            var go = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : new Type[0]);
            go.layer = src.layer; go.tag = src.tag; go.isStatic = src.isStatic;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            dt.localPositionInternal = st.localPositionInternal; dt.localRotationInternal = st.localRotationInternal; dt.localScaleInternal = st.localScaleInternal;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                map[c] = nc;
            }
            foreach (Transform child in st.children.ToList())
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentInternal = dt;
                dt.children.Add(cc.transform);
            }
            foreach (Component nc in go.components) if (!(nc is Transform)) PlayerLoop.ComponentAdded(nc);
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            // Readonly List fields pass this check and have their contents copied in place by
            // CopyFields. Unity's serializer skips readonly fields entirely.
            if (f.IsInitOnly && !IsList(f.FieldType)) return false;
            if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine");
        }
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                object nv;
                if (!CopyValue(f.FieldType, v, map, out nv)) continue;
                if (!f.IsInitOnly) { f.SetValue(dst, nv); continue; }
                var target = f.GetValue(dst) as IList;
                if (target != null && nv is IList items) { target.Clear(); foreach (object item in items) target.Add(item); }
            }
        }
        static bool IsPlainSerializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine")
                || typeof(Object).IsAssignableFrom(t) || t == typeof(AnimationCurve) || t == typeof(LayerMask);
        }
        static bool CopyValue(Type type, object v, Dictionary<object, object> map, out object result)
        {
            result = null;
            // A null field of a [Serializable] class stays null in the copy. Unity's serializer
            // gives such a field a fresh instance instead of null.
            if (v == null) return IsPlainSerializable(type) || type.IsArray || IsList(type) || type.IsDefined(typeof(SerializableAttribute), false);
            if (v is Object uo)
            {
                object mapped;
                result = map.TryGetValue(uo, out mapped) ? mapped : uo;
                return true;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Namespace == "UnityEngine") { result = v; return true; }
            if (v is AnimationCurve ac) { result = new AnimationCurve(ac.keys); return true; }
            // Instances of other UnityEngine classes, such as a Gradient, are shared with the
            // original rather than copied. Unity's Instantiate gives the clone its own serialized
            // copy.
            if (!t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && !IsList(t) && !t.IsArray && !(v is IDictionary)) { result = v; return true; }
            if (t.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(t.GetElementType(), a.GetValue(i), map, out e)) na.SetValue(e, i); }
                result = na; return true;
            }
            if (IsList(t))
            {
                var l = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object item in l) { object e; CopyValue(et, item, map, out e); nl.Add(e); }
                result = nl; return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType)
            {
                object n = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                // Without DeclaredOnly, GetFields does not return private fields declared in base
                // classes, so a base class's private [SerializeField] fields are left at their
                // defaults. Unity serializes those fields too.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    object e; if (CopyValue(f.FieldType, f.GetValue(v), map, out e)) f.SetValue(n, e);
                }
                result = n; return true;
            }
            return false;
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal const int DontDestroyHandle = -1;
        readonly int handle;
        internal Scene(int h) { handle = h; }
        public string name { get { return handle == DontDestroyHandle ? "DontDestroyOnLoad" : SceneManager.NameOf(handle); } }
        public GameObject[] GetRootGameObjects() { int h = handle; return GameObject.Roots().Where(g => g.sceneHandle == h).ToArray(); }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal static int activeHandle;
        static int nextHandle = 1;
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static int CurrentHandleForNewObjects { get { return activeHandle; } }
        internal static string NameOf(int h) { string n; return names.TryGetValue(h, out n) ? n : ""; }
        internal static Scene NewScene(string name)
        {
            activeHandle = nextHandle++;
            names[activeHandle] = name;
            return new Scene(activeHandle);
        }
        internal static void RaiseLoaded(Scene s) { var h = sceneLoaded; if (h != null) h(s, LoadSceneMode.Single); }
        internal static void Reset() { activeHandle = 0; names.Clear(); sceneLoaded = null; }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene is swapped in all at once at the end of a later Step. Until then progress
            // reads 0.9, then isDone turns true and progress becomes 1, and nothing lets the
            // caller hold activation back as Unity's allowSceneActivation does.
            var op = new AsyncOperation { prog = 0.9f };
            PlayerLoop.pendingScene = sceneName;
            PlayerLoop.pendingSceneOp = op;
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(PlayerLoop.sceneOrder[index]); }
    }
}
