using System;
using System.Collections;

namespace UnityEngine
{
    // ---------------------------------------------------------------- rendering
    public class Renderer : Component
    {
        public Material material { get; set; }
        public Material sharedMaterial { get; }
    }

    public sealed class MeshFilter : Component { }

    public class Material : Object
    {
        public Material(Shader shader) { }
        public Material(Material source) { }
        public Texture mainTexture { get; set; }
        public bool HasProperty(string propertyName) { return false; }
        public void SetTexture(string name, Texture value) { }
        public void SetTextureScale(string name, Vector2 value) { }
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetMatrix(string name, Matrix4x4 value) { }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) { return null; }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
        public FilterMode filterMode { set { } }
        public TextureWrapMode wrapMode { set { } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
        public Color[] GetPixels() { return null; }
        public void SetPixels(Color[] colors) { }
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        // Instance methods up to Unity 2017.1; ImageConversion extension methods afterwards.
        public byte[] EncodeToJPG() { return null; }
        public byte[] EncodeToJPG(int quality) { return null; }
    }

    public sealed class WebCamTexture : Texture
    {
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) { }
        public static WebCamDevice[] devices { get; }
        public void Play() { }
        public void Stop() { }
        public Color[] GetPixels() { return null; }
    }

    public struct WebCamDevice
    {
        public string name { get; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { set { } }
    }

    public sealed class Sprite : Object { }

    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Clamp = 1 }
    public enum TextureFormat { RGBA32 = 4 }

}
