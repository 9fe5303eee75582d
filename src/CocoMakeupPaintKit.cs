using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paint kit with numbered canvas layers over a base picture, shown as one texture on a
/// material. Painting lays the brush (or pattern) through the mask into the current layer;
/// erasing makes the current layer transparent again where the brush goes. Layers are stacked
/// in ascending number over the base, so a higher layer covers a lower one.
/// </summary>
public class CocoMakeupPaintKit
{
    const string MAIN_TEXTURE = "_MainTex";

    Material m_Material;
    string m_PropertyName;
    Texture m_OriginalTexture;

    int m_Width;
    int m_Height;
    Color[] m_BasePixels;
    Color[] m_ShownPixels;
    Texture2D m_Texture;

    SortedDictionary<int, CocoMakeupCanvas> m_Layers = new SortedDictionary<int, CocoMakeupCanvas>();
    /// <summary>
    /// The layers in stacking order, bottom first.
    /// </summary>
    CocoMakeupCanvas[] m_LayerOrder = new CocoMakeupCanvas[0];
    CocoMakeupCanvas m_CurrentLayer;

    /// <summary>
    /// A kit that owns a new width x height texture filled with baseColor and shows it in the
    /// material's texturePropertyName slot.
    /// </summary>
    public CocoMakeupPaintKit(Material material, string texturePropertyName, int width, int height, Color baseColor)
    {
        m_BasePixels = new Color[width * height];
        for (int i = 0; i < m_BasePixels.Length; i++)
        {
            m_BasePixels[i] = baseColor;
        }
        Init(material, texturePropertyName, width, height);
    }

    /// <summary>
    /// A kit that paints over the texture of the target's renderer material: the texture in
    /// texturePropertyName, or the main texture when that is null. The kit shows its own copy,
    /// so the original texture is left as it was.
    /// </summary>
    public CocoMakeupPaintKit(GameObject target, string texturePropertyName)
    {
        Renderer renderer = target.GetComponent<Renderer>();
        Material material = renderer != null ? renderer.material : null;
        string propertyName = string.IsNullOrEmpty(texturePropertyName) ? MAIN_TEXTURE : texturePropertyName;

        Texture2D source = material != null ? material.GetTexture(propertyName) as Texture2D : null;
        CocoMakeupCanvas baseCanvas = CocoMakeupCanvas.FromTexture(source);
        m_BasePixels = baseCanvas.Pixels;
        Init(material, propertyName, baseCanvas.Width, baseCanvas.Height);
    }

    public CocoMakeupBrush CurrentBrush { get; set; }

    public CocoMakeupMask CurrentPaintMask { get; set; }

    public CocoMakeupPattern CurrentPattern { get; set; }

    /// <summary>
    /// While set, Paint erases the current layer instead of painting it.
    /// </summary>
    public bool IsEraseMode { get; set; }

    /// <summary>
    /// Makes the numbered layer the one Paint works on, creating it empty (transparent) the
    /// first time.
    /// </summary>
    public void SetCurrentCanvasLayer(int layer)
    {
        if (m_Texture == null)
        {
            return;
        }
        CocoMakeupCanvas canvas;
        if (!m_Layers.TryGetValue(layer, out canvas))
        {
            canvas = new CocoMakeupCanvas(m_Width, m_Height, Color.clear);
            canvas.ClearDirty();
            m_Layers.Add(layer, canvas);
            m_LayerOrder = new CocoMakeupCanvas[m_Layers.Count];
            m_Layers.Values.CopyTo(m_LayerOrder, 0);
        }
        m_CurrentLayer = canvas;
    }

    /// <summary>
    /// Paints (or erases) the current layer at a texture coordinate of the material's mesh.
    /// Points painted in the same or the next frame join into one stroke until PaintEnd. Does
    /// nothing after CleanTexture.
    /// </summary>
    public void Paint(Vector2 textureCoord)
    {
        if (m_Texture == null)
        {
            return;
        }
        m_CurrentLayer.Paint(CurrentBrush, CurrentPaintMask, CurrentPattern, textureCoord, IsEraseMode);
        if (m_CurrentLayer.IsDirty)
        {
            Show(m_CurrentLayer.DirtyXMin, m_CurrentLayer.DirtyYMin, m_CurrentLayer.DirtyXMax, m_CurrentLayer.DirtyYMax);
            m_CurrentLayer.ClearDirty();
        }
    }

    /// <summary>
    /// Ends the stroke, so the next point is not joined to the last one.
    /// </summary>
    public void PaintEnd()
    {
        foreach (CocoMakeupCanvas canvas in m_LayerOrder)
        {
            canvas.EndStroke();
        }
    }

    /// <summary>
    /// Empties the current layer.
    /// </summary>
    public void ResetCurrentLayer()
    {
        if (m_Texture == null)
        {
            return;
        }
        m_CurrentLayer.Fill(Color.clear);
        m_CurrentLayer.ClearDirty();
        Show(0, 0, m_Width - 1, m_Height - 1);
    }

    /// <summary>
    /// Empties every layer, leaving the base picture, and ends the stroke.
    /// </summary>
    public void Reset()
    {
        if (m_Texture == null)
        {
            return;
        }
        foreach (CocoMakeupCanvas canvas in m_LayerOrder)
        {
            canvas.Fill(Color.clear);
            canvas.ClearDirty();
        }
        Show(0, 0, m_Width - 1, m_Height - 1);
    }

    /// <summary>
    /// Releases the kit's texture: the material gets back the texture it had before the kit, and
    /// the kit's texture is destroyed. Later calls do nothing.
    /// </summary>
    public void CleanTexture()
    {
        if (m_Texture == null)
        {
            return;
        }
        if (m_Material != null && m_Material.GetTexture(m_PropertyName) == m_Texture)
        {
            m_Material.SetTexture(m_PropertyName, m_OriginalTexture);
        }
        Object.Destroy(m_Texture);
        m_Texture = null;
        m_Layers.Clear();
        m_LayerOrder = new CocoMakeupCanvas[0];
        m_CurrentLayer = null;
    }

    void Init(Material material, string texturePropertyName, int width, int height)
    {
        m_Material = material;
        m_PropertyName = texturePropertyName;
        m_Width = width;
        m_Height = height;
        m_ShownPixels = new Color[width * height];

        m_Texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        m_Texture.name = texturePropertyName + "_paint";
        if (m_Material != null)
        {
            m_OriginalTexture = m_Material.GetTexture(texturePropertyName);
            m_Material.SetTexture(texturePropertyName, m_Texture);
        }

        SetCurrentCanvasLayer(0);
        Show(0, 0, width - 1, height - 1);
    }

    /// <summary>
    /// Stacks the layers over the base inside the bounds (inclusive) and copies the result to
    /// the kit's texture.
    /// </summary>
    void Show(int xMin, int yMin, int xMax, int yMax)
    {
        for (int y = yMin; y <= yMax; y++)
        {
            for (int x = xMin; x <= xMax; x++)
            {
                int index = y * m_Width + x;
                Color c = m_BasePixels[index];
                for (int i = 0; i < m_LayerOrder.Length; i++)
                {
                    Color layer = m_LayerOrder[i].Pixels[index];
                    if (layer.a > 0)
                    {
                        c = CocoMakeupCanvas.Over(layer, layer.a, c);
                    }
                }
                m_ShownPixels[index] = c;
            }
        }
        CocoMakeupCanvas.Write(m_ShownPixels, m_Width, m_Texture, xMin, yMin, xMax, yMax);
    }
}
