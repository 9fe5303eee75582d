/*
 * Marks a collider with a category and slot indices and reports whether the current mouse position
 * hits it. The collider is cached in Awake and looked up again on demand; without one the answer
 * is false.
 */
using UnityEngine;

public class NailColliderTag : MonoBehaviour {
    public NailCategory category;
    public int index;
    public int shape_index;

    private Collider m_collider;

    private void Awake()
    {
        m_collider = GetComponent<Collider> ();
    }
    public bool GetTouchEnable()
    {
        if (m_collider == null) 
        {
            m_collider = GetComponent<Collider>();
            if (m_collider == null)
            {
                return false;
            }
        }
        return CCCollider.GetHitEnable (m_collider, Input.mousePosition);
    }
}
