/*
 * Builds and tracks what a character wears. LoadBody loads the body prefab. AddDress and AddDeco
 * load item prefabs as children, rebind their skinned meshes to the character's own transforms by
 * bone name, and record each item in two dictionaries keyed by DressCategory. m_DressData holds
 * the data for every worn category, including tattoos, which the body draws instead of a spawned
 * object. m_DressObject holds only spawned GameObjects. Adding an item first clears every category
 * in its slot, and SetDress then calls AddBasic so empty slots get the basic items for the current
 * DressType.
 */
using System.Collections.Generic;

using TabTale.Zenmenia;

using System.Linq;

using UnityEngine;

public class CCCharacterDress : MonoBehaviour
{
    /// <summary>
    /// Transforms under this object when first filled; BindBone matches skinned-mesh bones against
    /// them by name. It is filled in Awake, or in LoadBody if still null, and nothing in this class
    /// refills it.
    /// </summary>
    Transform[] m_hips;

    /// <summary>
    /// Spawned GameObject per category; tattoo entries get none here.
    /// </summary>
    Dictionary<DressCategory, GameObject> m_DressObject;

    /// <summary>
    /// Item data per worn category; GetDressData, GetDressItem and IsEnableAdd read this.
    /// </summary>
    Dictionary<DressCategory, CCDressItemData> m_DressData;

    CCCharacterBody m_Body;

    CCNailControl m_NailControl;

    Color m_HairColor;

    CCCharacterMakeupData m_MakeupData;

    /// <summary>
    /// Set by SetType and passed to DressData.GetBasicDressData in AddBasic.
    /// </summary>
    DressType m_DressType;

    public CCCharacterBody body { get { return m_Body; } }

    public CCNailControl NailControl { get { return m_NailControl; } }

    public Color HairColor
    {
        set
        {
            m_HairColor = value;
        }
        get { return m_HairColor; }
    }

    public CCCharacterMakeupData MakeupData { get { return m_MakeupData; } }

    /// <summary>
    /// An ID not matched by a case leaves the previous value, which starts as the enum's default.
    /// </summary>
    public void SetType(GameCharacterID ID)
    {
        switch (ID)
        {
            case GameCharacterID.Girl:
                m_DressType = DressType.Girl;
                break;
            case GameCharacterID.Boy:
                m_DressType = DressType.Boy;
                break;
            case GameCharacterID.Flowergirl:
                m_DressType = DressType.Flowergirl;
                break;
        }
    }

    /// <summary>
    /// The dictionaries are created here, so the add, remove and get methods depend on Awake having
    /// run first.
    /// </summary>
    void Awake()
    {
        m_MakeupData = new CCCharacterMakeupData();

        m_DressObject = new Dictionary<DressCategory, GameObject>();

        m_DressData = new Dictionary<DressCategory, CCDressItemData>();

        if (m_hips == null)
            m_hips = GetComponentsInChildren<Transform>();
    }

    /// <summary>
    /// Loads the named body under this transform, keeps its nail control, and rebinds every skinned
    /// mesh in the body to the transforms in m_hips. A null or empty name returns with the body
    /// unchanged.
    /// </summary>
    void LoadCharacter(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;

        m_Body = CCLoad.Load<CCCharacterBody>(name, transform);
        m_NailControl = m_Body.GetComponentInChildren<CCNailControl>();
        var smrs = m_Body.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (var item in smrs)
        {
            BindBone(item);
        }
    }

    public void UpdateBindBone()
    {
        // Collects renderers from the whole hierarchy, so the body and every worn item are rebound
        // together.
        var smrs = GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (var smr in smrs)
        {
            BindBone(smr);
        }
    }

    /// <summary>
    /// Rebuilds the renderer's bone list from same-named transforms in m_hips, keeping the
    /// renderer's bone order. The first name match wins, and a bone with no same-named transform is
    /// left out of the new list.
    /// </summary>
    void BindBone(SkinnedMeshRenderer smr)
    {
        var boneList = new List<Transform>();

        for (var i = 0; i < smr.bones.Length; i++)
        {
            for (var j = 0; j < m_hips.Length; j++)
            {
                if (m_hips[j].name != smr.bones[i].name)
                    continue;

                boneList.Add(m_hips[j]);

                break;
            }
        }

        smr.bones = boneList.ToArray();
        // Keeps skinning updated while off screen and allows up to four bone influences per
        // vertex.
        smr.updateWhenOffscreen = true;
        smr.quality = SkinQuality.Bone4;
    }

