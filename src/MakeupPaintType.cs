/// <summary>
/// How a makeup category reaches the face: by swapping a texture, or by painting into one.
/// </summary>
public enum MakeupPaintType
{
    ChangeTexture,
    PaintTexture,
}
