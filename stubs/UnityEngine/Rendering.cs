// Stand-in for the engine's rendering types: they keep what they are told; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }

    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
            ints = new Dictionary<string, int>(source.ints);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInt(string name, int value) { ints[name] = value; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : default; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : default; }

        protected internal override Object CloneObject()
        {
            return new Material(this) { name = name + "(Clone)" };
        }
    }

    public abstract class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];
        private readonly HashSet<Material> owned = new HashSet<Material>(ReferenceEqualityComparer.Instance);

        public Material[] sharedMaterials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = Own(m_Materials[0]);
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) m_Materials[i] = Own(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material Own(Material m)
        {
            if (!ReferenceEquals(m, null) && owned.Contains(m)) return m;
            Material copy = ReferenceEquals(m, null) ? new Material() : new Material(m) { name = m.name + " (Instance)" };
            owned.Add(copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipChain arguments are ignored and every pixel is kept as a full Color.
        /// An RGB24 texture therefore keeps alpha here, and EncodeToPNG writes it, where Unity's
        /// would drop it.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.black;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// With no active RenderTexture this does nothing, whereas Unity then reads from the
        /// screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int sx = sx0 + i, sy = sy0 + j;
                    if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height) SetPixel(destX + i, destY + j, rt.pixels[sy * rt.width + sx]);
                }
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            int k = 0;
            for (int y = height - 1; y >= 0; y--)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    data[k++] = ToByte(c.r);
                    data[k++] = ToByte(c.g);
                    data[k++] = ToByte(c.b);
                    data[k++] = ToByte(c.a);
                }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        private static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
    }

    public class Cubemap : Texture
    {
        private readonly Color[][] faces = new Color[6][];

        public Cubemap(int size, TextureFormat format, bool mipChain)
        {
            width = size;
            height = size;
            for (int f = 0; f < 6; f++)
            {
                faces[f] = new Color[size * size];
                for (int i = 0; i < faces[f].Length; i++) faces[f][i] = Color.black;
            }
        }

        public Color[] GetPixels(CubemapFace face) { return (Color[])faces[(int)face].Clone(); }

        public void SetPixels(Color[] colors, CubemapFace face)
        {
            Color[] p = faces[(int)face];
            Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.black;
        }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float depth;
        public RenderTexture targetTexture;
        public Color backgroundColor;
        [SerializeField] private float[] m_LayerCullDistances = new float[32];

        public float[] layerCullDistances
        {
            get => (float[])m_LayerCullDistances.Clone();
            set
            {
                m_LayerCullDistances = new float[32];
                if (value != null) Array.Copy(value, m_LayerCullDistances, Math.Min(32, value.Length));
            }
        }

        /// <summary>
        /// Nothing in the scene is drawn; the target is only filled with backgroundColor, and with
        /// no target the call does nothing, where Unity renders to the screen.
        /// </summary>
        public void Render()
        {
            if (targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor);
        }

        /// <summary>
        /// All six faces get backgroundColor and the result is true in every case, where Unity
        /// renders the scene into each face.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap)
        {
            Color[] face = new Color[cubemap.width * cubemap.height];
            Array.Fill(face, backgroundColor);
            for (int f = 0; f < 6; f++) cubemap.SetPixels(face, (CubemapFace)f);
            return true;
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f);
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
        public static float ambientIntensity { get; set; } = 1f;

        internal static void Reset()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f);
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            ambientLight = new Color(0.2f, 0.2f, 0.2f);
            ambientIntensity = 1f;
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<(Vector3 from, Vector3 to, Color color)> Lines = new List<(Vector3, Vector3, Color)>();
        public static readonly List<(Vector3 center, Vector3 size, Color color)> Cubes = new List<(Vector3, Vector3, Color)>();

        public static void DrawLine(Vector3 from, Vector3 to) { Lines.Add((from, to, color)); }
        public static void DrawCube(Vector3 center, Vector3 size) { Cubes.Add((center, size, color)); }

        internal static void BeginFrame()
        {
            Lines.Clear();
            Cubes.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(Format(message)); }
        public static void LogError(object message) { Host.Log("Error: " + Format(message)); }
        /// <summary>
        /// Empty body: Unity draws this ray as a line in the Scene view, but here it is dropped and
        /// not recorded like the Gizmos calls.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        private static string Format(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
