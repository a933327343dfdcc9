// Stand-in for the Unity engine: rendering. Nothing is ever drawn here, but the data is real:
// textures hold pixels (PNG encode/decode), materials are property stores, meshes hold and combine
// geometry, renderers hand out material instances as Unity does, and cameras do real projection
// math. ReadPixels reads opaque black (0,0,0,1) because nothing was rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, RGB24 = 3, RGBA32 = 4, RGB565 = 7, R16 = 9, DXT1 = 10,
        RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        PVRTC_RGB2 = 30, PVRTC_RGB4 = 32, ETC_RGB4 = 34, ETC2_RGB = 45
    }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2 }
    public enum RenderTextureFormat { Default = 7 }
    public enum SpriteMeshType { Tight = 1 }
    public enum MotionVectorGenerationMode { Object = 1, ForceNoMotion = 2 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1 }
    public enum ProceduralProcessorUsage { One = 1, All = 3 }

    /// <summary>A stable hash of a name, as Animator.StringToHash and Shader.PropertyToID give.</summary>
    internal static class NameHash
    {
        internal static int Of(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }
    }

    // ---------------------------------------------------------------- textures

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        TextureFormat fmt;
        bool mipChain;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            if (width < 0 || height < 0) throw new UnityException("Failed to create texture because of invalid parameters.");
            w = width; h = height; fmt = format; mipChain = mipmap;
            // Unity leaves a new texture's contents unspecified; here they start transparent black
            // (opaque black for formats without alpha).
            pixels = new Color[w * h];
            if (!HasAlpha(fmt)) for (int i = 0; i < pixels.Length; i++) pixels[i].a = 1f;
        }

        public override int width { get { return w; } set { throw new UnityException("Texture2D.width can't be set; use Resize"); } }
        public override int height { get { return h; } set { throw new UnityException("Texture2D.height can't be set; use Resize"); } }

        static Texture2D black;
        /// <summary>Unity's built-in 4x4 black texture (opaque black).</summary>
        public static Texture2D blackTexture { get { return black ?? (black = Filled(4, 4, new Color(0, 0, 0, 1), "UnityBlack")); } }

        static Texture2D Filled(int w, int h, Color c, string name)
        {
            var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
            t.name = name;
            return t;
        }
        /// <summary>A blank 2x2 white texture, for assets that aren't here.</summary>
        internal static Texture2D Placeholder() { return Filled(2, 2, Color.white, "Placeholder"); }
        /// <summary>Reads a PNG or JPG file.</summary>
        internal static Texture2D FromFile(string path)
        {
            var t = new Texture2D(2, 2);
            if (!File.Exists(path) || !t.LoadImage(File.ReadAllBytes(path))) t = Placeholder();
            t.name = Path.GetFileNameWithoutExtension(path);
            return t;
        }

        static bool HasAlpha(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.RGB24: case TextureFormat.RGB565: case TextureFormat.R16: case TextureFormat.DXT1:
                case TextureFormat.RHalf: case TextureFormat.RGHalf: case TextureFormat.RFloat: case TextureFormat.RGFloat:
                case TextureFormat.PVRTC_RGB2: case TextureFormat.PVRTC_RGB4: case TextureFormat.ETC_RGB4: case TextureFormat.ETC2_RGB:
                    return false;
                default: return true;
            }
        }
        /// <summary>What the texture would store: 8 bits a channel for byte formats; no alpha for RGB formats.</summary>
        Color Store(Color c)
        {
            bool isFloat = fmt == TextureFormat.RGBAFloat || fmt == TextureFormat.RGBAHalf || fmt == TextureFormat.RFloat || fmt == TextureFormat.RHalf || fmt == TextureFormat.RGFloat || fmt == TextureFormat.RGHalf;
            if (!isFloat) c = (Color)(Color32)c;
            if (!HasAlpha(fmt)) c.a = 1f;
            if (fmt == TextureFormat.Alpha8) { c.r = c.g = c.b = 1f; }
            return c;
        }

        int Wrap(int v, int size)
        {
            if (size <= 0) return 0;
            if (wrapMode == TextureWrapMode.Clamp) return v < 0 ? 0 : v >= size ? size - 1 : v;
            if (wrapMode == TextureWrapMode.Mirror)
            {
                int p = ((v % (2 * size)) + 2 * size) % (2 * size);
                return p < size ? p : 2 * size - 1 - p;
            }
            return ((v % size) + size) % size;
        }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            return pixels[Wrap(y, h) * w + Wrap(x, w)];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = Store(color);
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors, 0); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            // A nonzero mip level is ignored without error, unlike Unity, which writes to that mip
            // level. Only level 0 is stored here.
            if (miplevel != 0) return;
            if (colors == null) throw new ArgumentNullException("colors");
            if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture rectangle is out of bounds");
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
        }
        public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, w, h, colors, 0); }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors, int miplevel)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            var c = new Color[colors.Length];
            for (int i = 0; i < c.Length; i++) c[i] = colors[i];
            SetPixels(x, y, blockWidth, blockHeight, c, miplevel);
        }

        /// <summary>
        /// Apply does nothing, because SetPixel and SetPixels already write into the array that
        /// GetPixel reads. Unity needs Apply to upload changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// makeNoLongerReadable is ignored, so the pixels stay readable. In Unity, a texture made
        /// no longer readable throws on GetPixels.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height) { return Resize(width, height, fmt, mipChain); }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            w = width; h = height; fmt = format; mipChain = hasMipMap;
            pixels = new Color[w * h];
            if (!HasAlpha(fmt)) for (int i = 0; i < pixels.Length; i++) pixels[i].a = 1f;
            return true;
        }

        /// <summary>Nothing is rendered in the stand-in, so the pixels read are opaque black (0,0,0,1).</summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int sw = (int)source.width, sh = (int)source.height;
            for (int j = 0; j < sh; j++)
                for (int i = 0; i < sw; i++)
                {
                    int x = destX + i, y = destY + j;
                    if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = Store(new Color(0, 0, 0, 1));
                }
        }

        internal override void OnCloned(Object original)
        {
            var o = (Texture2D)original;
            pixels = (Color[])o.pixels.Clone();
            w = o.w; h = o.h; fmt = o.fmt; mipChain = o.mipChain;
        }

        // ---- PNG ----
        public byte[] EncodeToPNG()
        {
            bool alpha = HasAlpha(fmt);
            int ch = alpha ? 4 : 3;
            var raw = new byte[w * h * ch];
            int p = 0;
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    raw[p++] = c.r; raw[p++] = c.g; raw[p++] = c.b;
                    if (alpha) raw[p++] = c.a;
                }
            using (var o = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(raw, w, h, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, o);
                return o.ToArray();
            }
        }

        /// <summary>Loads a PNG or JPG into the texture, which takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(image.Width, image.Height, TextureFormat.RGBA32, mipChain);
            byte[] d = image.Data;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = (y * w + x) * 4;
                    pixels[(h - 1 - y) * w + x] = new Color32(d[i], d[i + 1], d[i + 2], d[i + 3]);
                }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.Default;

        internal RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width; h = height; this.depth = depth; this.format = format;
        }
    }

    /// <summary>A Substance output texture; its pixels are blank (opaque black).</summary>
    public sealed class ProceduralTexture : Texture
    {
        internal ProceduralTexture() { w = h = 512; }
        internal ProceduralTexture(string name, int width, int height) { this.name = name; w = width; h = height; }
        public Color32[] GetPixels32(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color32[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int i = 0; i < r.Length; i++) r[i] = new Color32(0, 0, 0, 255);
            return r;
        }
    }

    // ---------------------------------------------------------------- shaders and materials

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        /// <summary>Property names this shader declares, for Material.HasProperty. Unity reads them
        /// from the shader asset, which isn't here: every shader starts with _Color and _MainTex, and
        /// a host may add more.</summary>
        public readonly HashSet<string> properties = new HashSet<string> { "_Color", "_MainTex" };

        internal Shader() { }
        /// <summary>The game's shaders can't be had; Find hands out one named placeholder per name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // Unity's Shader.Find returns null for a shader it can't find. Here every non-null
            // name gets a shader, cached so the same name always gives back the same instance.
            if (!byName.TryGetValue(name, out s) || s == null) { s = new Shader { name = name }; byName[name] = s; }
            return s;
        }
    }

    /// <summary>A material is a store of shader properties. HasProperty is true for a property that was
    /// set on this material (or copied into it) or that its shader declares (Shader.properties).</summary>
    public class Material : Object
    {
        Shader sh;
        [NonSerialized] internal Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        [NonSerialized] internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        [NonSerialized] internal HashSet<string> keywords = new HashSet<string>();
        int queue = -1;

        internal Material() { }
        public Material(Shader shader) { sh = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            sh = source.sh;
            name = source.name;
            queue = source.queue;
            CopyPropertiesFromMaterial(source);
        }
        internal override void OnCloned(Object original)
        {
            var o = (Material)original;
            floats = new Dictionary<string, float>(); vectors = new Dictionary<string, Vector4>();
            textures = new Dictionary<string, Texture>(); keywords = new HashSet<string>();
            CopyPropertiesFromMaterial(o);
        }

        public Shader shader { get { return sh; } set { sh = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name)
        {
            if (name == null) return false;
            return floats.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name)
                || (name.EndsWith("_ST") && textures.ContainsKey(name.Substring(0, name.Length - 3)))
                || (sh != null && sh.properties.Contains(name));
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { vectors[name] = value; }
        public Color GetColor(string name)
        {
            Vector4 v;
            if (vectors.TryGetValue(name, out v)) return v;
            return name == "_Color" ? Color.white : new Color(0, 0, 0, 0);
        }
        public Vector4 GetVector(string name)
        {
            Vector4 v;
            if (vectors.TryGetValue(name, out v)) return v;
            if (name.EndsWith("_ST")) return new Vector4(1, 1, 0, 0);
            return name == "_Color" ? new Vector4(1, 1, 1, 1) : Vector4.zero;
        }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
        public void SetTextureScale(string name, Vector2 value) { Vector4 st = GetVector(name + "_ST"); vectors[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w); }
        public Vector2 GetTextureScale(string name) { Vector4 st = GetVector(name + "_ST"); return new Vector2(st.x, st.y); }
        public void SetTextureOffset(string name, Vector2 value) { Vector4 st = GetVector(name + "_ST"); vectors[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 st = GetVector(name + "_ST"); return new Vector2(st.z, st.w); }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            foreach (var kv in mat.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in mat.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in mat.textures) textures[kv.Key] = kv.Value;
            keywords = new HashSet<string>(mat.keywords);
        }
    }

    /// <summary>A Substance material: its procedural inputs are a store, nothing is ever generated;
    /// the generated textures are blank 512x512 ProceduralTextures.</summary>
    public sealed class ProceduralMaterial : Material
    {
        public static ProceduralProcessorUsage substanceProcessorUsage = ProceduralProcessorUsage.One;
        [NonSerialized] Dictionary<string, object> procedural = new Dictionary<string, object>();
        [NonSerialized] ProceduralTexture[] generated;

        internal ProceduralMaterial() { }
        internal override void OnCloned(Object original)
        {
            base.OnCloned(original);
            procedural = new Dictionary<string, object>(((ProceduralMaterial)original).procedural);
            generated = null;
        }

        public bool isProcessing { get { return false; } }
        /// <summary>
        /// RebuildTextures does nothing and isProcessing is always false, so any wait for
        /// generation ends at once. Unity regenerates the Substance outputs here.
        /// </summary>
        public void RebuildTextures() { }

        public void SetProceduralFloat(string inputName, float value) { procedural[inputName] = value; }
        public void SetProceduralColor(string inputName, Color value) { procedural[inputName] = value; }
        public void SetProceduralTexture(string inputName, Texture2D value) { procedural[inputName] = value; }

        /// <summary>Blank outputs named after the material: _Diffuse, _Normal and _Specular.</summary>
        public ProceduralTexture[] GetGeneratedTextures()
        {
            if (generated == null)
                generated = new[] { "_Diffuse", "_Normal", "_Specular" }.Select(s => new ProceduralTexture(name + s, 512, 512)).ToArray();
            return (ProceduralTexture[])generated.Clone();
        }
        public ProceduralTexture GetGeneratedTexture(string textureName) { return GetGeneratedTextures().FirstOrDefault(t => t.name == textureName); }
    }

    // ---------------------------------------------------------------- meshes

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
        public Vector4 lightmapScaleOffset;
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector4[] tangs = new Vector4[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0], uv2v = new Vector2[0], uv3v = new Vector2[0];
        Color[] cols = new Color[0];
        [NonSerialized] List<int[]> subs = new List<int[]> { new int[0] };
        Bounds bnds;

        public Mesh() { }
        internal override void OnCloned(Object original)
        {
            var o = (Mesh)original;
            verts = (Vector3[])o.verts.Clone(); norms = (Vector3[])o.norms.Clone(); tangs = (Vector4[])o.tangs.Clone();
            uv0 = (Vector2[])o.uv0.Clone(); uv1 = (Vector2[])o.uv1.Clone(); uv2v = (Vector2[])o.uv2v.Clone(); uv3v = (Vector2[])o.uv3v.Clone();
            cols = (Color[])o.cols.Clone();
            subs = o.subs.Select(s => (int[])s.Clone()).ToList();
            bnds = o.bnds;
        }
        internal Mesh Copy(string newName)
        {
            var m = new Mesh();
            m.OnCloned(this);
            m.name = newName;
            return m;
        }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector4[] tangents { get { return Copy(tangs); } set { tangs = Copy(value); } }
        public Vector2[] uv { get { return Copy(uv0); } set { uv0 = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uv1); } set { uv1 = Copy(value); } }
        public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }

        /// <summary>All sub-meshes' triangles; setting it makes one sub-mesh and recalculates bounds, as Unity does.</summary>
        public int[] triangles
        {
            get { return subs.SelectMany(s => s).ToArray(); }
            set { CheckIndices(value); subs = new List<int[]> { Copy(value) }; RecalculateBounds(); }
        }
        public int subMeshCount
        {
            get { return subs.Count; }
            set
            {
                if (value < 0) throw new ArgumentException("subMeshCount can't be negative");
                while (subs.Count < value) subs.Add(new int[0]);
                if (subs.Count > value) subs.RemoveRange(value, subs.Count - value);
            }
        }
        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= subs.Count) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
            return Copy(subs[submesh]);
        }
        void CheckIndices(int[] t)
        {
            if (t == null) return;
            if (t.Length % 3 != 0) throw new ArgumentException("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
            foreach (int i in t) if (i < 0 || i >= verts.Length) throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
        }

        public Bounds bounds { get { return bnds; } set { bnds = value; } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bnds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bnds = new Bounds((min + max) * 0.5f, max - min);
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (int[] s in subs)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 a = verts[s[i]], b = verts[s[i + 1]], c = verts[s[i + 2]];
                    Vector3 f = Vector3.Cross(b - a, c - a);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true, false); }
        /// <summary>Appends every instance's vertices (transformed by its matrix when useMatrices) and
        /// the triangles of its sub-mesh; one sub-mesh in all when mergeSubMeshes, else one each.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData)
        {
            if (combine == null) throw new ArgumentNullException("combine");
            var list = combine.Where(c => c.mesh != null).ToList();
            bool anyN = list.Any(c => c.mesh.norms.Length > 0), anyT = list.Any(c => c.mesh.tangs.Length > 0);
            bool anyU0 = list.Any(c => c.mesh.uv0.Length > 0), anyU1 = list.Any(c => c.mesh.uv1.Length > 0), anyC = list.Any(c => c.mesh.cols.Length > 0);
            var v = new List<Vector3>(); var n = new List<Vector3>(); var t = new List<Vector4>();
            var u0 = new List<Vector2>(); var u1 = new List<Vector2>(); var col = new List<Color>();
            var newSubs = new List<int[]>();
            var merged = new List<int>();
            foreach (CombineInstance ci in list)
            {
                Mesh m = ci.mesh;
                Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
                Matrix4x4 nmat = mat.inverse.transpose;
                bool flip = useMatrices && mat.determinant < 0f;
                int baseIndex = v.Count, count = m.verts.Length;
                for (int i = 0; i < count; i++)
                {
                    v.Add(mat.MultiplyPoint3x4(m.verts[i]));
                    if (anyN) n.Add(i < m.norms.Length ? nmat.MultiplyVector(m.norms[i]).normalized : Vector3.zero);
                    if (anyT)
                    {
                        Vector4 tg = i < m.tangs.Length ? m.tangs[i] : new Vector4(1, 0, 0, 1);
                        Vector3 td = mat.MultiplyVector(new Vector3(tg.x, tg.y, tg.z)).normalized;
                        t.Add(new Vector4(td.x, td.y, td.z, tg.w));
                    }
                    if (anyU0) u0.Add(i < m.uv0.Length ? m.uv0[i] : Vector2.zero);
                    if (anyU1)
                    {
                        Vector2 uv = i < m.uv1.Length ? m.uv1[i] : Vector2.zero;
                        if (hasLightmapData) uv = new Vector2(uv.x * ci.lightmapScaleOffset.x + ci.lightmapScaleOffset.z, uv.y * ci.lightmapScaleOffset.y + ci.lightmapScaleOffset.w);
                        u1.Add(uv);
                    }
                    if (anyC) col.Add(i < m.cols.Length ? m.cols[i] : Color.white);
                }
                int[] src = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.subs.Count ? m.subs[ci.subMeshIndex] : new int[0];
                var idx = new int[src.Length];
                for (int i = 0; i < src.Length; i += 3)
                {
                    idx[i] = src[i] + baseIndex;
                    idx[i + 1] = src[flip ? i + 2 : i + 1] + baseIndex;
                    idx[i + 2] = src[flip ? i + 1 : i + 2] + baseIndex;
                }
                if (mergeSubMeshes) merged.AddRange(idx); else newSubs.Add(idx);
            }
            verts = v.ToArray(); norms = n.ToArray(); tangs = t.ToArray(); uv0 = u0.ToArray(); uv1 = u1.ToArray(); cols = col.ToArray();
            uv2v = new Vector2[0]; uv3v = new Vector2[0];
            subs = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (newSubs.Count > 0 ? newSubs : new List<int[]> { new int[0] });
            RecalculateBounds();
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] Mesh owned;
        public Mesh sharedMesh { get { return shared; } set { shared = value; } }
        /// <summary>As in Unity: the first access copies the shared mesh into an instance this filter
        /// owns ("name Instance"); with no mesh a new empty one is made.</summary>
        public Mesh mesh
        {
            get
            {
                if (shared != null && ReferenceEquals(shared, owned)) return shared;
                owned = shared == null ? new Mesh() : shared.Copy(shared.name + " Instance");
                shared = owned;
                return owned;
            }
            set { shared = value; owned = value; }
        }
    }

    // ---------------------------------------------------------------- renderers

    public class Renderer : Component
    {
        bool enabledFlag = true;
        Material[] mats = new Material[0];
        [NonSerialized] HashSet<Material> owned = new HashSet<Material>();

        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool useLightProbes { get { return lightProbeUsage != LightProbeUsage.Off; } set { lightProbeUsage = value ? LightProbeUsage.BlendProbes : LightProbeUsage.Off; } }

        internal override void OnCloned(Object original) { owned = new HashSet<Material>(); }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; else mats = (Material[])mats.Clone(); mats[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        Material Instance(int i)
        {
            Material m = mats[i];
            if (m == null || owned.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            owned.Add(copy);
            mats[i] = copy;
            return copy;
        }
        /// <summary>As in Unity: the renderer's own copy of its first material, made on first access.</summary>
        public Material material
        {
            get { return mats.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }
        /// <summary>As in Unity: copies of every slot this renderer doesn't own yet.</summary>
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Instance(i); return (Material[])mats.Clone(); }
            set { sharedMaterials = value; }
        }

        internal virtual Mesh BoundsMesh() { MeshFilter f = GetComponent<MeshFilter>(); return f == null ? null : f.sharedMesh; }
        /// <summary>The world box around the mesh's bounds (a unit box when there's no mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh m = BoundsMesh();
                Bounds lb = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                Matrix4x4 mat = transform.localToWorldMatrix;
                Vector3 min = lb.min, max = lb.max;
                var wb = new Bounds(mat.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    wb.Encapsulate(mat.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return wb;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool skinnedMotionVectors = true;
        internal override Mesh BoundsMesh() { return sharedMesh; }
    }

    // ---------------------------------------------------------------- sprites, text mesh, particles

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect r;
        Vector4 bord;
        float ppu = 100f;

        /// <summary>Unity's Sprite has no public constructor, but the game calls new Sprite().</summary>
        public Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            return new Sprite { tex = texture, r = rect, bord = border, ppu = pixelsPerUnit };
        }
        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return r; } }
        public Vector4 border { get { return bord; } }
        public float pixelsPerUnit { get { return ppu; } }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>A particle system that never simulates: Play does nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }

    // ---------------------------------------------------------------- cameras

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode = DepthTextureMode.None;
        public Rect rect = new Rect(0, 0, 1, 1);
        float aspectSet = -1f;
        bool projSet;
        Matrix4x4 proj;
        /// <summary>How many times Render() was called (it draws nothing).</summary>
        [NonSerialized] public int renderCount;

        public void Render() { renderCount++; }

        int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect
        {
            get { int w = TargetWidth, h = TargetHeight; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
            set { int w = TargetWidth, h = TargetHeight; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
        public float aspect
        {
            get { if (aspectSet > 0f) return aspectSet; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; }
            set { aspectSet = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projSet) return proj;
                if (orthographic) { float hh = orthographicSize, ww = hh * aspect; return Matrix4x4.Ortho(-ww, ww, -hh, hh, nearClipPlane, farClipPlane); }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { proj = value; projSet = true; }
        }
        /// <summary>World to camera space (OpenGL convention: the camera looks down -z; scale is ignored).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
                return m;
            }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
            float w = clip.w == 0f ? 1e-20f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0 ? (p.x - r.x) / r.width : 0f, r.height != 0 ? (p.y - r.y) / r.height : 0f, p.z);
        }

        /// <summary>The camera-space points on the near and far planes under a viewport point.</summary>
        void ViewportLine(Vector3 v, out Vector3 nearP, out Vector3 farP)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
            nearP = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
            farP = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
        }
        /// <summary>z is the distance in front of the camera, in world units.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 n, f;
            ViewportLine(position, out n, out f);
            Vector3 d = f - n;
            float t = d.z != 0f ? (-position.z - n.z) / d.z : 0f;
            Vector3 c = n + d * t;
            return cameraToWorldMatrix.MultiplyPoint3x4(c);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 n, f;
            ViewportLine(position, out n, out f);
            Matrix4x4 c2w = cameraToWorldMatrix;
            Vector3 wn = c2w.MultiplyPoint3x4(n), wf = c2w.MultiplyPoint3x4(f);
            return new Ray(wn, (wf - wn).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public static class GL
    {
        /// <summary>
        /// Clears nothing and ignores its arguments, unlike Unity, which clears the active render
        /// target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
    public enum LightProbeUsage { Off = 0, BlendProbes = 1 }
}
