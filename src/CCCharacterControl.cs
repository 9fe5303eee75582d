/*
 * Root component of a spawned character: Awake gathers its animation, dress, touch, bone and
 * collider components, and a ground shadow is created on first need. The static CreateCharacter
 * methods load the prefab and apply body, dress, hair color, morphs and makeup in a fixed order,
 * reading Dress right after loading, so they rely on Awake having run on the loaded object.
 * Callers then drive touch reactions, layer, visibility, pose reset and shadow setup through it.
 */
using UnityEngine;

public class CCCharacterControl : MonoBehaviour
{
    public GameCharacterID CharacterID;

    private CCCharacterAnimation m_Animation;

    private CCCharacterDress m_DressControl;

    private CCCharacterTouch m_Touch;

    private CCCharacterBoneControl m_Bone;

    public GameShadow m_Shadow;

    private CapsuleCollider m_colider;

    private Quaternion m_StartRotation;

    public CCCharacterAnimation Animation
    {
        get { return m_Animation; }
    }
    public CCCharacterDress Dress
    {
        get { return m_DressControl; }
    }
    public CCCharacterBoneControl Bone
    {
        get { return m_Bone; }
    }
    /// <summary>
    /// Creates the shadow on first access with the same 4 by 1 by 6 scale Start uses, so code
    /// running before Start still gets one.
    /// </summary>
    public GameShadow Shadow
    {
        get
        {
            if (m_Shadow == null)
            {
                m_Shadow = GameShadow.Create(transform, transform.parent);
                m_Shadow.SetScale(new Vector3(4f, 1f, 6f));

            }
            return m_Shadow;
        }
    }

    /// <summary>
    /// Returns the component already on this object or adds one, so animation and dress controls
    /// exist after Awake.
    /// </summary>
    T GetControl<T>() where T : Component
    {
        var com = GetComponent<T>();
        if (com == null)
        {
            com = gameObject.AddComponent<T>();
        }
        return com;
    }


    public static CCCharacterControl CreateCharacter(GameCharacterID ID, Transform parent)
    {
        GameObject obj = CCLoad.LoadGameObject(ID.GetPrefabsName(), parent, true);
        CCCharacterControl character = obj.GetComponent<CCCharacterControl>();
        character.CharacterID = ID;
        // This overload applies only the body, with no saved dress, hair color, morph or makeup.
        character.Dress.LoadBody(ID);

        //캐릭터 생성
        return character;
    }


    void Awake()
    {
        m_Animation = GetControl<CCCharacterAnimation>();
        m_DressControl = GetControl<CCCharacterDress>();
        m_Touch = GetComponentInChildren<CCCharacterTouch>();
        m_colider = GetComponent<CapsuleCollider>();
        m_Bone = GetComponentInChildren<CCCharacterBoneControl>();
        // Captured once so SetDefaultPositon can restore the starting rotation.
        m_StartRotation = transform.rotation;
    }

    void Start()
    {

        if (m_Shadow == null)
        {
            m_Shadow = GameShadow.Create(transform, transform.parent);
            m_Shadow.SetScale(new Vector3(4f, 1f, 6f));
        }
    }

    /// <summary>
    /// False when touch or animation is missing or no part is touched; otherwise plays the touch
    /// animation for that part.
    /// </summary>
    public bool PlayTouch()
    {
        if (m_Touch == null || m_Animation == null)
        {
            return false;
        }
        CharacterPart touchPart = m_Touch.GetTouchPart();

        if (touchPart == CharacterPart.None)
        {
            return false;
        }
        m_Animation.PlayTouch(touchPart);
        return true;
    }
    public bool IsTouch()
    {
        return CCCollider.GetHitEnable(m_colider, Input.mousePosition);
    }

    public void SetLayer(int layer)
    {
        // Includes this object's own transform; the shadow is set afterwards through the Shadow
        // property, which creates it if needed.
        Transform[] trans = this.GetComponentsInChildren<Transform>();
        foreach (Transform t in trans)
        {
            t.gameObject.layer = layer;
        }

        Shadow.gameObject.layer = layer;

    }

    public void SetActive(bool Enable)
    {
        Shadow.gameObject.SetActive(Enable);
        gameObject.SetActive(Enable);
    }

    public void SetDefaultPositon()
    {
        transform.position = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.rotation = m_StartRotation;
    }

    public void InitShadow()
    {
        // Clears the offset, follows the main bone, then sets a 0.02 x offset with vertical
        // following off.
        Shadow.ResetRootOffset();
        Shadow.SetFollowRootTrans(Bone.MainBone.transform);
        Shadow.RootOffset = new Vector3(0.02f, 0, 0);
        Shadow.followY = false;
    }

    public CCCharacterSaveData GetSaveData()
    {
        return new CCCharacterSaveData(this);
    }

    public static CCCharacterControl CreateCharacter(CCCharacterSaveData saveData, Transform parent)
    {
        GameCharacterID characterID = saveData.characterID;
        GameObject obj = CCLoad.LoadGameObject(characterID.GetPrefabsName(), parent, true);
        CCCharacterControl character = obj.GetComponent<CCCharacterControl>();
        character.CharacterID = characterID;
        // Hair color is stored in Dress before the body and dress load, and SetHairColor runs only
        // after SetDress because it reads the hair objects back from Dress.
        character.Dress.HairColor = saveData.m_HairColor;
        character.Dress.LoadBody(characterID);
        character.Dress.SetDress(saveData.m_DressList);
        character.SetHairColor(character, character.Dress.HairColor);

        // Only for morph-enabled IDs; entries go through SetItem, so setting one lip type removes
        // the other before SetMakeup runs.
        if (characterID.GetMorphEnable())
        {
            character.Dress.body.UpdateMorh(saveData.m_MorphData);
            foreach (var pair in saveData.m_MakeupData.m_SaveDict)
            {
                character.Dress.MakeupData.SetItem(pair.Key, pair.Value);
            }
            character.Dress.SetMakeup(character.Dress.MakeupData);
        }
        return character;
    }
    public void SetHairColor(CCCharacterControl character, Color pColor)
    {
        // Only the Girl ID is recolored: both hair materials are cast to ProceduralMaterial, given
        // the color as Output_Color and rebuilt.
        if (character.CharacterID != GameCharacterID.Girl)
        {
            return;
        }

        GameObject hairBack = character.Dress.GetDressObject(DressCategory.HairBack);
        GameObject hairFront = character.Dress.GetDressObject(DressCategory.HairFront);

        CCDressItemData hairBackData = character.Dress.GetDressItem(DressCategory.HairBack);

        SkinnedMeshRenderer backMesh = hairBack.GetComponentInChildren<SkinnedMeshRenderer>();
        SkinnedMeshRenderer frontMesh = hairFront.GetComponentInChildren<SkinnedMeshRenderer>();

        ProceduralMaterial backMat = backMesh.material as ProceduralMaterial;
        ProceduralMaterial frontMat = frontMesh.material as ProceduralMaterial;

        backMat.SetProceduralColor("Output_Color", pColor);
        backMat.RebuildTextures();

        frontMat.SetProceduralColor("Output_Color", pColor);
        frontMat.RebuildTextures();
    }

    public int GetHairFrontIndex()
    {
        return Dress.GetDressItem(DressCategory.HairFront).itemIndex;
    }
    public int GetHairBackIndex()
    {
        return Dress.GetDressItem(DressCategory.HairBack).itemIndex;
    }
}
