/*
 * Exposes the serialized main bone, head and head decoration objects through read-only properties
 * for other character components.
 */
using UnityEngine;

public class CCCharacterBoneControl : MonoBehaviour
{
    [SerializeField]
    GameObject m_MainBone;
    [SerializeField]
    GameObject m_Head;
    [SerializeField]
    GameObject[] m_HeadDecos;

    public GameObject MainBone
    {
        get { return m_MainBone; }
    }
    public GameObject Head
    {
        get { return m_Head; }
    }
    public GameObject[] HeadDecos
    {
        get { return m_HeadDecos; }
    }


}
