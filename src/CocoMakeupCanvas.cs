using System;
using UnityEngine;

/// <summary>
/// Pixels one paint kit paints into, with the base picture that erasing brings back. Row 0 is the
/// bottom row and texture coordinate (0, 0) the bottom-left corner, as in Unity. The pixels
/// painted since the last ClearDirty are tracked so only they need copying to a texture.
/// </summary>
internal class CocoMakeupCanvas
{
    /// <summary>
    /// A single move never adds more stamps than this, however far it jumps.
    /// </summary>
    const int MAX_STROKE_STAMPS = 256;

    /// <summary>
    /// Canvas size when a kit's texture is missing or unreadable.
    /// </summary>
    const int DEFAULT_SIZE = 512;

    /// <summary>
    /// Smallest canvas side, so a tiny source texture still gives room for brush strokes.
    /// </summary>
    const int MIN_SIZE = 256;

    readonly int m_Width;
    readonly int m_Height;
    readonly Color[] m_Pixels;
    readonly Color[] m_Base;

    bool m_InStroke;
    Vector2 m_LastPoint;
    int m_LastFrame;

    int m_DirtyXMin;
    int m_DirtyYMin;
    int m_DirtyXMax;
    int m_DirtyYMax;

    public CocoMakeupCanvas(int width, int height, Color fill)
    {
        m_Width = width;
        m_Height = height;
        m_Pixels = new Color[width * height];
        m_Base = new Color[width * height];
        Fill(fill);
    }

    /// <summary>
    /// A canvas holding the source picture at the source's size (at least MIN_SIZE a side), or
    /// DEFAULT_SIZE square when there is no readable source.
    /// </summary>
    public static CocoMakeupCanvas FromTexture(Texture2D source)
    {
        int width = DEFAULT_SIZE;
        int height = DEFAULT_SIZE;
        if (source != null && source.width > 0 && source.height > 0)
        {
            width = Math.Max(source.width, MIN_SIZE);
            height = Math.Max(source.height, MIN_SIZE);
        }
        CocoMakeupCanvas canvas = new CocoMakeupCanvas(width, height, Color.white);
        canvas.Load(new CocoMakeupImage(source));
        return canvas;
    }

    public int Width { get { return m_Width; } }

    public int Height { get { return m_Height; } }

    public Color[] Pixels { get { return m_Pixels; } }

    public bool IsDirty { get { return m_DirtyXMax >= m_DirtyXMin && m_DirtyYMax >= m_DirtyYMin; } }

    public int DirtyXMin { get { return m_DirtyXMin; } }

    public int DirtyYMin { get { return m_DirtyYMin; } }

    public int DirtyXMax { get { return m_DirtyXMax; } }

    public int DirtyYMax { get { return m_DirtyYMax; } }

    /// <summary>
    /// Fills the pixels and the base with one colour.
    /// </summary>
    public void Fill(Color color)
    {
        for (int i = 0; i < m_Pixels.Length; i++)
        {
            m_Pixels[i] = color;
            m_Base[i] = color;
        }
        EndStroke();
        MarkAllDirty();
    }

    /// <summary>
    /// Copies a picture, stretched to the canvas size, into the pixels and the base.
    /// </summary>
    public void Load(CocoMakeupImage image)
    {
        for (int y = 0; y < m_Height; y++)
        {
            float v = (y + 0.5f) / m_Height;
            for (int x = 0; x < m_Width; x++)
            {
                Color c = image.Sample((x + 0.5f) / m_Width, v);
                m_Pixels[y * m_Width + x] = c;
                m_Base[y * m_Width + x] = c;
            }
        }
        EndStroke();
        MarkAllDirty();
    }

    /// <summary>
    /// Brings every pixel back to the base.
    /// </summary>
    public void Restore()
    {
        Array.Copy(m_Base, m_Pixels, m_Pixels.Length);
        EndStroke();
        MarkAllDirty();
    }

    /// <summary>
    /// Paints (or erases) one point of a stroke at a texture coordinate. When the previous point
    /// of the stroke was painted in this frame or the one before, the gap between the two is
    /// filled with stamps no further apart than the brush's spacing, so a drag leaves a line.
    /// </summary>
    public void Paint(CocoMakeupBrush brush, CocoMakeupMask mask, CocoMakeupPattern pattern, Vector2 textureCoord, bool erase)
    {
        if (brush == null)
        {
            return;
        }
        Vector2 point = new Vector2(textureCoord.x * m_Width, textureCoord.y * m_Height);
        int frame = Time.frameCount;
        if (m_InStroke && frame - m_LastFrame <= 1)
        {
            Vector2 spacing = brush.Spacing;
            Vector2 delta = point - m_LastPoint;
            float steps = Math.Max(Math.Abs(delta.x) / spacing.x, Math.Abs(delta.y) / spacing.y);
            int count = Mathf.Clamp(Mathf.CeilToInt(steps), 1, MAX_STROKE_STAMPS);
            for (int i = 1; i <= count; i++)
            {
                Stamp(brush, mask, pattern, m_LastPoint + delta * ((float)i / count), erase);
            }
        }
        else
        {
            Stamp(brush, mask, pattern, point, erase);
        }
        m_InStroke = true;
        m_LastPoint = point;
        m_LastFrame = frame;
    }

