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
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int full, shortName, tag;
        internal float normTime, len, spd;
        internal bool looping;
        public int fullPathHash { get { return full; } }
        public int shortNameHash { get { return shortName; } }
        public int nameHash { get { return full; } }
        public int tagHash { get { return tag; } }
        public float normalizedTime { get { return normTime; } }
        public float length { get { return len; } }
        public float speed { get { return spd; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return looping; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == full || h == shortName; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == this.tag; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }
    public class Avatar : Object
    {
        public bool isHuman = true;
        public bool isValid { get { return true; } }
    }

    /// <summary>A clip a host describes so that an animation event fires without the clip asset: when
    /// the parameter is set to match (a trigger set, or a bool/int/float changing to value), after
    /// length seconds of animator time the method function is called, as Unity's animation events do.</summary>
    public class PlaceholderClip
    {
        public string parameter;
        /// <summary>null: a trigger; true/false: a bool; a number: an int or float.</summary>
        public object value;
        public float length;
        public string function;
        public object argument;
        /// <summary>Optional: the state name layer 0 enters when the clip starts (for state info).</summary>
        public string state;
    }

    /// <summary>The event an animation event method may take as its parameter.</summary>
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public float time;
        public AnimatorStateInfo animatorStateInfo;
        public AnimationState animationState;
    }

    public class Animator : Behaviour
    {
        internal static readonly List<Animator> all = new List<Animator>();

        class Param
        {
            public string name;
            public AnimatorControllerParameterType type;
            public float f, defF;
            public int i, defI;
            public bool b, defB;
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
        /// <summary>Whether OnAnimatorIK(layer) is sent each animation step (Unity sends it when the
        /// controller's layer has IK Pass on, which isn't known here).</summary>
        public bool ikPass = true;

        float spd = 1f;
        bool rootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public AnimatorCullingMode cullingMode = AnimatorCullingMode.AlwaysAnimate;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
        public bool fireEvents = true;
        public bool logWarnings = true;
        public bool keepAnimatorControllerStateOnDisable;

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
            pars = o.pars.Select(p => new Param { name = p.name, type = p.type, f = p.defF, defF = p.defF, i = p.defI, defI = p.defI, b = p.defB, defB = p.defB }).ToList();
            layers = o.layers.Select(l => new Layer { name = l.name, weight = l.weight }).ToList();
            running = new List<Running>();
        }

        public float speed { get { return spd; } set { spd = value; } }
        public bool applyRootMotion { get { return rootMotion; } set { rootMotion = value; } }
        public bool hasRootMotion { get { return false; } }
        public bool isHuman { get { return avatar == null || avatar.isHuman; } }
        public bool isInitialized { get { return true; } }
        public bool isOptimizable { get { return false; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 angularVelocity { get { return Vector3.zero; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 bodyPosition { get { return transform.position; } set { } }
        public Quaternion bodyRotation { get { return transform.rotation; } set { } }
        public float humanScale { get { return 1f; } }
        public float feetPivotActive { get; set; }
        public bool stabilizeFeet { get; set; }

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
        Param Find(int id) { foreach (Param p in pars) if (StringToHash(p.name) == id) return p; return null; }
        Param Ensure(string name, AnimatorControllerParameterType type)
        {
            if (name == null) throw new ArgumentNullException("name");
            Param p = Find(name);
            if (p == null) { p = new Param { name = name, type = type }; pars.Add(p); return p; }
            bool compatible = p.type == type || (type == AnimatorControllerParameterType.Bool && p.type == AnimatorControllerParameterType.Trigger);
            if (!compatible)
            {
                if (logWarnings) Debug.LogWarning("Parameter type '" + type + "' does not match '" + name + "' (" + p.type + ")");
                return null;
            }
            return p;
        }
        Param EnsureId(int id, AnimatorControllerParameterType type)
        {
            Param p = Find(id);
            if (p != null) return p.type == type || (type == AnimatorControllerParameterType.Bool && p.type == AnimatorControllerParameterType.Trigger) ? p : null;
            string n;
            lock (names) if (!names.TryGetValue(id, out n)) n = id.ToString();
            return Ensure(n, type);
        }

        /// <summary>Declares a parameter with its default value, as the controller asset would.</summary>
        public Animator AddParameter(string name, AnimatorControllerParameterType type, object defaultValue = null)
        {
            Param p = Find(name);
            if (p == null) { p = new Param { name = name }; pars.Add(p); }
            p.type = type;
            if (defaultValue != null)
            {
                if (type == AnimatorControllerParameterType.Float) p.f = p.defF = Convert.ToSingle(defaultValue);
                else if (type == AnimatorControllerParameterType.Int) p.i = p.defI = Convert.ToInt32(defaultValue);
                else p.b = p.defB = Convert.ToBoolean(defaultValue);
            }
            return this;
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
                return pars.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type, defaultFloat = p.defF, defaultInt = p.defI, defaultBool = p.defB }).ToArray();
            }
        }
        public int parameterCount { get { return pars.Count; } }
        public AnimatorControllerParameter GetParameter(int index)
        {
            if (index < 0 || index >= pars.Count) throw new IndexOutOfRangeException("Index must be between 0 and " + pars.Count);
            return parameters[index];
        }

        public void SetBool(string name, bool value) { SetBoolOn(Ensure(name, AnimatorControllerParameterType.Bool), value); }
        public void SetBool(int id, bool value) { SetBoolOn(EnsureId(id, AnimatorControllerParameterType.Bool), value); }
        void SetBoolOn(Param p, bool value)
        {
            if (p == null) return;
            bool changed = p.b != value;
            p.b = value;
            if (p.type == AnimatorControllerParameterType.Trigger) { if (value) Triggered(p); return; }
            if (changed) Changed(p, value);
        }
        public bool GetBool(string name) { Param p = Find(name); return p != null && p.b; }
        public bool GetBool(int id) { Param p = Find(id); return p != null && p.b; }

        public void SetFloat(string name, float value) { SetFloatOn(Ensure(name, AnimatorControllerParameterType.Float), value); }
        public void SetFloat(int id, float value) { SetFloatOn(EnsureId(id, AnimatorControllerParameterType.Float), value); }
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
        public float GetFloat(int id) { Param p = Find(id); return p == null ? 0f : p.f; }

        public void SetInteger(string name, int value) { SetIntOn(Ensure(name, AnimatorControllerParameterType.Int), value); }
        public void SetInteger(int id, int value) { SetIntOn(EnsureId(id, AnimatorControllerParameterType.Int), value); }
        void SetIntOn(Param p, int value)
        {
            if (p == null) return;
            bool changed = p.i != value;
            p.i = value;
            if (changed) Changed(p, value);
        }
        public int GetInteger(string name) { Param p = Find(name); return p == null ? 0 : p.i; }
        public int GetInteger(int id) { Param p = Find(id); return p == null ? 0 : p.i; }

        /// <summary>A trigger stays set until a placeholder clip consumes it or ResetTrigger.</summary>
        public void SetTrigger(string name) { Param p = Ensure(name, AnimatorControllerParameterType.Trigger); if (p != null) { p.b = true; Triggered(p); } }
        public void SetTrigger(int id) { Param p = EnsureId(id, AnimatorControllerParameterType.Trigger); if (p != null) { p.b = true; Triggered(p); } }
        public void ResetTrigger(string name) { Param p = Find(name); if (p != null && p.type == AnimatorControllerParameterType.Trigger) p.b = false; }
        public void ResetTrigger(int id) { Param p = Find(id); if (p != null && p.type == AnimatorControllerParameterType.Trigger) p.b = false; }
        public bool IsParameterControlledByCurve(string name) { return false; }

        // ---- placeholder clips ----
        void Triggered(Param p)
        {
            bool started = false;
            foreach (PlaceholderClip c in clips.ToArray())
                if (c.parameter == p.name && c.value == null) { StartClip(c); started = true; }
            if (started) p.b = false;
        }
        void Changed(Param p, object value)
        {
            foreach (PlaceholderClip c in clips.ToArray())
            {
                if (c.parameter != p.name || c.value == null) continue;
                bool match;
                if (c.value is bool cb) match = value is bool vb && vb == cb;
                else if (value is bool) match = false;
                else
                {
                    try { match = Convert.ToDouble(c.value) == Convert.ToDouble(value); }
                    catch (Exception) { match = false; }
                }
                if (match) StartClip(c);
            }
        }
        void StartClip(PlaceholderClip c)
        {
            running.Add(new Running { clip = c });
            if (!string.IsNullOrEmpty(c.state))
            {
                EnterState(LayerAt(0), c.state, null);
                LayerAt(0).length = c.length > 0f ? c.length : 1f;
            }
        }

        void FireEvent(PlaceholderClip c)
        {
            if (!fireEvents || string.IsNullOrEmpty(c.function) || gameObject == null) return;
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
            if (type == typeof(AnimationEvent))
            {
                var e = new AnimationEvent { functionName = c.function, time = c.length, animatorStateInfo = GetCurrentAnimatorStateInfo(0) };
                if (a is string s) e.stringParameter = s;
                else if (a is int i) { e.intParameter = i; e.floatParameter = i; }
                else if (a is float || a is double) e.floatParameter = Convert.ToSingle(a);
                else if (a is Object o) e.objectReferenceParameter = o;
                return e;
            }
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
        public int layerCount { get { return layers.Count; } }
        public string GetLayerName(int layerIndex) { return LayerAt(layerIndex).name; }
        public int GetLayerIndex(string layerName) { return layers.FindIndex(l => l.name == layerName); }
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
        public void Play(string stateName) { PlayState(stateName, null, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { PlayState(stateName, null, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { PlayState(stateName, null, layer, normalizedTime); }
        public void Play(int stateNameHash) { PlayState(null, stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { PlayState(null, stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { PlayState(null, stateNameHash, layer, normalizedTime); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Layer l = LayerAt(layer);
            PlayState(stateName, null, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / l.length);
        }
        public void CrossFade(string stateName, float transitionDuration) { PlayState(stateName, null, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { PlayState(stateName, null, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { PlayState(stateName, null, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { PlayState(null, stateNameHash, layer, normalizedTime); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1) { PlayState(stateName, null, layer, float.NegativeInfinity); }
        public bool HasState(int layerIndex, int stateID) { return true; }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = LayerAt(layerIndex);
            return new AnimatorStateInfo { full = l.full, shortName = l.shortName, normTime = l.length > 0f ? l.time / l.length : 0f, len = l.length, spd = 1f, looping = true };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public void Rebind()
        {
            foreach (Param p in pars) { p.f = p.defF; p.i = p.defI; p.b = p.defB; }
            foreach (Layer l in layers) { l.full = l.shortName = 0; l.time = 0f; }
            running.Clear();
        }

        // ---- IK and bones: nothing to pose here ----
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return transform.position; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { return transform.rotation; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return 0f; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { return 0f; }
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public void SetLookAtWeight(float weight, float bodyWeight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, int targetBodyPart, object weightMask, float startNormalizedTime) { }

        // ---- stepping ----
        /// <summary>Advances this animator by deltaTime, as Unity's manual Animator.Update does.</summary>
        public void Update(float deltaTime) { Step(deltaTime); }

        /// <summary>Each frame after LateUpdate: state time advances, finished placeholder clips fire
        /// their events, then OnAnimatorMove and (if ikPass) OnAnimatorIK(0) go to the scripts.</summary>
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
            if (ikPass && !destroyed && isActiveAndEnabled) Send("OnAnimatorIK", 0);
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
        public bool legacy = true;
        public float frameRate = 60f;
        public WrapMode wrapMode = WrapMode.Default;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).ToArray(); }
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
        public bool animatePhysics;
        public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;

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
        public AnimationState this[string name] { get { return State(name, true); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { AnimationState s = State(name, false); return s == null ? null : s.clip; }
        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = State(newName, false);
            if (s == null) states.Add(new AnimationState { name = newName, clip = clip });
            else s.clip = clip;
        }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.enabled; }
        /// <summary>Starts the state without rewinding it (a stopped state was rewound by Stop).</summary>
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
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
        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Blend(string animation) { State(animation, true).enabled = true; }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = State(name, false); if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = State(name, false); if (s != null) s.time = 0f; }
        public void Sample() { }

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
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
}
