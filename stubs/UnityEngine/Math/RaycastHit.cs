// Stand-in for Unity's RaycastHit (engine not available here).
namespace UnityEngine
{
    // Filled by Collider.Raycast / Physics.Raycast.
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;
        internal Vector2 m_UV;

        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// The collider's transform even when a Rigidbody is attached; Unity then returns the
        /// Rigidbody's transform.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
        public Vector2 textureCoord { get { return m_UV; } }
    }
}
