/// <summary>
/// Face-shaping categories. The letter prefixes keep the shape types in order; EyeBrow and
/// EyeColor swap textures instead of blend shapes. Saved by name in the morph data.
/// </summary>
public enum FaceMorphType
{
    a_Color = 0,

    b_Face = 1,

    c_Eye = 2,

    d_Nose = 3,

    e_Mouth = 4,

    EyeBrow = 5,

    EyeColor = 6
}