    /// <summary>
    /// Sets the dress type before loading so a later AddBasic picks the basic items for this
    /// character.
    /// </summary>
    public void LoadBody(GameCharacterID ID)
    {
        if (m_hips == null)
            m_hips = GetComponentsInChildren<Transform>();
        SetType(ID);
        LoadCharacter(ID.GetBodyName());
    }

    public void AddDress(List<CCDressItemData> items)
    {
        foreach (var item in items)
        {
            AddDress(item);
        }
    }

    public void AddDress(CCDressItemData item)
    {
        // Head dresses go to AddDeco, placed by the worn HairBack item's index; the dictionary
        // indexer throws KeyNotFoundException if no HairBack item is recorded.
        if (item.category == DressCategory.HeadDress)
        {
            AddDeco(item, m_DressData[DressCategory.HairBack].itemIndex);
            return;
        }
        var category = item.category;

		// Clears the objects and data of every category that GetSlotList returns for this one,
		// before the new item is added.
		RemoveDressBySlot(item.category);
        if (category == DressCategory.Tattoo)
        {
            // Tattoos are drawn by the body and get an entry only in m_DressData, not in
            // m_DressObject.
            m_Body.SetTattoo(item.itemIndex);
        }
        else
        {
            var dress = LoadDefault(item);

            // A prefab that fails to load returns here, so nothing is recorded, although the slot
            // was already cleared above.
            if (dress == null)
                return;

            // Each renderer in the item is bound to the character's transforms so it follows the
            // body's skeleton.
            var smrs = dress.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var smr in smrs)
            {
                smr.updateWhenOffscreen = true;
                BindBone(smr);
            }

            if (m_DressObject.ContainsKey(category))
            {
                m_DressObject[category] = dress;
            }
            else
            {
                m_DressObject.Add(category, dress);
            }
        }

