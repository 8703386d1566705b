// Stand-in for the Unity engine's textures, shaders, materials, gradients and Resources
// (UnityEngine). No GPU: Graphics.Blit records each pass; render textures hold no pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4, RGBAFloat = 20 }

    public enum RenderTextureFormat { ARGB32 = 0, ARGBFloat = 11 }

    public enum RenderTextureReadWrite { Default = 0 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        private static int _count;
        private bool _held;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            // Unity leaves a new texture's name empty; here each texture gets its type and a
            // running count.
            name = GetType().Name + "#" + (++_count);
        }

        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }

        /// <summary>
        /// Stand-in only: how many textures hold memory, made and not destroyed (render textures:
        /// created and not released).
        /// </summary>
        public static int Held { get; private set; }

        internal void Hold(bool held)
        {
            if (held != _held)
            {
                _held = held;
                Held += held ? 1 : -1;
            }
        }

        public override string ToString() { return name + " " + width + "x" + height; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mip chain arguments are ignored here, unlike Unity; pixels start as
        /// transparent black.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            _pixels = new Color[width * height];
            Hold(true);
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            _pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Does nothing here; Unity's Apply uploads the pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Copies from RenderTexture.active, which holds no pixels: the region becomes transparent black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    _pixels[(destY + y) * width + destX + x] = new Color(0, 0, 0, 0);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            var builder = BigGustave.PngBuilder.Create(width, height, true);
            for (int i = 0; i < _pixels.Length; i++)
            {
                Color c = _pixels[i];
                // PNG rows run top to bottom, Unity's pixel rows bottom to top.
                builder.SetPixel(new BigGustave.Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), i % width, height - 1 - i / width);
            }
            return builder.Save();
        }

        private static byte ToByte(float channel)
        {
            return (byte)Math.Round(Mathf.Clamp01(channel) * 255);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth and the read-write mode are ignored here, unlike Unity.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : base(width, height)
        {
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; private set; }
        public bool generateMips { get; set; }
        public bool enableRandomWrite { get; set; }

        /// <summary>
        /// Always succeeds and takes no GPU memory, unlike Unity; it only counts the texture as
        /// held.
        /// </summary>
        public bool Create() { Hold(true); return true; }
        public void Release() { Hold(false); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here, unlike Unity; the sprite keeps only the texture and
        /// its name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            if (shader == null)
            {
                throw new ArgumentNullException("shader");
            }
            this.shader = shader;
            name = shader.name;
        }

        public Shader shader { get; private set; }

        /// <summary>
        /// Stand-in only: every property as last set.
        /// </summary>
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { Properties[name] = value; }
        public void SetVector(string name, Vector4 value) { Properties[name] = value; }
        public void SetTexture(string name, Texture value) { Properties[name] = value; }
    }

    /// <summary>
    /// Stand-in only: one recorded Graphics.Blit.
    /// </summary>
    public class BlitPass
    {
        public string Shader;
        public Texture Source;
        public RenderTexture Destination;
        public Dictionary<string, object> Properties;
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is drawn, unlike Unity. The material's properties are copied, so later sets on
        /// the material leave the recorded pass unchanged.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Player.Passes.Add(new BlitPass
            {
                Shader = mat.shader.name,
                Source = source,
                Destination = dest,
                Properties = new Dictionary<string, object>(mat.Properties)
            });
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public Color Evaluate(float time)
        {
            Color c = Interpolate(colorKeys.Select(k => Tuple.Create(k.time, (Vector4)k.color)).ToArray(), time);
            c.a = Interpolate(alphaKeys.Select(k => Tuple.Create(k.time, new Vector4(k.alpha, 0, 0, 0))).ToArray(), time).r;
            return c;
        }

        /// <summary>
        /// Linear between the two keys around time; the first and last keys hold beyond the ends.
        /// </summary>
        private static Color Interpolate(Tuple<float, Vector4>[] keys, float time)
        {
            keys = keys.OrderBy(k => k.Item1).ToArray();
            if (time <= keys[0].Item1)
            {
                return keys[0].Item2;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].Item1)
                {
                    float t = (time - keys[i - 1].Item1) / (keys[i].Item1 - keys[i - 1].Item1);
                    return Color.Lerp(keys[i - 1].Item2, keys[i].Item2, t);
                }
            }
            return keys[keys.Length - 1].Item2;
        }
    }

    /// <summary>
    /// Reads the Resources folder copied beside the program; prefabs come from the host's scene.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            GameObject prefab;
            if (typeof(T) == typeof(GameObject))
            {
                return Player.Prefabs.TryGetValue(path, out prefab) ? (T)(Object)prefab : null;
            }
            string key = typeof(T).Name + ":" + path;
            Object asset;
            if (!Loaded.TryGetValue(key, out asset))
            {
                asset = LoadFile<T>(path);
                if (asset != null)
                {
                    Loaded[key] = asset;
                }
            }
            return (T)asset;
        }

        private static Object LoadFile<T>(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null)
            {
                return null;
            }
            string extension = Path.GetExtension(file);
            if (typeof(T) == typeof(Shader) && extension == ".shader")
            {
                return new Shader { name = Regex.Match(File.ReadAllText(file), "Shader\\s+\"([^\"]+)\"").Groups[1].Value };
            }
            if ((typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture2D)) && extension == ".png")
            {
                byte[] png = File.ReadAllBytes(file);
                // The IHDR chunk holds width and height as big-endian ints at bytes 16 and 20.
                var texture = new Texture2D(ReadInt(png, 16), ReadInt(png, 20)) { name = path };
                return typeof(T) == typeof(Sprite) ? (Object)Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            return null;
        }

        private static int ReadInt(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// No animation runs: each trigger is counted.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, int> Triggers = new Dictionary<string, int>();

        public void SetTrigger(string name)
        {
            int count;
            Triggers.TryGetValue(name, out count);
            Triggers[name] = count + 1;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }
}
