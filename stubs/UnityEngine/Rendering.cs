// Stand-in for Unity's rendering objects: meshes, materials and shaders as plain state, textures as pixel arrays with JPEG encode/decode, webcams over two stand-in cameras.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool instanced;

        /// <summary>The first read gives this renderer its own copy, which sharedMaterial then returns.</summary>
        public Material material
        {
            get
            {
                if (!instanced) material = sharedMaterial ? new Material(sharedMaterial) : new Material((Shader)null);
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }

        public Material sharedMaterial { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public Color[] colors { get; set; }
        public int[] triangles { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props;

        public Material(Shader shader) { this.shader = shader; props = new Dictionary<string, object>(); }
        public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); }

        public Shader shader { get; private set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>
        /// True only for names set on this material, unlike Unity, which answers from the shader's
        /// declared properties.
        /// </summary>
        public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
        public void SetTextureScale(string name, Vector2 value) { props[name + "_Scale"] = value; }
        public Vector2 GetTextureScale(string name) { return props.TryGetValue(name + "_Scale", out object v) ? (Vector2)v : new Vector2(1, 1); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_Offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return props.TryGetValue(name + "_Offset", out object v) ? (Vector2)v : Vector2.zero; }
        public void SetMatrix(string name, Matrix4x4 value) { props[name] = value; }
    }

    /// <summary>Every shader is in the build: one object per name.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// Never returns null, unlike Unity, which gives null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Pixels are kept bottom row first, as Unity does.</summary>
    public class Texture : Object
    {
        internal Color[] pixels;
        internal int w, h;

        internal void Resize(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }

        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Format and mip chain are ignored and pixels keep full float precision, unlike an RGBA32
        /// texture in Unity, which stores each channel as a byte.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
        public void Apply() { }

        /// <summary>
        /// Reads only from RenderTexture.active and fails when it is null, unlike Unity, which then
        /// reads the screen.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * w + destX + x] = from.pixels[((int)source.y + y) * from.w + (int)source.x + x];
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            byte[] rgb = new byte[w * h * 3];
            for (int i = 0; i < w * h; i++)
            {
                Color c = pixels[(h - 1 - i / w) * w + i % w];
                rgb[i * 3] = ToByte(c.r);
                rgb[i * 3 + 1] = ToByte(c.g);
                rgb[i * 3 + 2] = ToByte(c.b);
            }
            var stream = new MemoryStream();
            new ImageWriter().WriteJpg(rgb, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
            return stream.ToArray();
        }

        /// <summary>Decodes a JPEG or PNG and takes its size; false for bytes it cannot decode.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            byte[] d = image.Data;
            Resize(image.Width, image.Height);
            for (int i = 0; i < w * h; i++)
            {
                pixels[(h - 1 - i / w) * w + i % w] = new Color(d[i * 4] / 255f, d[i * 4 + 1] / 255f, d[i * 4 + 2] / 255f, d[i * 4 + 3] / 255f);
            }
            return true;
        }

        static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255); }
    }

    /// <summary>Plays one of the stand-in cameras, each giving a plain frame of its own colour at its one mode.</summary>
    public sealed class WebCamTexture : Texture
    {
        static readonly Color[] cameraColors = { new Color(0.8f, 0.2f, 0.2f, 1), new Color(0.2f, 0.2f, 0.8f, 1) };

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            Resize(64, 64);
            Array.Fill(pixels, cameraColors[Array.FindIndex(devices, d => d.name == deviceName)]);
        }

        public static WebCamDevice[] devices { get; } = { new WebCamDevice("Camera 0"), new WebCamDevice("Camera 1") };
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
    }

    public struct WebCamDevice
    {
        internal WebCamDevice(string name) { this.name = name; }
        public string name { get; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object { }

    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Clamp = 1 }
    public enum TextureFormat { RGBA32 = 4 }

}
