using UnityEngine;

/// <summary>
/// Pattern of the painting kit: the colour painted where the brush touches, taken from a texture
/// instead of the brush itself.
/// </summary>
public class CocoMakeupPattern
{
    /// <summary>
    /// How the pattern texture is laid over the canvas.
    /// </summary>
    public enum FillMode
    {
        /// <summary>
        /// The whole pattern fits inside each brush stamp, like a stamp of the picture.
        /// </summary>
        BrushArea,

        /// <summary>
        /// The pattern covers the whole canvas and the brush uncovers the part under it.
        /// </summary>
        CanvasArea
    }

    CocoMakeupImage m_Image;
    FillMode m_FillMode;

    public CocoMakeupPattern(Texture2D texture, FillMode fillMode)
    {
        m_Image = new CocoMakeupImage(texture);
        m_FillMode = fillMode;
    }

    /// <summary>
    /// Colour for a canvas pixel: brushU/brushV is the pixel's place inside the stamp,
    /// canvasU/canvasV its place on the canvas.
    /// </summary>
    internal Color Sample(float brushU, float brushV, float canvasU, float canvasV)
    {
        if (m_FillMode == FillMode.BrushArea)
        {
            return m_Image.Sample(brushU, brushV);
        }
        return m_Image.Sample(canvasU, canvasV);
    }
}
