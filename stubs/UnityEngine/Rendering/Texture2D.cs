// Stand-in for Unity's Texture2D (engine not available here).
using System;

namespace UnityEngine
{
    // Keeps real 8-bit pixels; row 0 is the bottom row, as in Unity.
    public class Texture2D : Texture
    {
        private static Texture2D s_White;

        private int m_Width;
        private int m_Height;
        private Color32[] m_Pixels;
        private TextureFormat m_Format;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Format = format;
            Allocate(width, height);
        }

        // Unity's 4x4 white texture.
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null)
                {
                    s_White = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    s_White.name = "UnityWhite";
                    s_White.Fill(new Color32(255, 255, 255, 255));
                }
                return s_White;
            }
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        // Coordinates outside the texture are clamped to the edge.
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return Color.clear;
            }
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        // Writes outside the texture are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
            {
                return;
            }
            m_Pixels[y * m_Width + x] = Store(color);
        }

        public Color[] GetPixels()
        {
            Color[] colors = new Color[m_Pixels.Length];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                colors[i] = m_Pixels[i];
            }
            return colors;
        }

        // Uploading to a GPU has no meaning here; the pixels are already current.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        // Copies from RenderTexture.active, or the screen when none is active. Nothing is rendered
        // here, so the source holds only the background colour of the camera that rendered last.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color32 content = RenderTexture.active != null ? RenderTexture.active.m_Content : Camera.s_ScreenContent;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    SetPixel(destX + x, destY + y, content);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            return PngCodec.Encode(m_Width, m_Height, m_Pixels, m_Format != TextureFormat.RGB24);
        }

        // Reads a PNG (8-bit, not interlaced); the texture takes its size, in ARGB32.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] pixels = PngCodec.Decode(data, out w, out h);
            if (pixels == null)
            {
                return false;
            }
            m_Format = TextureFormat.ARGB32;
            m_Width = w;
            m_Height = h;
            m_Pixels = pixels;
            return true;
        }

        private void Allocate(int w, int h)
        {
            if (w < 0 || h < 0)
            {
                throw new ArgumentException("Texture size must not be negative");
            }
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color32[w * h];
            // New textures read back as opaque in formats without alpha, as Unity's do.
            if (m_Format == TextureFormat.RGB24)
            {
                Fill(new Color32(0, 0, 0, 255));
            }
        }

        private void Fill(Color32 c)
        {
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = c;
            }
        }

        private Color32 Store(Color color)
        {
            Color32 c = color;
            if (m_Format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }
    }
}
