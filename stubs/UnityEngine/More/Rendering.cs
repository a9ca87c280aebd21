// Stand-in for the engine's rendering and misc components (UnityEngine renderers, Camera, Light, ParticleSystem, Input, ScreenCapture); nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class Renderer : Component
    {
        bool on = true;
        public bool enabled { get => on; set => on = value; }
        internal override bool IsEnabled => on;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        Material mat;
        public Material sharedMaterial { get => mat; set => mat = value; }
        public Material material { get => mat ?? (mat = new Material((Shader)null)); set => mat = value; }
        /// <summary>
        /// Only one material is kept. The getter returns a one-element array and the setter keeps
        /// only the first entry, while Unity keeps every material slot.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => mat = value.Length > 0 ? value[0] : null; }
        public bool isVisible => on && gameObject.activeInHierarchy;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteMaskInteraction maskInteraction;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                if (!sprite) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds; var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z)));
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
        public float alphaCutoff = 0.2f;
        public bool isCustomRangeActive;
        public int frontSortingOrder, backSortingOrder;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic = true;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main
        {
            get { foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; }
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public Color color = Color.white;
        public LightType type = LightType.Point;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
        internal class Settings
        {
            public float duration = 5f;
            public bool loop = true, emission = true, collision;
            public MinMaxCurve startLifetime = 5f, rateOverTime = 10f;
            public MinMaxGradient startColor = Color.white;
            public readonly Dictionary<int, Transform> planes = new Dictionary<int, Transform>();
        }
        internal Settings set = new Settings();
        public struct MainModule
        {
            internal Settings s;
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
        }
        public struct EmissionModule
        {
            internal Settings s;
            public bool enabled { get => s.emission; set => s.emission = value; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value; }
        }
        public struct CollisionModule
        {
            internal Settings s;
            public bool enabled { get => s.collision; set => s.collision = value; }
            public void SetPlane(int index, Transform t) { s.planes[index] = t; s.collision = true; }
        }
        public MainModule main => new MainModule { s = set };
        public EmissionModule emission => new EmissionModule { s = set };
        public CollisionModule collision => new CollisionModule { s = set };
        bool playing;
        /// <summary>Particles emitted with Emit (nothing is simulated).</summary>
        public int particleCount;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        IEnumerable<ParticleSystem> All(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in All(withChildren)) p.playing = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in All(withChildren)) p.playing = false; }
        public void Emit(int count) => particleCount += count;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The size and depth arguments are dropped. Unity's RenderTexture keeps them as its width,
        /// height and depth.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// The Blit overloads copy nothing into dest. Unity draws the source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank (black) PNG of the screen size; relative names go under persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            var dir = Path.GetDirectoryName(path); if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, Png(w, h));
        }
        static byte[] Png(int w, int h)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var hdr = new byte[13]; Be(hdr, 0, (uint)w); Be(hdr, 4, (uint)h); hdr[8] = 8; hdr[9] = 2;
            Chunk(o, "IHDR", hdr); Chunk(o, "IDAT", raw.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void Be(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4]; Be(b, 0, (uint)data.Length); s.Write(b);
            var td = new byte[4 + data.Length]; for (int i = 0; i < 4; i++) td[i] = (byte)type[i]; data.CopyTo(td, 4);
            s.Write(td); Be(b, 0, Crc(td)); s.Write(b);
        }
        static uint Crc(byte[] d)
        {
            uint c = 0xFFFFFFFF;
            foreach (var x in d) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    // Legacy input: a key is the host's input action of the key's name (the start's "press R").
    public static class Input
    {
        static Rewired.Player P => Rewired.ReInput.players.GetPlayer(0);
        public static bool GetKeyDown(KeyCode k) => P.GetButtonDown(k.ToString());
        public static bool GetKey(KeyCode k) => P.GetButton(k.ToString());
        public static bool GetKeyUp(KeyCode k) => P.GetButtonUp(k.ToString());
        public static float GetAxis(string name) => P.GetAxis(name);
        public static float GetAxisRaw(string name) => P.GetAxisRaw(name);
    }
}
