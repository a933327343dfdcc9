// Stand-in for the Unity engine: animation. The Animator is a parameter store with per-layer state
// info (no controller asset, no poses); parameters come into existence when first set. A host can
// describe placeholder clips on an Animator so that the animation events the game waits for still
// fire. The legacy Animation component keeps AnimationStates whose time advances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Animator and legacy Animation without controller assets. An Animator stores
    /// parameters and, for each layer, a current state hash and a time in seconds; no transition
    /// graph runs, so only Play changes a state. Each frame, Animator.StepAll advances every active
    /// animator and starts the clips for bools that changed. It then fires the events of
    /// placeholder clips whose length has elapsed, by calling matching methods on the object's
    /// MonoBehaviours through reflection, and sends OnAnimatorMove and OnAnimatorIK. Last, it steps
    /// the legacy Animation states. Instantiate copies parameter names and types, layer names and
    /// weights, and clip descriptions, but starts with fresh values, times and running clips.
    /// </summary>
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }
    public enum WrapMode { Once = 1, Default = 0, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int full, shortName;
        internal float normTime;
        public int fullPathHash { get { return full; } }
        public float normalizedTime { get { return normTime; } }
    }

    /// <summary>A clip a host describes so that an animation event fires without the clip asset: when
    /// the parameter is set to match (a trigger set, or a bool/int/float changing to value; a bool as
    /// the animator's update finds it), after length seconds of animator time the method function is
    /// called, as Unity's animation events do, unless the parameter changes to another value first.</summary>
    public class PlaceholderClip
    {
        public string parameter;
        /// <summary>null: a trigger; true/false: a bool; a number: an int or float.</summary>
        public object value;
        public float length;
        public string function;
        public object argument;
    }

    public class Animator : Behaviour
    {
        internal static readonly List<Animator> all = new List<Animator>();

        class Param
        {
            public string name;
            public AnimatorControllerParameterType type;
            public float f;
            public int i;
            public bool b;
            /// <summary>A bool's value at the animator's last update.</summary>
            public bool seen;
        }
        class Layer
        {
            public string name;
            public int full, shortName;
            public float time, length = 1f, weight;
        }
        class Running { public PlaceholderClip clip; public float elapsed; }

        [NonSerialized] List<Param> pars = new List<Param>();
        [NonSerialized] List<Layer> layers = new List<Layer>();
        [NonSerialized] List<Running> running = new List<Running>();
        /// <summary>Placeholder clips described by the host (see PlaceholderClip); copied by Instantiate.</summary>
        public readonly List<PlaceholderClip> clips = new List<PlaceholderClip>();

        float spd = 1f;

        public Animator()
        {
            all.Add(this);
            layers.Add(new Layer { name = "Base Layer", weight = 1f });
        }
        internal override void OnCloned(Object original)
        {
            var o = (Animator)original;
            clips.Clear();
            clips.AddRange(o.clips);
            pars = o.pars.Select(p => new Param { name = p.name, type = p.type }).ToList();
            layers = o.layers.Select(l => new Layer { name = l.name, weight = l.weight }).ToList();
            running = new List<Running>();
        }

        public float speed { get { return spd; } set { spd = value; } }
        /// <summary>No root motion here: the animator never moves its object.</summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }

        // ---- hashes ----
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        /// <summary>A stable hash of the name.</summary>
        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            int h = NameHash.Of(name);
            lock (names) names[h] = name;
            return h;
        }

        // ---- parameters ----
        Param Find(string name) { foreach (Param p in pars) if (p.name == name) return p; return null; }
        /// <summary>
        /// In Unity, setting a parameter the controller lacks logs a warning and changes nothing;
        /// here an unknown name is created with the type of the first call, so a misspelled name
        /// silently becomes a new parameter. A later call of another type logs and returns null,
        /// except that a Bool call on a Trigger is accepted, which lets SetBool fire triggers.
        /// </summary>
        Param Ensure(string name, AnimatorControllerParameterType type)
        {
            if (name == null) throw new ArgumentNullException("name");
            Param p = Find(name);
            if (p == null) { p = new Param { name = name, type = type }; pars.Add(p); return p; }
            bool compatible = p.type == type || (type == AnimatorControllerParameterType.Bool && p.type == AnimatorControllerParameterType.Trigger);
            if (!compatible)
            {
                Debug.LogWarning("Parameter type '" + type + "' does not match '" + name + "' (" + p.type + ")");
                return null;
            }
            return p;
        }

        /// <summary>Describes a placeholder clip (see PlaceholderClip).</summary>
        public Animator AddClip(string parameter, object value, float length, string function, object argument = null)
        {
            clips.Add(new PlaceholderClip { parameter = parameter, value = value, length = length, function = function, argument = argument });
            return this;
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return pars.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();
            }
        }

        public void SetBool(string name, bool value) { SetBoolOn(Ensure(name, AnimatorControllerParameterType.Bool), value); }
        void SetBoolOn(Param p, bool value)
        {
            if (p == null) return;
            p.b = value;
            if (p.type == AnimatorControllerParameterType.Trigger && value) Triggered(p);
        }
        public bool GetBool(string name) { Param p = Find(name); return p != null && p.b; }

        public void SetFloat(string name, float value) { SetFloatOn(Ensure(name, AnimatorControllerParameterType.Float), value); }
        /// <summary>Moves the value toward the target, damped over dampTime seconds.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            Param p = Ensure(name, AnimatorControllerParameterType.Float);
            if (p == null) return;
            float v = dampTime <= 0f ? value : p.f + (value - p.f) * (1f - (float)Math.Exp(-deltaTime / dampTime));
            SetFloatOn(p, v);
        }
        void SetFloatOn(Param p, float value)
        {
            if (p == null) return;
            bool changed = p.f != value;
            p.f = value;
            if (changed) Changed(p, value);
        }
        public float GetFloat(string name) { Param p = Find(name); return p == null ? 0f : p.f; }

        public void SetInteger(string name, int value) { SetIntOn(Ensure(name, AnimatorControllerParameterType.Int), value); }
        void SetIntOn(Param p, int value)
        {
            if (p == null) return;
            bool changed = p.i != value;
            p.i = value;
            if (changed) Changed(p, value);
        }
        public int GetInteger(string name) { Param p = Find(name); return p == null ? 0 : p.i; }

        /// <summary>A trigger stays set until a placeholder clip consumes it or ResetTrigger.</summary>
        public void SetTrigger(string name) { Param p = Ensure(name, AnimatorControllerParameterType.Trigger); if (p != null) { p.b = true; Triggered(p); } }

        // ---- placeholder clips ----
        void Triggered(Param p)
        {
            bool started = false;
            foreach (PlaceholderClip c in clips.ToArray())
                if (c.parameter == p.name && c.value == null) { StartClip(c); started = true; }
            if (started) p.b = false;
        }
        /// <summary>The parameter's clips of the value it left stop, without their events (the state
        /// machine leaves their state); those of the new value start.</summary>
        void Changed(Param p, object value)
        {
            running.RemoveAll(r => r.clip.parameter == p.name && r.clip.value != null && !Matches(r.clip, value));
            foreach (PlaceholderClip c in clips.ToArray())
                if (c.parameter == p.name && c.value != null && Matches(c, value)) StartClip(c);
        }
        static bool Matches(PlaceholderClip c, object value)
        {
            if (c.value is bool cb) return value is bool vb && vb == cb;
            if (value is bool) return false;
            try { return Convert.ToDouble(c.value) == Convert.ToDouble(value); }
            catch (Exception) { return false; }
        }
        void StartClip(PlaceholderClip c) { running.Add(new Running { clip = c }); }

        void FireEvent(PlaceholderClip c)
        {
            if (string.IsNullOrEmpty(c.function) || gameObject == null) return;
            bool received = false;
            foreach (Component comp in gameObject.components.ToArray())
            {
                var mb = comp as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = EventMethod(mb.GetType(), c.function, c.argument != null);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? new object[0] : new[] { EventArgument(ps[0].ParameterType, c) };
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException ex) { PlayerLoop.Report(ex.InnerException); }
                catch (Exception ex) { PlayerLoop.Report(ex); }
            }
            if (!received) Debug.LogError("AnimationEvent '" + c.function + "' on animator " + name + " has no receiver! Are you missing a component?");
        }
        static MethodInfo EventMethod(Type type, string function, bool hasArgument)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == function && x.GetParameters().Length <= 1).ToList();
                if (ms.Count == 0) continue;
                return ms.OrderBy(x => (x.GetParameters().Length == 1) == hasArgument ? 0 : 1).First();
            }
            return null;
        }
        object EventArgument(Type type, PlaceholderClip c)
        {
            object a = c.argument;
            if (a == null) return type == typeof(string) ? "" : type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(a)) return a;
            try { return Convert.ChangeType(a, type, System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception) { return type.IsValueType ? Activator.CreateInstance(type) : null; }
        }

        // ---- layers and states ----
        Layer LayerAt(int i)
        {
            if (i < 0) i = 0;
            while (layers.Count <= i) layers.Add(new Layer { name = "Layer " + layers.Count });
            return layers[i];
        }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : LayerAt(layerIndex).weight; }
        public void SetLayerWeight(int layerIndex, float weight) { LayerAt(layerIndex).weight = weight; }

        void EnterState(Layer l, string stateName, int? hash)
        {
            string n = stateName;
            if (n == null && hash.HasValue) lock (names) names.TryGetValue(hash.Value, out n);
            if (n == null) { l.full = l.shortName = hash ?? 0; return; }
            int dot = n.LastIndexOf('.');
            string shortN = dot >= 0 ? n.Substring(dot + 1) : n;
            string fullN = dot >= 0 ? n : l.name + "." + n;
            l.full = StringToHash(fullN);
            l.shortName = StringToHash(shortN);
        }
        void PlayState(string stateName, int? hash, int layer, float normalizedTime)
        {
            Layer l = LayerAt(layer < 0 ? 0 : layer);
            int before = l.full;
            EnterState(l, stateName, hash);
            if (float.IsNegativeInfinity(normalizedTime)) { if (l.full != before) l.time = 0f; }
            else l.time = normalizedTime * l.length;
        }
        public void Play(int stateNameHash, int layer, float normalizedTime) { PlayState(null, stateNameHash, layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = LayerAt(layerIndex);
            // Every layer keeps a length of 1, so normalizedTime here is the seconds spent in the
            // state, scaled by speed (0.5 s at speed 1 gives 0.5). In Unity it is a fraction of
            // the clip's length, so the two differ for any clip that is not exactly 1 second long.
            return new AnimatorStateInfo { full = l.full, shortName = l.shortName, normTime = l.length > 0f ? l.time / l.length : 0f };
        }

        // ---- IK and bones: nothing to pose here ----
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }

        // ---- stepping ----
        /// <summary>Advances this animator by deltaTime, as Unity's manual Animator.Update does.</summary>

        /// <summary>Each frame after LateUpdate: state time advances, finished placeholder clips fire
        /// their events, then OnAnimatorMove and OnAnimatorIK(0) go to the scripts.</summary>
        internal static void StepAll(float dt)
        {
            foreach (Animator a in all.ToArray())
            {
                if (a.destroyed) { all.Remove(a); continue; }
                if (a.gameObject == null || !a.isActiveAndEnabled) continue;
                a.Step(dt);
            }
            Animation.StepAll(dt);
        }

        void Step(float dt)
        {
            // A bool's clips start when the animator's update finds it changed, so a bool set and set
            // back between two updates (a menu closed and opened again in one frame) starts none.
            foreach (Param p in pars.ToArray())
                if (p.type == AnimatorControllerParameterType.Bool && p.b != p.seen) { p.seen = p.b; Changed(p, p.b); }
            float adt = dt * spd;
            foreach (Layer l in layers) l.time += adt;
            foreach (Running r in running.ToArray())
            {
                if (destroyed || !isActiveAndEnabled) break;
                r.elapsed += Math.Max(0f, adt);
                if (r.elapsed >= r.clip.length)
                {
                    running.Remove(r);
                    FireEvent(r.clip);
                }
            }
            if (destroyed || gameObject == null || !isActiveAndEnabled) return;
            Send("OnAnimatorMove");
            if (!destroyed && isActiveAndEnabled) Send("OnAnimatorIK", 0);
        }
        void Send(string message, params object[] args)
        {
            foreach (Component c in gameObject.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !mb.isActiveAndEnabled) continue;
                if (PlayerLoop.FindMethod(mb.GetType(), message) != null) PlayerLoop.CallMessage(mb, message, args);
            }
        }
    }

    // ---------------------------------------------------------------- legacy animation

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public float weight;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode = WrapMode.Default;
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    /// <summary>The legacy Animation component. Asking for a state by a name it doesn't know makes a
    /// placeholder state with a 1 second clip (the clip assets aren't here).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        internal static readonly List<Animation> all = new List<Animation>();
        [NonSerialized] List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;

        public Animation() { all.Add(this); }
        internal override void OnCloned(Object original)
        {
            states = ((Animation)original).states.Select(s => new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode, layer = s.layer }).ToList();
        }
        internal override void OnActiveChanged(bool activeAndEnabled)
        {
            if (activeAndEnabled && playAutomatically && clip != null && !isPlaying) Play();
        }

        AnimationState State(string n, bool create)
        {
            foreach (AnimationState s in states) if (s.name == n) return s;
            if (!create) return null;
            AnimationClip c = clip != null && clip.name == n ? clip : new AnimationClip { name = n };
            var st = new AnimationState { name = n, clip = c };
            states.Add(st);
            return st;
        }
        /// <summary>
        /// Unity returns null for a name the component has no clip for; this indexer never does,
        /// and instead makes a state on the spot.
        /// </summary>
        public AnimationState this[string name] { get { return State(name, true); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }
        /// <summary>Starts the state without rewinding it (a stopped state was rewound when it stopped).</summary>
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        /// <summary>
        /// Unity refuses to play a state it cannot find and returns false; here the state is
        /// created and true is always returned.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = State(animation, true);
            foreach (AnimationState o in states)
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
            s.enabled = true;
            s.weight = 1f;
            return true;
        }
        public bool Play() { return clip != null && Play(clip.name); }

        internal static void StepAll(float dt)
        {
            foreach (Animation a in all.ToArray())
            {
                if (a.destroyed) { all.Remove(a); continue; }
                if (a.gameObject == null || !a.isActiveAndEnabled) continue;
                foreach (AnimationState s in a.states.ToArray())
                {
                    if (!s.enabled) continue;
                    s.time += dt * s.speed;
                    WrapMode wm = s.wrapMode != WrapMode.Default ? s.wrapMode : a.wrapMode != WrapMode.Default ? a.wrapMode : s.clip != null ? s.clip.wrapMode : WrapMode.Default;
                    bool ended = s.speed > 0f ? s.time >= s.length : s.speed < 0f && s.time <= 0f;
                    if (!ended) continue;
                    if (wm == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
                    else if (wm == WrapMode.Default || wm == WrapMode.Once) { s.enabled = false; s.time = 0f; }
                }
            }
        }
    }
}
