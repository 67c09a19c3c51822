// Plain stand-in for the Unity engine: Texture, Texture2D (real pixel storage), RenderTexture and their enums.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        private TextureFormat m_Format;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height, format, mipmap);
        }

        public TextureFormat format { get { return m_Format; } }

        public bool Resize(int width, int height)
        {
            return Resize(width, height, m_Format, true);
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
            m_Pixels = new Color[width * height];
            return true;
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        private void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        // Nothing is rendered, so the pixels read from the screen are blank (black, opaque).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, Color.black);
                }
            }
        }

        /// <summary>
        /// Empty: SetPixels already writes the array that GetPixels copies, so Unity's upload of
        /// the pixels to the GPU has no counterpart here.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth;
        public RenderTextureFormat format;
        [NonSerialized]
        private bool m_Created;

        /// <summary>
        /// Only sets a flag; unlike Unity, which allocates the texture on the GPU, no pixel storage
        /// is made and nothing reads the flag.
        /// </summary>
        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public void Release()
        {
            m_Created = false;
        }
    }
}
