// Stand-in for Unity's Rigidbody (engine not available here).
namespace UnityEngine
{
    // No simulation runs: the body keeps its velocity, and a force changes it as one physics step
    // (0.02 s) of Unity's default ForceMode.Force would on a body of mass 1.
    public class Rigidbody : Component
    {
        private const float FixedDeltaTime = 0.02f;

        private bool m_UseGravity = true;

        public Vector3 velocity { get; set; }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * FixedDeltaTime;
        }
    }
}