    /// <summary>
    /// The next point starts a new stroke.
    /// </summary>
    public void EndStroke()
    {
        m_InStroke = false;
    }

    public void ClearDirty()
    {
        m_DirtyXMin = m_Width;
        m_DirtyYMin = m_Height;
        m_DirtyXMax = -1;
        m_DirtyYMax = -1;
    }

    void MarkAllDirty()
    {
        m_DirtyXMin = 0;
        m_DirtyYMin = 0;
        m_DirtyXMax = m_Width - 1;
        m_DirtyYMax = m_Height - 1;
    }

    /// <summary>
    /// Copies the pixels inside the given bounds (inclusive) to a texture of the same size.
    /// </summary>
    public static void Write(Color[] pixels, int width, Texture2D texture, int xMin, int yMin, int xMax, int yMax)
    {
        for (int y = yMin; y <= yMax; y++)
        {
            for (int x = xMin; x <= xMax; x++)
            {
                texture.SetPixel(x, y, pixels[y * width + x]);
            }
        }
        texture.Apply();
    }

    /// <summary>
    /// Puts src with opacity alpha over dst (straight, not premultiplied, colours).
    /// </summary>
    public static Color Over(Color src, float alpha, Color dst)
    {
        float outA = alpha + dst.a * (1 - alpha);
        if (outA <= 0)
        {
            return new Color(dst.r, dst.g, dst.b, 0);
        }
        float keep = dst.a * (1 - alpha);
        return new Color(
            (src.r * alpha + dst.r * keep) / outA,
            (src.g * alpha + dst.g * keep) / outA,
            (src.b * alpha + dst.b * keep) / outA,
            outA);
    }

    /// <summary>
    /// Moves a pixel toward its base by amount (0..1). The blend is done on premultiplied colours,
    /// so erasing toward a transparent base lowers the alpha without darkening the colour.
    /// </summary>
    static Color Erase(Color pixel, Color basePixel, float amount)
    {
        float a = pixel.a + (basePixel.a - pixel.a) * amount;
        if (a <= 0)
        {
            return new Color(basePixel.r, basePixel.g, basePixel.b, 0);
        }
        return new Color(
            (pixel.r * pixel.a + (basePixel.r * basePixel.a - pixel.r * pixel.a) * amount) / a,
            (pixel.g * pixel.a + (basePixel.g * basePixel.a - pixel.g * pixel.a) * amount) / a,
            (pixel.b * pixel.a + (basePixel.b * basePixel.a - pixel.b * pixel.a) * amount) / a,
            a);
    }

    /// <summary>
    /// One brush stamp centred on a point in canvas pixels. The brush alpha times the mask alpha
    /// says how much of each pixel is reached. Painting lays the pattern colour (or, without a
    /// pattern, the brush colour) over the pixel; erasing moves the pixel back toward the base.
    /// </summary>
    void Stamp(CocoMakeupBrush brush, CocoMakeupMask mask, CocoMakeupPattern pattern, Vector2 center, bool erase)
    {
        Vector2 size = brush.Size;
        if (size.x <= 0 || size.y <= 0)
        {
            return;
        }
        float left = center.x - size.x / 2;
        float bottom = center.y - size.y / 2;
        int xMin = Math.Max(0, (int)Math.Floor(left));
        int yMin = Math.Max(0, (int)Math.Floor(bottom));
        int xMax = Math.Min(m_Width - 1, (int)Math.Ceiling(left + size.x) - 1);
        int yMax = Math.Min(m_Height - 1, (int)Math.Ceiling(bottom + size.y) - 1);

        for (int y = yMin; y <= yMax; y++)
        {
            float brushV = (y + 0.5f - bottom) / size.y;
            if (brushV < 0 || brushV >= 1)
            {
                continue;
            }
            float canvasV = (y + 0.5f) / m_Height;
            for (int x = xMin; x <= xMax; x++)
            {
                float brushU = (x + 0.5f - left) / size.x;
                if (brushU < 0 || brushU >= 1)
                {
                    continue;
                }
                float canvasU = (x + 0.5f) / m_Width;
                Color brushColor = brush.Sample(brushU, brushV);
                float amount = brushColor.a;
                if (mask != null)
                {
                    amount *= mask.GetAlpha(canvasU, canvasV);
                }
                if (amount <= 0)
                {
                    continue;
                }

                int index = y * m_Width + x;
                if (erase)
                {
                    m_Pixels[index] = Erase(m_Pixels[index], m_Base[index], amount);
                }
                else
                {
                    Color color = brushColor;
                    if (pattern != null)
                    {
                        color = pattern.Sample(brushU, brushV, canvasU, canvasV);
                        amount *= color.a;
                        if (amount <= 0)
                        {
                            continue;
                        }
                    }
                    m_Pixels[index] = Over(color, amount, m_Pixels[index]);
                }
                AddDirty(x, y);
            }
        }
    }

    void AddDirty(int x, int y)
    {
        if (x < m_DirtyXMin) m_DirtyXMin = x;
        if (y < m_DirtyYMin) m_DirtyYMin = y;
        if (x > m_DirtyXMax) m_DirtyXMax = x;
        if (y > m_DirtyYMax) m_DirtyYMax = y;
    }
}
