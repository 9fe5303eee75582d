/*
 * Builds and queries invisible touch targets on the main character's hand. InitShapeIndex must run
 * before any query. It finds bones by hierarchy path and attaches a small sphere collider carrying
 * a NailItemTag to each bone. Every left-hand nail 1 to 5 gets a shape target and a pattern
 * target, ring roots 1 to 5 get ring targets, and the forearm gets one accessory target. Tags are
 * grouped by category in m_ColliderDict. Drag buttons ask GetTouchItem which tag lies under a
 * screen point, and GetRingRoot also hands out the right-hand ring bones 6 to 10, which carry no
 * tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class NailColliderControl : TabTale.GameView {

    //手部命名有些不规则，转为下标索引


    private Dictionary<NailCategory,List<NailItemTag>> m_ColliderDict = null;

    /// <summary>
    /// Ring bone per 1-based index: 1 to 5 come from left-hand paths and 6 to 10 from right-hand
    /// ones, so i+5 is the same finger on the other hand.
    /// </summary>
    private Dictionary<int,Transform> m_RingDict = null;

    /// <summary>
    /// Forearm bone set by InitRingDict; null before that or when the path is not found.
    /// </summary>
    private Transform m_AccessoryTransform = null;

    /// <summary>
    /// Nail bone paths ordered Finger0 to Finger4; list position i-1 serves index i.
    /// </summary>
    private List<string> nail_pathlist = new List<string> ()
    {
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger0/Bip001 L Finger01/Bip001 L Finger02/nail_01",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger1/Bip001 L Finger11/Bip001 L Finger12/nail_02",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger2/Bip001 L Finger21/Bip001 L Finger22/nail_03",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger3/Bip001 L Finger31/Bip001 L Finger32/nail_04",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger4/Bip001 L Finger41/Bip001 L Finger42/nail_05"
    };
    private List<string> ring_pathlist = new List<string>()
    {
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger0/Bip001 L Finger01/ring_01",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger1/ring_02",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger2/ring_03",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger3/ring_04",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Bip001 L Finger4/ring_05",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0/Bip001 R Finger01/ring_06",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger1/ring_07",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger2/ring_08",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger3/ring_09",
        "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger4/ring_10"
    };
    private string accessory_path = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/accessories_01";
    [Inject]
    public CCCharacterManager m_CharacterManager {get;set;}


    public Transform AccessoryTransform
    {
        get 
        {
            return m_AccessoryTransform;
        }
    }


    protected override void Awake ()
    {
        base.Awake ();
    }
	
	/// <summary>
	/// Ring roots are resolved first because the ring and accessory targets attach to them. A
	/// missing nail bone is logged and skips that whole finger, including its ring target.
	/// </summary>
	private void InitColliderDict()
    {
        InitRingDict();
		m_ColliderDict = new Dictionary<NailCategory, List<NailItemTag>> ();
        // Indices are 1-based to match tag indices; for example, i = 3 reads nail_pathlist[2], the
        // nail_03 path.
        for (int i = 1; i <= 5; i++)
        {
            string path = nail_pathlist[i-1];
            Transform root = m_CharacterManager.MainCharacter.Bone.transform.Find(path);
            if (root == null) 
            {
                Debug.LogError("lost : " + path);
                continue;
            }
            AddColliderTag(root,NailCategory.Shape,i,0.01f);
            AddColliderTag(root, NailCategory.Pattern, i, 0.01f);

            Transform ringRoot = GetRingRoot(i);
            if (ringRoot != null)
            {
                AddColliderTag(ringRoot, NailCategory.Ring, i, 0.01f);
            }
            

        }
        // The accessory target gets a larger radius, 0.02, than the per-finger ones.
        AddColliderTag(m_AccessoryTransform, NailCategory.Accessory,1, 0.02f);

    }

    private void InitRingDict()
    {
        m_RingDict = new Dictionary<int, Transform>();
        // A missing bone is logged and left out of the dictionary, so GetRingRoot returns null for
        // it.
        for (int i = 1; i <= 10; i++)
        {
            string path = ring_pathlist[i-1];
            Transform child = m_CharacterManager.MainCharacter.Bone.transform.FindChild(path);
            if (child == null)
            {
                Debug.LogError("lost : " + path);
                continue;
            }
            m_RingDict.Add(i, child);
        }


        m_AccessoryTransform = m_CharacterManager.MainCharacter.Bone.transform.FindChild(accessory_path);
      
    }

    /// <summary>
    /// Returns null before InitRingDict has run and for any index without a bone, such as 0 or 11.
    /// </summary>
    public Transform GetRingRoot(int index)
    {
        if (m_RingDict == null)
        {
            return null;
        }
        if (!m_RingDict.ContainsKey(index))
        {
            return null;
        }
        return m_RingDict[index];

    }

    /// <summary>
    /// Each target is a new GameObject parented to the bone with zeroed local position and
    /// rotation, so the sphere sits on the bone's origin and follows it. The tag takes the
    /// texture_index of whatever item the nail control already holds for that slot, so a button's
    /// same-texture guard sees what is already worn. With no item, it keeps its default.
    /// </summary>
    private void AddColliderTag(Transform root,NailCategory category,int index,float radius = 0.01f)
    {
        SphereCollider collider = new GameObject ().AddComponent<SphereCollider> ();
        collider.radius = radius;
        collider.transform.parent = root;
        collider.transform.localPosition = Vector3.zero;
        collider.transform.localEulerAngles = Vector3.zero;

        NailItemTag tag = collider.gameObject.AddComponent<NailItemTag> ();
        tag.category = category;
        tag.index = index;
		tag.name = NailCategoryExtensions.GetRVKey(tag.category,index);
        NailItemTag curItem = m_CharacterManager.MainCharacter.Dress.NailControl.GetItem(category,index);
        if (curItem != null)
        {
            tag.texture_index = curItem.texture_index;
        }

        // A category's list is created when its first tag is added.
        if (!m_ColliderDict.ContainsKey(category))
        {
            m_ColliderDict.Add(category,new List<NailItemTag>());
        }
        m_ColliderDict [category].Add (tag);

    }



    /// <summary>
    /// Public entry that builds every target; each call adds new target objects to the bones and
    /// replaces the dictionary.
    /// </summary>
    public void InitShapeIndex()
    {
        InitColliderDict ();
    }

    /// <summary>
    /// Tags are tested in creation order, and the first one reporting a touch wins. Returns null
    /// when the category has no targets or none is touched.
    /// </summary>
    public NailItemTag GetTouchItem(NailCategory category,Vector3 position)
    {
        if (!m_ColliderDict.ContainsKey(category))
        {
            return null;
        }
        List<NailItemTag> list = m_ColliderDict [category];
        foreach (var item in list) {
            if (item.GetTouchEnable (position)) {
                return item;
            }
        }
        return null;
    }
    public NailItemTag GetColliderTag(NailCategory category,int index)
    {
        if (!m_ColliderDict.ContainsKey(category))
        {
            return null;
        }
        List<NailItemTag> list = m_ColliderDict [category];
        foreach (var item in list) {
            if (item.index == index) {
                return item;
            }
        }
        return null;
    }
	/// <summary>
	/// An unknown category gets a new empty list; a known one returns the stored list itself,
	/// shared with the caller.
	/// </summary>
	public List<NailItemTag> GetColliderList(NailCategory category)
	{
		if (!m_ColliderDict.ContainsKey(category))
		{
			return new List<NailItemTag>();
		}
		return m_ColliderDict [category];
	}

    /// <summary>
    /// Destroys every target object; the dictionary itself is not emptied.
    /// </summary>
    public void Clear()
    {
        if (m_ColliderDict == null)
        {
            return;
        }
        foreach (var categoryAndList in m_ColliderDict) {
            foreach (var item in categoryAndList.Value) {
                Destroy (item.gameObject);
            }
        }
    }
}
