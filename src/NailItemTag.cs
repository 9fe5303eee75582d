/*
 * Tags a nail piece with its category, finger index and texture index, and answers whether a
 * position touches it. CreateItemTag loads the category's model under a parent and tags it, while
 * CreatePattern tags an empty object with no model. For Shape pieces, a MeshCollider is built from
 * the skinned mesh so the piece can be hit.
 */
using UnityEngine;

public class NailItemTag : MonoBehaviour
{
    [SerializeField]
    public NailCategory category;

    public int index;

    public int texture_index;

    private Collider m_collider;

    private MeshCollider m_MeshCollider;

    [HideInInspector]
    public bool IsPatterned = false;

    public MeshCollider ItemMeshCollider
    {
        get
        {
            return m_MeshCollider;
        }
    }

    public static NailItemTag CreateItemTag(NailCategory category, int fingerIndex, int texture_index, Transform parent)
    {
        string model_path = category.GetModelPath(fingerIndex, texture_index);
        GameObject tag_go = CCLoad.LoadGameObject(model_path, parent, true);
        tag_go.transform.parent = parent;
        // Local position and rotation are zeroed so the piece sits exactly on its parent.
        tag_go.transform.localPosition = Vector3.zero;
        tag_go.transform.localEulerAngles = Vector3.zero;

        // If AddComponent runs Awake at once, category still holds its default there, so
        // InitMeshCollider may need calling again once the fields are set.
        NailItemTag tag = tag_go.AddComponent<NailItemTag>();
        tag.category = category;
        tag.index = fingerIndex;
        tag.texture_index = texture_index;

        return tag;
    }

    public static NailItemTag CreatePattern(int fingerIndex, int texture_index, Transform parent)
    {
        // This object has no model or collider, so GetTouchEnable returns false for it unless one
        // is added.
        GameObject tag_go = new GameObject();
        tag_go.transform.parent = parent;

        NailItemTag tag = tag_go.AddComponent<NailItemTag>();
        tag.category = NailCategory.Pattern;
        tag.index = fingerIndex;
        tag.texture_index = texture_index;

        return tag;
    }

    void Awake()
    {
        m_collider = GetComponentInChildren<Collider>();

        InitMeshCollider();
    }

    public void InitMeshCollider()
    {
        // The null check keeps repeated calls from adding a second MeshCollider.
        if (category == NailCategory.Shape && m_MeshCollider == null)
        {
            SkinnedMeshRenderer mesh_renderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

            if (mesh_renderer != null)
            {
                m_MeshCollider = mesh_renderer.gameObject.AddComponent<MeshCollider>();
                m_MeshCollider.sharedMesh = mesh_renderer.sharedMesh;
            }
        }
    }

    public bool GetTouchEnable(Vector3 position)
    {
        // If the child search in Awake found nothing, this object alone is checked again, and any
        // collider found is kept for later calls.
        if (m_collider == null)
        {
            m_collider = GetComponent<Collider>();
            if (m_collider == null)
            {
                return false;
            }
        }
        return CCCollider.GetHitEnable(m_collider, position);
    }

    public string GetIconPath()
    {
        // Both paths use index, the finger index set by the factories, not texture_index.
        return category.GetItemSpritePath(index);
    }

    public string GetToolPath()
    {
        return category.GetItemToolPath(index);
    }

}
