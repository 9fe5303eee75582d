// Stand-in for Unity's SkinnedMeshRenderer (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();
        private Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            m_BlendShapeWeights[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            float w;
            return m_BlendShapeWeights.TryGetValue(index, out w) ? w : 0f;
        }
    }
}
