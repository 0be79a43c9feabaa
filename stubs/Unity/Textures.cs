// A stand-in for Unity (UnityEngine): textures, materials, shaders, compute shaders and the GPU. Textures hold
// real pixels and their PNG/JPEG coding hands on to StbImageSharp and StbImageWriteSharp; the renderer and the
// GPU are plain: they keep what is set and compute nothing.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4, RGBAHalf = 17, RGBAFloat = 20, RFloat = 18 }
    public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2, ARGBFloat = 11, RFloat = 14 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Pixels as Unity keeps them: row 0 is the bottom row.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped, whatever wrapMode is; Unity clamps or
            // repeats them by the wrap mode.
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = GetPixel(x0, y0) * (1 - tx) + GetPixel(x0 + 1, y0) * tx;
            Color top = GetPixel(x0, y0 + 1) * (1 - tx) + GetPixel(x0 + 1, y0 + 1) * tx;
            return bottom * (1 - ty) + top * ty;
        }

        /// <summary>
        /// Always 1: the constructors ignore mipmap and keep no mip chain, where Unity builds one
        /// when mipmap is true.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public Color[] GetPixels(int miplevel) { return GetPixels(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Does nothing, since the pixels set are already what GetPixel reads; Unity uploads them
        /// to the GPU here.
        /// </summary>
        public void Apply() { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>Reads the pixels of the active RenderTexture into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, active == null ? Color.clear : active.Pixels.GetPixel((int)source.x + i, (int)source.y + j));
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }

            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int index = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[index], image.Data[index + 1], image.Data[index + 2], image.Data[index + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDownBytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }


        public byte[] EncodeToJPG(int quality)
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDownBytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }

        private byte[] TopDownBytes()
        {
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int index = ((height - 1 - y) * width + x) * 4;
                    bytes[index] = c.r;
                    bytes[index + 1] = c.g;
                    bytes[index + 2] = c.b;
                    bytes[index + 3] = c.a;
                }
            return bytes;
        }
    }

    /// <summary>Holds pixels that nothing renders into: what it holds is what ReadPixels reads.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

        public RenderTextureFormat format { get; private set; }

        private Texture2D pixels;

        /// <summary>Created when first used, as Unity does.</summary>
        internal Texture2D Pixels { get { return pixels ?? (pixels = new Texture2D(width, height)); } }

        public bool Create()
        {
            pixels = Pixels;
            return true;
        }

    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps the shader and the values set on it; renders nothing.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            values = new Dictionary<string, object>(source.values);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetInt(string name, int value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public void SetBuffer(string name, ComputeBuffer value) { values[name] = value; }

        public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) ? Convert.ToSingle(v) : 0f; }
        public Color GetColor(string name) { object v; return values.TryGetValue(name, out v) ? (Color)v : Color.clear; }
        public Texture GetTexture(string name) { object v; return values.TryGetValue(name, out v) ? v as Texture : null; }
        public object GetValue(string name) { object v; return values.TryGetValue(name, out v) ? v : null; }
    }

    /// <summary>Keeps its kernels (the "#pragma kernel" lines of its file) and the values set on them; Dispatch computes nothing.</summary>
    public class ComputeShader : Object
    {
        private readonly List<string> kernels;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal ComputeShader(IEnumerable<string> kernels) { this.kernels = new List<string>(kernels); }

        public int FindKernel(string name)
        {
            if (!kernels.Contains(name)) throw new ArgumentException("Kernel '" + name + "' not found in " + this.name);
            return kernels.IndexOf(name);
        }

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetInt(string name, int value) { values[name] = value; }
        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) { values[kernels[kernelIndex] + "." + name] = buffer; }
        public void SetTexture(int kernelIndex, string name, Texture texture) { values[kernels[kernelIndex] + "." + name] = texture; }

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }

    /// <summary>Holds what is set into it.</summary>
    public sealed class ComputeBuffer : IDisposable
    {
        private Array data;

        public ComputeBuffer(int count, int stride)
        {
            this.count = count;
        }

        public int count { get; private set; }

        public void SetData(Array source)
        {
            data = (Array)source.Clone();
        }

        public void GetData(Array destination)
        {
            if (data != null) Array.Copy(data, destination, Math.Min(data.Length, destination.Length));
        }

        public void Release() { data = null; }

        public void Dispose() { Release(); }
    }

    public static class Graphics
    {
        /// <summary>
        /// Leaves dest untouched, so its pixels stay as they were, where Unity draws source through
        /// mat into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed value; Unity reports the level of the actual GPU.
        /// </summary>
        public static int graphicsShaderLevel { get { return 50; } }
    }
}
