using UnityEngine;

/// <summary>
/// Mask of the painting kit, stretched over the whole canvas: paint reaches a canvas pixel in
/// proportion to the mask's alpha there, so a white mask lets paint everywhere.
/// </summary>
public class CocoMakeupMask
{
    CocoMakeupImage m_Image;

    public CocoMakeupMask(Texture2D maskTexture)
    {
        m_Image = new CocoMakeupImage(maskTexture);
    }

    /// <summary>
    /// Alpha at a canvas texture coordinate.
    /// </summary>
    internal float GetAlpha(float u, float v)
    {
        return m_Image.Sample(u, v).a;
    }
}
