using UnityEngine;

/// <summary>
/// Brush of the painting kit. Its texture gives the shape (alpha) of one stamp and, when the kit
/// has no pattern, the colour too. Size is the stamp size in canvas pixels.
/// </summary>
public class CocoMakeupBrush
{
    CocoMakeupImage m_Image;

    /// <summary>
    /// Starts at the texture's own size.
    /// </summary>
    public CocoMakeupBrush(Texture2D brushTexture)
    {
        m_Image = new CocoMakeupImage(brushTexture);
        Size = new Vector2(m_Image.Width, m_Image.Height);
    }

    /// <summary>
    /// Width and height of one stamp in canvas pixels.
    /// </summary>
    public Vector2 Size { get; set; }

    /// <summary>
    /// Largest gap in canvas pixels between two stamps of one stroke; a longer move between two
    /// paint points is filled with stamps at this spacing. Zero means a quarter of Size.
    /// </summary>
    public Vector2 PointMaxSpacing { get; set; }

    /// <summary>
    /// Sets the stamp width and keeps the brush texture's aspect ratio for the height.
    /// </summary>
    public void SetSize(int width)
    {
        Size = new Vector2(width, (float)width * m_Image.Height / m_Image.Width);
    }

    internal Color Sample(float u, float v)
    {
        return m_Image.Sample(u, v);
    }

    /// <summary>
    /// The spacing actually used, never below one pixel.
    /// </summary>
    internal Vector2 Spacing
    {
        get
        {
            Vector2 spacing = PointMaxSpacing;
            if (spacing.x <= 0 || spacing.y <= 0)
            {
                spacing = new Vector2(Size.x / 4, Size.y / 4);
            }
            return new Vector2(System.Math.Max(spacing.x, 1f), System.Math.Max(spacing.y, 1f));
        }
    }
}