        if (m_DressData.ContainsKey(category))
        {
            m_DressData[category] = item;
        }
        else
        {
            m_DressData.Add(category, item);
        }
    }

    /// <summary>
    /// Loads the item's prefab under this transform and fills its first skinned mesh's materials
    /// from Resources, one per material slot. The prefab needs a SkinnedMeshRenderer in its
    /// hierarchy.
    /// </summary>
    GameObject LoadDefault(CCDressItemData item)
    {
        var path = item.GetDefaultPrefabsPath();
        var obj = CCLoad.LoadGameObject(path, transform);
        if (obj == null)
            return null;

        var smr = obj.GetComponentInChildren<SkinnedMeshRenderer>();

        var mats = smr.materials;
        // Material paths count from 1: with three slots, GetMaterialPath(1) to (3) name "_mat_001"
        // to "_mat_003" and fill slots 0 to 2. A single slot uses index 0, the path without a
        // material number. A path that loads nothing keeps the prefab's material.
        for (var i = 1; i <= mats.Length; i++)
        {
            var matIndex = i;

            if (mats.Length == 1)
                matIndex = 0;

            var matPath = item.GetMaterialPath(matIndex);
            var resource = Resources.Load<Material>(matPath);

            if (resource == null)
                continue;

            // Hair categories take the loaded asset itself; other categories get an instantiated
            // copy, so edits to that item's material stay off the shared asset.
            if (item.category == DressCategory.HairBack || item.category == DressCategory.HairFront)
            {
                var procuMat = resource as ProceduralMaterial;
                mats[i - 1] = procuMat;
            }
            else
            {
                var mat = Instantiate(resource) as Material;
                mats[i - 1] = mat;
            }
        }

        smr.materials = mats;
        return obj;
    }

    /// <summary>
    /// Attaches a head decoration to a head bone of the sibling CCCharacterControl. index counts
    /// from 1, so index 1 uses HeadDecos[0]; items 6 and 8 go on the head bone instead.
    /// </summary>
    public void AddDeco(CCDressItemData item, int index)
    {
        var character = GetComponent<CCCharacterControl>();
        Transform tmpTransform;

        if (item.itemIndex == 6 || item.itemIndex == 8)
        {
            tmpTransform = character.Bone.Head.transform;
        }
        else
        {
            tmpTransform = character.Bone.HeadDecos[index - 1].transform;
        }

        var category = item.category;

        // 같은 슬롯에 옷이 있나 체크.
        RemoveDeco(category);

        var path = item.GetPrefabsPath();
        var obj = CCLoad.LoadGameObject(path, tmpTransform);

        if (obj == null)
            return;

        if (m_DressObject.ContainsKey(category))
        {
            m_DressObject[category] = obj;
        }
        else
        {
            m_DressObject.Add(category, obj);
        }

        if (m_DressData.ContainsKey(category))
        {
            m_DressData[category] = item;
        }
        else
        {
            m_DressData.Add(category, item);
        }
    }

    /// <summary>
    /// Drops the category's data, then either clears the tattoo on the body or destroys and forgets
    /// its spawned object. RemoveDress and RemoveBouquet take the same steps.
    /// </summary>
    public void RemoveDeco(DressCategory _category)
    {
        if (m_DressData.ContainsKey(_category))
            m_DressData.Remove(_category);
        if (_category == DressCategory.Tattoo)
        {
            m_Body.RemoveTatton();
            return;
        }

        if (m_DressObject.ContainsKey(_category))
        {
            var obj = m_DressObject[_category];

            Destroy(obj);

            m_DressObject.Remove(_category);
        }
    }

    public void RemoveDress(CCDressItemData _data)
    {
        RemoveDress(_data.category);
    }

    public void RemoveDress(DressCategory _category)
    {
        if (m_DressData.ContainsKey(_category))
            m_DressData.Remove(_category);
        // Tattoos have no spawned object, so the method returns after clearing the body.
        if (_category == DressCategory.Tattoo)
        {
            m_Body.RemoveTatton();
            return;
        }

        if (m_DressObject.ContainsKey(_category))
        {
            var obj = m_DressObject[_category];

            Destroy(obj);

            m_DressObject.Remove(_category);
        }
    }

    public void RemoveBouquet(DressCategory _category)
    {
        if (m_DressData.ContainsKey(_category))
            m_DressData.Remove(_category);
        if (_category == DressCategory.Tattoo)
        {
            m_Body.RemoveTatton();
            return;
        }

        if (m_DressObject.ContainsKey(_category))
        {
            var obj = m_DressObject[_category];

            Destroy(obj);

            m_DressObject.Remove(_category);
        }
    }

    public void RemoveAllDress(DressCategory pExcept)
    {
        if (m_DressObject == null)
            return;
        // Walks a copy of the keys because RemoveDress changes m_DressObject inside the loop. Only
        // categories with spawned objects are visited, so tattoo data stays recorded.
        foreach (var item in m_DressObject.Keys.ToArray())
        {
            if (pExcept == item)
                continue;
            RemoveDress(item);
        }
    }

    void RemoveDressBySlot(DressCategory _category)
    {
        var categoryList = _category.GetSlotList();

        foreach (var category in categoryList)
        {
            RemoveDress(category);
        }
    }

    public List<CCDressItemData> GetDressData()
    {
        var dressDataList = new List<CCDressItemData>();
        foreach (var item in m_DressData)
        {
            dressDataList.Add(item.Value);
        }
        return dressDataList;
    }

    public void SetDress(List<CCDressItemData> list)
    {
        foreach (var item in list)
        {
            AddDress(item);
        }
        AddBasic();
    }

    /// <summary>
    /// A missing category gives a default struct with itemIndex 0, which the item's path helpers
    /// treat as "none".
    /// </summary>
    public CCDressItemData GetDressItem(DressCategory category)
    {
        if (!m_DressData.ContainsKey(category))
        {
            return new CCDressItemData();
        }

        return m_DressData[category];
    }

    public GameObject GetDressObject(DressCategory category)
    {
        if (!m_DressObject.ContainsKey(category))
        {
            return null;
        }

        return m_DressObject[category];
    }

    public void SetObjectEnable(DressCategory category, bool Enable)
    {
        if (!m_DressObject.ContainsKey(category))
        {
            return;
        }

        m_DressObject[category].SetActive(Enable);
    }
    /// <summary>
    /// True only when no category in the slot list has data recorded; an empty slot list gives
    /// true.
    /// </summary>
    public bool IsEnableAdd(DressCategory _type)
    {
        bool _enable = true;
        var _categoryList = _type.GetSlotList();
        foreach (var _category in _categoryList)
        {
            if (m_DressData.ContainsKey(_category))
                _enable = false;
        }

        return _enable;
    }

    /// <summary>
    /// Basic items only fill slots nothing worn occupies, so SetDress can call this after adding
    /// saved items without replacing them.
    /// </summary>
    public void AddBasic()
    {
        var basicDressList = DressData.GetBasicDressData(m_DressType);

        foreach (var item in basicDressList)
        {
            if (IsEnableAdd(item.category))
                AddDress(item);
        }
    }

    void changeHairColor(SkinnedMeshRenderer smr, Color c)
    {
        var mat = smr.materials[0];
        mat.SetColor("_Discolor", c);
    }

    /// <summary>
    /// Records data only; no object is loaded or removed.
    /// </summary>
    public void SetItemData(CCDressItemData _data)
    {
        if (!m_DressData.ContainsKey(_data.category))
            m_DressData.Add(_data.category, _data);
        else
            m_DressData[_data.category] = _data;
    }

    /// <summary>
    /// 스페셜 이펙트(이펙트)
    /// </summary>
    public void AddDressEffect(DressCategory _category)
    {
        // Adds the effect to the first skinned mesh of the category's object; a missing object or
        // renderer does nothing.
        var go = GetDressObject(_category);

        if (go == null)
            return;

        var smr = go.GetComponentInChildren<SkinnedMeshRenderer>();

        if (smr == null)
            return;

        CocoSkinnedMeshEffect.Create(smr);
    }

    public void BindDress(GameObject obj)
    {
        var smr = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        smr.updateWhenOffscreen = true;
        BindBone(smr);
    }

    /// <summary>
    /// Loose prefabs keyed by the path they were loaded from, kept apart from the category
    /// dictionaries; created on the first AddDress(string).
    /// </summary>
    Dictionary<string, GameObject> m_TempDress;

    public void AddDress(string name)
    {
        var obj = CCLoad.LoadGameObject(name, transform);

        if (obj == null)
            return;

        var smr = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        smr.updateWhenOffscreen = true;
        BindBone(smr);

        // The old object under the same name is destroyed after the new one loads; it must be
        // removed before Add, which throws on a duplicate key.
        RemoveDress(name);

        if (m_TempDress == null)
            m_TempDress = new Dictionary<string, GameObject>();

        m_TempDress.Add(name, obj);
    }

    public GameObject GetDress(string name)
    {
        if (m_TempDress != null && m_TempDress.ContainsKey(name))
            return m_TempDress[name];

        return null;
    }

    public void RemoveDress(string name)
    {
        if (m_TempDress == null)
            return;

        if (!m_TempDress.ContainsKey(name))
            return;

        var obj = m_TempDress[name];
        m_TempDress.Remove(name);
        Destroy(obj);
    }

    public void AddFlower(int index)
    {
        RemoveFlower();
    }

    /// <summary>
    /// Removes the loose prefab stored under the key "flower".
    /// </summary>
    public void RemoveFlower()
    {
        if (m_TempDress == null)
            return;

        var key = "flower";

        if (!m_TempDress.ContainsKey(key))
            return;

        var obj = m_TempDress[key];
        m_TempDress.Remove(key);
        Destroy(obj);
    }

    public void SetMakeup(CCCharacterMakeupData saveData)
    {
        // With no body loaded the call does nothing; m_MakeupData is not changed here.
        if (m_Body != null)
            m_Body.SetMakeup(saveData);
    }
}
