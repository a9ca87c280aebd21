// Stand-in for the game engine's assets (UnityEngine): TextAsset, Sprite, textures, AudioClip, Material, Font, Shader, ScriptableObject, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Out-of-range coordinates are always clamped, where Unity clamps or repeats them
        /// according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        { for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]); }
        /// <summary>
        /// Apply does nothing here, where in Unity it uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        internal Sprite() : this("Sprite") { }
        internal Sprite(string name)
        {
            this.name = name; texture = new Texture2D(64, 64) { name = name };
            rect = new Rect(0, 0, 64, 64); pivot = new Vector2(32, 32);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { name = texture.name, texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public int samples = 44100, channels = 2, frequency = 44100;
        internal AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Find never returns null here, where Unity returns null for an unknown shader name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }
        internal Material() { name = "Material"; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public int renderQueue;
        T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int v) => props[n] = v;
        public int GetInt(string n) => Get(n, 0);
        public void SetColor(string n, Color v) => props[n] = v;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture v) => props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        /// <summary>
        /// The offset is stored alone, as a Vector2 under the name plus "_ST". GetVector of that
        /// name therefore gives Vector4.zero here, while in Unity that name holds scale and offset
        /// together.
        /// </summary>
        public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST"] = v;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST", Vector2.zero);
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        /// <summary>
        /// This is true only after a Set call for that name, where Unity checks the shader's
        /// properties. Keywords are not tracked at all.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = ""; return o; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Type[] placeholderTypes = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Font), typeof(Texture2D), typeof(Texture), typeof(GameObject), typeof(Shader) };
        internal static void ClearCache() => cache.Clear();
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (var ext in new[] { ".xml", ".txt", ".json", ".bytes", ".csv" })
                {
                    var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
                if (path.Contains("Prefab")) type = typeof(GameObject); else return null;
            }
            // Placeholder types never give null: an object named after the path's file name is
            // made and cached, where Unity returns null when no asset exists at the path.
            if (!placeholderTypes.Contains(type)) return null;
            if (cache.TryGetValue((path, type), out var c) && c) return c;
            var n = Path.GetFileName(path);
            Object o;
            if (type == typeof(GameObject)) o = Host.Prefab(n);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(64, 64) { name = n };
            else { o = (Object)Activator.CreateInstance(type, true); o.name = n; }
            return cache[(path, type)] = o;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // At most one object comes back, where Unity loads every matching asset in the folder.
            var t = Load<T>(path);
            return t == null ? new T[0] : new[] { t };
        }
        public static void UnloadUnusedAssets() { }
    }
}
