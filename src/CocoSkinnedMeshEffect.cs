using UnityEngine;

/// <summary>
/// Short shine on a newly worn dress item: the colour of each of the mesh's materials brightens
/// and fades back over m_Duration seconds, then the original colours are restored and the effect
/// removes itself.
/// </summary>
public class CocoSkinnedMeshEffect : MonoBehaviour
{
    const string COLOR_PROPERTY = "_Color";

    /// <summary>
    /// Length of one shine in seconds.
    /// </summary>
    float m_Duration = 0.6f;

    /// <summary>
    /// Extra brightness at the peak of the shine; 0.5 makes the colour 1.5 times as bright.
    /// </summary>
    float m_Strength = 0.5f;

    Material[] m_Materials;
    Color[] m_OriginalColors;
    float m_Time;

    /// <summary>
    /// Starts the shine on the renderer's object; a shine already running there starts over and
    /// keeps the colours it saved first.
    /// </summary>
    public static void Create(SkinnedMeshRenderer smr)
    {
        if (smr == null)
        {
            return;
        }

        CocoSkinnedMeshEffect effect = smr.GetComponent<CocoSkinnedMeshEffect>();
        if (effect == null)
        {
            effect = smr.gameObject.AddComponent<CocoSkinnedMeshEffect>();
            effect.Init(smr);
        }
        effect.m_Time = 0;
    }

    void Init(SkinnedMeshRenderer smr)
    {
        // Only materials with a colour take part; the others keep a null slot.
        Material[] materials = smr.materials;
        m_Materials = new Material[materials.Length];
        m_OriginalColors = new Color[materials.Length];
        for (int i = 0; i < materials.Length; i++)
        {
            Material mat = materials[i];
            if (mat == null || !mat.HasProperty(COLOR_PROPERTY))
            {
                continue;
            }
            m_Materials[i] = mat;
            m_OriginalColors[i] = mat.GetColor(COLOR_PROPERTY);
        }
    }

    void Update()
    {
        m_Time += Time.deltaTime;
        if (m_Time >= m_Duration)
        {
            Destroy(this);
            return;
        }

        // Rises from 0 to 1 at half time and back to 0.
        float shine = (float)System.Math.Sin(System.Math.PI * m_Time / m_Duration);
        ApplyBrightness(1 + m_Strength * shine);
    }

    void OnDestroy()
    {
        ApplyBrightness(1);
    }

    /// <summary>
    /// Scales the saved colours; alpha is kept so transparent items stay as they were.
    /// </summary>
    void ApplyBrightness(float factor)
    {
        if (m_Materials == null)
        {
            return;
        }
        for (int i = 0; i < m_Materials.Length; i++)
        {
            Material mat = m_Materials[i];
            if (mat == null)
            {
                continue;
            }
            Color c = m_OriginalColors[i];
            mat.SetColor(COLOR_PROPERTY, new Color(c.r * factor, c.g * factor, c.b * factor, c.a));
        }
    }
}
