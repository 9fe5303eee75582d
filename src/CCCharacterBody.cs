/*
 * Applies a character's face morphs, eyebrow and eye color textures, body tattoo and head makeup
 * to the renderers set in the serialized fields. UpdateMorh and InitWithoutEye walk a fixed list
 * of face types and pass each stored index to Morph, which records it in m_MorphData before
 * dispatching to FaceMorphControl or swapping a texture. SetTattoo and RemoveTatton rebuild the
 * body renderer's material array, and SetMakeup rebuilds the head renderer's array before
 * texturing it from saved makeup entries.
 */
using UnityEngine;
using System.Collections.Generic;


public class CCCharacterBody : MonoBehaviour
{
    #region odin에 등록된 member
    [SerializeField]
    public GameObject Body;
    [SerializeField]
    public GameObject Head;
    [SerializeField]
    public GameObject Eye;
    [SerializeField]
    public GameObject EyeBlow;
    [SerializeField]
    public GameObject Eyelash;

    [SerializeField]
    public SkinnedMeshRenderer m_bodyMeshRenderer; // 몸
    [SerializeField]
    public SkinnedMeshRenderer m_HeadMeshRenderer; // 머리
    public SkinnedMeshRenderer m_EyeMeshRenderer;// 눈
    public SkinnedMeshRenderer m_EyelashMeshRenderer;// 속눈썹
    public Transform m_ShotHeadPosition; // 전신 샷이 나오는 헤드 위치
    #endregion

    /// <summary>
    /// Morph writes every applied index here; UpdateMorh replaces it with the caller's object, so
    /// later Morph calls update that same object.
    /// </summary>
    public CCCharacterMorphData m_MorphData = new CCCharacterMorphData();

    public void UpdateMorh(CCCharacterMorphData morphData)
    {
        m_MorphData = morphData;

        // These seven types match every case Morph handles, so this call reapplies the whole face.
        FaceMorphType[] types = new FaceMorphType[]
        {
            FaceMorphType.a_Color ,
            FaceMorphType.b_Face ,
            FaceMorphType.c_Eye,
            FaceMorphType.d_Nose,
            FaceMorphType.e_Mouth,
            FaceMorphType.EyeBrow,          
            FaceMorphType.EyeColor,          
        };


        foreach (FaceMorphType type in types)
        {
            int index = morphData.GetMorphIndex(type);

            Morph(type, index);

        }

    }

    /// <summary>
    /// Skips eyebrow and eye color, and unlike UpdateMorh keeps the current m_MorphData object,
    /// copying indices into it through Morph.
    /// </summary>
    public void InitWithoutEye(CCCharacterMorphData morphData)
    {
        // eye, eyeBlow, eyelash 제외

        FaceMorphType[] types = new FaceMorphType[]
        {
            FaceMorphType.a_Color,
            FaceMorphType.b_Face ,
            FaceMorphType.c_Eye ,
            FaceMorphType.d_Nose ,
            FaceMorphType.e_Mouth ,
        };


        foreach (FaceMorphType type in types)
        {
            int index = morphData.GetMorphIndex(type);

            Morph(type, index);

        }

    }
    public void Morph(FaceMorphType pType, int pIndex)
    {

        FaceMorphType type = pType;
        // The index is recorded before any visual change, even for a type with no case below.
        m_MorphData.SetGetMorph(type, pIndex);

        switch (pType)
        {
            case FaceMorphType.a_Color:
                FaceMorphControl.ChangeColor(pIndex, this);
                break;
            case FaceMorphType.b_Face:
                FaceMorphControl.MorphFace(type, pIndex, this);
                break;
            case FaceMorphType.c_Eye:
                FaceMorphControl.MorphEye(type, pIndex, this);
                break;
            case FaceMorphType.d_Nose:
                FaceMorphControl.MorphNose(type, pIndex, this);
                break;
            case FaceMorphType.e_Mouth:
                FaceMorphControl.MorphMouth(type, pIndex, this);
                break;
            case FaceMorphType.EyeBrow:
                {
                    // Eyebrow and eye color swap textures instead of morphing: the path from
                    // GetTexturePath for this index is loaded from Resources and set as _MainTex
                    // on the first SkinnedMeshRenderer under the object.
                    SkinnedMeshRenderer m = this.EyeBlow.GetComponentInChildren<SkinnedMeshRenderer>();
                    Texture t = Resources.Load<Texture>(FaceMorphType.EyeBrow.GetTexturePath(pIndex));
                    m.material.SetTexture("_MainTex", t);
                }
                break;
            case FaceMorphType.EyeColor:
                {
                    SkinnedMeshRenderer m = this.Eye.GetComponentInChildren<SkinnedMeshRenderer>();
                    Texture t = Resources.Load<Texture>(FaceMorphType.EyeColor.GetTexturePath(pIndex));
                    m.material.SetTexture("_MainTex", t);
                }
                break;

        }
    }
    /// <summary>
    /// Puts the tattoo in material slot 1 of the body renderer; the index is zero-padded to three
    /// digits, so index 7 loads tattoo/tattoo_007.
    /// </summary>
    public void SetTattoo(int index)
    {
        string texturePath = string.Format("tattoo/tattoo_{0:D3}", index);
        Texture texture = Resources.Load<Texture>(texturePath);
        Material material = null;
        Material[] materials = m_bodyMeshRenderer.materials;
        // An existing second slot is reused, so repeated calls only swap the texture; otherwise a
        // new material is built with the named shader.
        if (materials.Length > 1)
        {
            material = materials[1];
        }
        else
        {
            Shader shader = Shader.Find("CUSTOM/Toon/Transparent_Cutout/HSVDiscolor");
            material = new Material(shader);
        }

        material.mainTexture = texture;
        material.color = Color.white;

        // The new array has exactly two slots, so materials past slot 1 are dropped.
        Material[] newMaterials = new Material[]
        {
            materials[0],
            material,
        };

        m_bodyMeshRenderer.materials = newMaterials;
    }

