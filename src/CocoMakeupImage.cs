using UnityEngine;

/// <summary>
/// Pixel copy of a texture that the painting kit reads from (brush, mask, pattern, erase
/// texture). The pixels are copied at once, so the texture may be unloaded afterwards. A missing
/// or empty texture reads as white, as an empty texture slot renders in Unity.
/// </summary>
internal class CocoMakeupImage
{
    readonly int m_Width;
    readonly int m_Height;
    readonly Color[] m_Pixels;

    public CocoMakeupImage(Texture2D texture)
    {
        if (texture == null || texture.width <= 0 || texture.height <= 0)
        {
            m_Width = 1;
            m_Height = 1;
            m_Pixels = new Color[] { Color.white };
            return;
        }
        m_Width = texture.width;
        m_Height = texture.height;
        m_Pixels = texture.GetPixels();
    }

    public int Width { get { return m_Width; } }

    public int Height { get { return m_Height; } }

    /// <summary>
    /// Nearest pixel at a texture coordinate; coordinates outside 0..1 are clamped to the edge.
    /// </summary>
    public Color Sample(float u, float v)
    {
        int x = Mathf.Clamp((int)(u * m_Width), 0, m_Width - 1);
        int y = Mathf.Clamp((int)(v * m_Height), 0, m_Height - 1);
        return m_Pixels[y * m_Width + x];
    }
}
