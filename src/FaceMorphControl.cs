/*
 * Changes a character's face through blend shapes and skin color. Each Morph method turns a
 * 1-based item index into a 0-based one and sets one blend shape in the type's block to 100 after
 * zeroing the rest of that block, so only one variant of a feature shows at a time. ChangeColor
 * tints the head and body materials from a fixed palette. A passed body overrides the static
 * m_Body.
 */
using UnityEngine;

public class FaceMorphControl
{
    private static CCCharacterBody m_Body;

    /// <summary>
    /// The index is reversed: 1 gives palette entry 6 and 6 gives entry 1; anything outside 1 to 6
    /// maps to white.
    /// </summary>
    public static void ChangeColor(int pIndex, CCCharacterBody pBody)
    {
        pIndex = 7 - pIndex;
        Color color = GetColorByIndex(pIndex);
        pBody.m_HeadMeshRenderer.material.color = color;
        pBody.m_bodyMeshRenderer.material.color = color;
    }

    private static void SetBlendShapeWeight(SkinnedMeshRenderer pRenderer, FaceMorphType type, int pIndex, float pValue)
    {
        int start = type.GetMorphStartIndex();
        int count = type.GetItemCount();
        SetBlendShapeWeight(pRenderer, start, count, pIndex, pValue);
    }

    /// <summary>
    /// Refuses, with an error log, a block that falls outside the mesh's shapes or an index beyond
    /// the block. Example: b_Face has start 6 and count 6, so shapes 6 to 11 are zeroed and item 3
    /// (index 2) sets shape 8 to 100.
    /// </summary>
    private static void SetBlendShapeWeight(SkinnedMeshRenderer pRenderer, int pResetFirstIndex, int pResetCount, int pIndex, float pValue)
    {
        if (pRenderer == null)
        {
            Debug.LogError("Renderer no exist!");
            return;
        }
        int total = pResetFirstIndex + pResetCount;
        if (pResetFirstIndex < 0 || total > pRenderer.sharedMesh.blendShapeCount || pIndex < 0 || pIndex >= pResetCount)
        {
            Debug.LogError(pRenderer.name + ": Shape index out of range[" + pRenderer.sharedMesh.blendShapeCount + "]. (" + pResetFirstIndex + ", " + pResetCount + ", " + pIndex + ")");
            return;
        }
        for (int i = pResetFirstIndex; i < total; i++)
        {
            pRenderer.SetBlendShapeWeight(i, 0);
        }
        pRenderer.SetBlendShapeWeight(pResetFirstIndex + pIndex, pValue);
    }

    public static void MorphFace(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null)
    {
        CCCharacterBody bodyTarget = m_Body;
        if (pBody != null) bodyTarget = pBody;
        pIndex--;
        SetBlendShapeWeight(bodyTarget.m_HeadMeshRenderer, pType, pIndex, 100);
    }

    /// <summary>
    /// Besides the head block, the eye and eyelash meshes each use a block starting at shape 0 with
    /// the type's item count, so their shape matches the chosen item.
    /// </summary>
    public static void MorphEye(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null)
    {
        CCCharacterBody bodyTarget = m_Body;
        if (pBody != null) bodyTarget = pBody;
        pIndex--;
        SetBlendShapeWeight(bodyTarget.m_HeadMeshRenderer, pType, pIndex, 100);
        SetBlendShapeWeight(bodyTarget.m_EyeMeshRenderer, 0, pType.GetItemCount(), pIndex, 100);
        SetBlendShapeWeight(bodyTarget.m_EyelashMeshRenderer, 0, pType.GetItemCount(), pIndex, 100);
    }

    public static void MorphNose(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null)
    {
        CCCharacterBody bodyTarget = m_Body;
        if (pBody != null) bodyTarget = pBody;
        pIndex--;
        SetBlendShapeWeight(bodyTarget.m_HeadMeshRenderer, pType, pIndex, 100);
    }

    public static void MorphMouth(FaceMorphType pType, int pIndex, CCCharacterBody pBody = null)
    {
        CCCharacterBody bodyTarget = m_Body;
        if (pBody != null) bodyTarget = pBody;
        pIndex--;
        SetBlendShapeWeight(bodyTarget.m_HeadMeshRenderer, pType, pIndex, 100);
    }

    private static Color GetColorByIndex(int pIndex)
    {
        Color color = Color.white;
        switch (pIndex)
        {
            case 1:
                color = CCTool.Color255To1(99, 84, 73, 255);
                break;
            case 2:
                color = CCTool.Color255To1(128, 107, 103, 255);
                break;
            case 3:
                color = CCTool.Color255To1(143, 125, 112, 255);
                break;
            case 4:
                color = CCTool.Color255To1(135, 132, 132, 255);
                break;
            case 5:
                color = CCTool.Color255To1(144, 144, 142, 255);
                break;
            case 6:
                color = CCTool.Color255To1(154, 154, 154, 255);
                break;
        }
        return color;
    }
}