    /// <summary>
    /// Keeps only slot 0, removing the tattoo material.
    /// </summary>
    public void RemoveTatton()
    {
        Material[] materials = m_bodyMeshRenderer.materials;


        Material[] newMaterials = new Material[]
        {
            materials[0],
        };

        m_bodyMeshRenderer.materials = newMaterials;
    }

    public void loadColor(DressCategory type, CCCharacterDress dress)
    {
        switch (type)
        {
            case DressCategory.Hair:
            {
                GameObject obj = dress.GetDressObject(type);
                if (obj != null)
                {
                    CCDressItemData data = dress.GetDressItem(type);
                    SkinnedMeshRenderer meshRenderer = obj.GetComponentInChildren<SkinnedMeshRenderer>();
                    Material material = meshRenderer.materials[0];

                }
            }
            break;

        }
    }

    #region 메이크업
    /// <summary>
    /// Rebuilds the head as three materials, the current first material plus two black-tinted
    /// copies, then routes each saved entry's texture by category to one of them or to the eyelash
    /// renderer.
    /// </summary>
    public void SetMakeup(CCCharacterMakeupData saveData)
    {
        //_Color 조절
        MakeupData data = MakeupData.Instance;


        List<MakeupCategoryTypeData> categorys = data.CategoryList;
        Material geniMat = m_HeadMeshRenderer.material;

        // Copies start from the head material as it is now, including detail textures set by
        // earlier calls; blackMat gets no texture here.
        Material shadowMat = new Material(geniMat);
        Material blackMat = new Material(geniMat);

        shadowMat.SetColor("_Color", Color.black);
        blackMat.SetColor("_Color", Color.black);

        m_HeadMeshRenderer.materials = new Material[] { geniMat, shadowMat, blackMat };

        // A category missing from the saved dictionary keeps whatever texture the material already
        // has.
        foreach (KeyValuePair<MakeupCategoryType, int> pair in saveData.m_SaveDict)
        {
            int index = pair.Value;
            MakeupCategoryType categoryType = pair.Key;
            MakeupCategoryTypeData categoryData = data.GetCategoryData(categoryType);
            MakeupItemData itemData = categoryData.GetItemData(index);
            string itemName = string.Empty;




            if (categoryType == MakeupCategoryType.Eyeshadow)
            {
                var texture = Resources.Load<Texture2D>(itemData.texturePath);
                geniMat.SetTexture("_DetailTex2", texture);
            }
            else if (categoryType == MakeupCategoryType.Eyeline)
            {
                var texture = Resources.Load<Texture2D>(itemData.texturePath);
                shadowMat.SetTexture("_DetailTex2", texture);
            }
            else if (categoryType == MakeupCategoryType.Eyelash)
            {
                var texture = Resources.Load<Texture2D>(itemData.texturePath);
                m_EyelashMeshRenderer.material.SetTexture("_MainTex", texture);
            }
            else if (categoryType == MakeupCategoryType.Painting)
            {
                var texture = Resources.Load<Texture2D>(itemData.texturePath);
                geniMat.SetTexture("_DetailTex1", texture);
            }
            else if (categoryType == MakeupCategoryType.Cheek)
            {
                var texture = Resources.Load<Texture2D>(itemData.texturePath);
                shadowMat.SetTexture("_MainTex", texture);
            }
            else if (categoryType == MakeupCategoryType.Lipgloss || categoryType == MakeupCategoryType.Lipstick)
            {
                //입술 메터리얼
                var texture = Resources.Load<Texture2D>(itemData.texturePath);
                // Lipgloss and lipstick share _DetailTex3; SetItem in CCCharacterMakeupData keeps
                // at most one of them.
                geniMat.SetTexture("_DetailTex3", texture);
            }

        }
    }
    #endregion
}
