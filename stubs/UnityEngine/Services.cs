// Stand-in for the Unity engine: Input and Screen (set by the host), PlayerPrefs (a file under
// persistentDataPath), Application, Resources (files under dataPath/Resources), Debug, layers,
// colliders and Physics.Raycast against the colliders' world bounds (no simulation), WWW that
// reaches nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, A = 97, Mouse0 = 323 }
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Input as the host sets it for the coming frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetMouseButton(int b) { return mouseHeld[b]; }
        public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
        public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int i) { return touches[i]; }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis missing from the input settings.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        /// <summary>Clears the one-frame flags after a frame ran.</summary>
        public static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            keysDown.Clear(); keysUp.Clear();
            foreach (var k in axes.Keys.ToList()) axes[k] = 0f;
        }
        public static void Reset()
        {
            EndFrame(); for (int i = 0; i < 3; i++) mouseHeld[i] = false;
            touches.Clear(); keysHeld.Clear(); mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160f;
        public static int sleepTimeout;
    }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class SystemInfo
    {
        /// <summary>
        /// Unity reports the device's physical memory in megabytes, while this stub reports the
        /// memory the .NET garbage collector counts as available, so the two can differ.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Application
    {
        /// <summary>The folder that holds Resources/, as Unity's Assets folder does.</summary>
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        /// <summary>A writable folder for saves; the host may point it elsewhere.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "shop-stand-in-save");
        public static int targetFrameRate = -1;
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// Unity opens the address in the system browser, while this stub only records it in
        /// openedUrls and logs it.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url + " (no browser here; nothing opened)");
        }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
    }

    /// <summary>PlayerPrefs kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = FilePath;
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 'n' ? '\n' : c == 'e' ? '=' : c); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "=" + Escape(kv.Value)));
        }
        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits, while this
        /// stub rewrites the whole file on every set.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string v) { Set(key, "s:" + v); }
        public static void SetInt(string key, int v) { Set(key, "i:" + v.ToString(CultureInfo.InvariantCulture)); }
        static string Raw(string key, char kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == kind ? v.Substring(2) : null;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string def) { return Raw(key, 's') ?? def; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int def) { string r = Raw(key, 'i'); return r == null ? def : int.Parse(r, CultureInfo.InvariantCulture); }
    }

    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; content = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); }
        public string text { get { return content; } }
        /// <summary>As in Unity, the text.</summary>
        public override string ToString() { return content; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object result;
        public Object asset { get { return result; } }
    }

    /// <summary>Resources read from files under Application.dataPath/Resources.</summary>
    public static class Resources
    {
        static readonly string[] textExt = { ".txt", ".xml", ".json", ".bytes", ".html", ".htm", ".csv", ".yaml" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        static string FindFile(string path, string[] exts)
        {
            string b = Path.Combine(Root, path.Replace('\\', '/'));
            foreach (string e in exts) if (File.Exists(b + e)) return b + e;
            return null;
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
            {
                string f = FindFile(path, textExt);
                if (f != null)
                {
                    var ta = new TextAsset(File.ReadAllBytes(f));
                    ta.name = Path.GetFileName(path);
                    return ta;
                }
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                string f = FindFile(path, imageExt);
                // Unity's Resources.Load gives null for a missing texture, while this stub gives a
                // placeholder texture, or a sprite made from one.
                Texture2D tex = f != null ? Texture2D.FromFile(f) : Texture2D.Placeholder();
                tex.name = Path.GetFileName(path);
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return tex;
            }
            // Prefabs and components never load in this stub and always give null, unlike Unity,
            // which loads them from the project's Resources folders.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            // For any other type this stub builds a new empty instance, even when no file exists,
            // unlike Unity, which gives null for a missing asset.
            object o = Activator.CreateInstance(type, true);
            ((Object)o).name = Path.GetFileName(path);
            return (Object)o;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once and the request is already finished when returned, unlike
            // Unity, which may complete it over later frames.
            var r = new ResourceRequest { result = Load(path, type) };
            r.Finish();
            return r;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Where log lines go; the host may silence or collect them.</summary>
        public static Action<LogType, string> sink = (t, m) => { if (t != LogType.Log) Console.Error.WriteLine("[" + t + "] " + m); };
        /// <summary>
        /// The default sink drops plain Log messages and prints only warnings, errors and
        /// exceptions, unlike Unity, which shows all four kinds.
        /// </summary>
        public static void Log(object m) { sink(LogType.Log, m == null ? "Null" : m.ToString()); }
        public static void LogWarning(object m) { sink(LogType.Warning, m == null ? "Null" : m.ToString()); }
        public static void LogError(object m) { sink(LogType.Error, m == null ? "Null" : m.ToString()); }
        public static void LogException(Exception e) { sink(LogType.Exception, e.ToString()); }
        /// <summary>
        /// Unity draws the line in the Scene view, while this stub ignores every argument and draws
        /// nothing.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    /// <summary>Layers from the project's layer list, Resources/Layers.txt ("index name" a line).</summary>
    public struct LayerMask
    {
        static Dictionary<string, int> layers;

        static Dictionary<string, int> Layers
        {
            get
            {
                if (layers == null)
                {
                    layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
                    string f = Path.Combine(Application.dataPath, "Resources", "Layers.txt");
                    if (File.Exists(f))
                        foreach (string line in File.ReadAllLines(f))
                        {
                            string[] p = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                            int i;
                            if (p.Length == 2 && int.TryParse(p[0], out i)) layers[p[1].Trim()] = i;
                        }
                }
                return layers;
            }
        }
        public static int NameToLayer(string name) { int i; return Layers.TryGetValue(name, out i) ? i : -1; }
    }

    // ---- colliders and raycasts ----
    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>
        /// Colliders are modelled only as boxes here, so a base collider or a MeshCollider without
        /// a mesh counts as a unit cube.
        /// </summary>
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }
        /// <summary>The world-space box around the collider's local bounds.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds();
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = lb.min, max = lb.max;
                Bounds wb = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    wb.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return wb;
            }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// Unity's capsule has rounded ends, but this stub treats it as the box around it, so rays
        /// can hit its corners.
        /// </summary>
        internal override Bounds LocalBounds() { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one); }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }
    [Flags] public enum RigidbodyConstraints { FreezeRotationX = 16, FreezeRotationZ = 64, FreezeRotation = 112 }

    public struct RaycastHit
    {
        internal Collider col;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get { return col; } }
        public Transform transform { get { return col == null ? null : col.transform; } }
    }

    public static class Physics
    {
        static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.AllInHierarchyOrder())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col == null || !col.enabledFlag || col.destroyed) continue;
                    Bounds b = col.bounds;
                    float d;
                    // Each collider is tested only as its axis-aligned world box, not its real
                    // shape, so hit points and normals come from that box.
                    if (!b.IntersectRay(ray, out d) || d > maxDistance) continue;
                    Vector3 p = ray.GetPoint(d);
                    hits.Add(new RaycastHit { col = col, point = p, distance = d, normal = Normal(b, p) });
                }
            }
            return hits.OrderBy(h => h.distance);
        }
        static Vector3 Normal(Bounds b, Vector3 p)
        {
            Vector3 l = p - b.center, e = b.extents;
            float ax = e.x > 0 ? Mathf.Abs(l.x / e.x) : 0, ay = e.y > 0 ? Mathf.Abs(l.y / e.y) : 0, az = e.z > 0 ? Mathf.Abs(l.z / e.z) : 0;
            if (ax >= ay && ax >= az) return new Vector3(Mathf.Sign(l.x), 0, 0);
            if (ay >= az) return new Vector3(0, Mathf.Sign(l.y), 0);
            return new Vector3(0, 0, Mathf.Sign(l.z));
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            foreach (RaycastHit h in Hits(ray, maxDistance, layerMask)) { hit = h; return true; }
            hit = new RaycastHit();
            return false;
        }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Hits(ray, maxDistance, layerMask).ToArray(); }
    }

    /// <summary>WWW: no network here; every request ends at once with an error.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public readonly string url;
        public WWW(string url) { this.url = url; Debug.Log("WWW: " + url + " (no network here; nothing fetched)"); }
        public override bool keepWaiting { get { return false; } }
        /// <summary>
        /// Every request gives this error and no data, unlike Unity's WWW, which fetches from the
        /// network and leaves error null on success.
        /// </summary>
        public string error { get { return "no network in the stand-in"; } }
        public void Dispose() { }
    }
}
