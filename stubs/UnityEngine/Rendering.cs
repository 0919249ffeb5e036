// Stand-in for Unity's rendering, no pixels drawn: Camera, Renderer, Material, Shader, GL, textures,
// layers, raycasts against box colliders and the front web camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera current { get; internal set; }

        public static Camera main => Host.SceneObjects
            .Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = (position.x / Screen.width - rect.x) / rect.width * 2 - 1;
            float ny = (position.y / Screen.height - rect.y) / rect.height * 2 - 1;
            float tanHalf = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = Screen.width * rect.width / (Screen.height * rect.height);
            return new Ray(transform.position, transform.rotation * new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = -1;
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        internal readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string property, Color value) => properties[property] = value;
        public Color GetColor(string property) => properties.TryGetValue(property, out object v) ? (Color)v : Color.white;
        public void SetTexture(string property, Texture value) => properties[property] = value;
        public Texture GetTexture(string property) => properties.TryGetValue(property, out object v) ? (Texture)v : null;
        public void SetFloat(string property, float value) => properties[property] = value;
        public void SetInt(string property, int value) => properties[property] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetOverrideTag(string tag, string value) => tags[tag] = value;
        public string GetTag(string tag, bool searchFallbacks) => tags.TryGetValue(tag, out string v) ? v : string.Empty;
        public bool SetPass(int pass) => shader != null;
    }

    public static class GL
    {
        public const int LINES = 1;
        /// <summary>The lines drawn this frame, each with the camera it was drawn for.</summary>
        public static readonly List<string> lines = new List<string>();
        static readonly List<Vector3> vertices = new List<Vector3>();
        static UnityEngine.Color color = UnityEngine.Color.white;
        static int mode;

        static int matrixDepth;
        static bool ortho;

        public static void PushMatrix() => matrixDepth++;
        public static void PopMatrix() { matrixDepth--; ortho = false; }
        public static void LoadOrtho() => ortho = true;
        public static void Begin(int drawMode) { mode = drawMode; vertices.Clear(); }
        public static void Color(UnityEngine.Color c) => color = c;
        public static void Vertex(Vector3 v) => vertices.Add(v);
        public static void End()
        {
            for (int i = 0; mode == LINES && i + 1 < vertices.Count; i += 2)
                lines.Add(vertices[i] + "-" + vertices[i + 1] + (ortho ? " ortho " : " ") + color + " on " + Camera.current?.name);
            vertices.Clear();
        }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public int GetNativeTextureID() => id;
    }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>Copies the screen's pixels; the screen is blank, nothing being drawn.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var screen = new byte[Screen.width * Screen.height * 3];
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                Array.Copy(screen, (((int)source.y + y) * Screen.width + (int)source.x) * 3, pixels, ((destY + y) * width + destX) * 3,
                    Math.Min((int)source.width, width - destX) * 3);
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
            return stream.ToArray();
        }

        /// <summary>Keeps the pixels as they are: the stand-in has no compressed formats.</summary>
        public void Compress(bool highQuality) { }
        /// <summary>Nothing to upload: the stand-in has no GPU.</summary>
        public void Apply() { }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Camera 01", "Camera 02" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider whose axis-aligned box the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var c in Host.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled))
            {
                Vector3 min = c.transform.position + c.center - c.size / 2, max = min + c.size;
                float near = 0, far = float.MaxValue;
                bool hit = true;
                for (int a = 0; a < 3 && hit; a++)
                {
                    float o = a == 0 ? ray.origin.x : a == 1 ? ray.origin.y : ray.origin.z;
                    float d = a == 0 ? ray.direction.x : a == 1 ? ray.direction.y : ray.direction.z;
                    float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-9) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && near < best) { best = near; hitInfo = new RaycastHit { collider = c, distance = near }; }
            }
            return hitInfo.collider != null;
        }
    }

    public class GUIStyle { }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Front Camera", isFrontFacing = true } };
        public bool isPlaying { get; private set; }
        public int videoRotationAngle => 0;
        int playFrame, firstFrame = int.MaxValue;
        /// <summary>A new (blank) frame arrives every frame while the camera plays, from the frame after Play on.</summary>
        public bool didUpdateThisFrame => isPlaying && Time.frameCount > playFrame;
        /// <summary>Like a real camera, 16 x 16 until its first frame has arrived.</summary>
        public override int width => Time.frameCount >= firstFrame ? base.width : 16;
        public override int height => Time.frameCount >= firstFrame ? base.height : 16;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            name = deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play()
        {
            isPlaying = true;
            playFrame = Time.frameCount;
            firstFrame = Math.Min(firstFrame, playFrame + 1);
        }
        public void Stop() => isPlaying = false;
        public Color32[] GetPixels32(Color32[] colors)
        {
            Array.Clear(colors, 0, colors.Length);
            return colors;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, OneMinusSrcAlpha = 10 }
}
