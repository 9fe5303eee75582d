// Stand-in for Unity's Mesh (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // No geometry exists here; a mesh keeps the names of its blend shapes.
    public class Mesh : Object
    {
        private readonly List<string> m_BlendShapes = new List<string>();

        public int blendShapeCount { get { return m_BlendShapes.Count; } }

        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!m_BlendShapes.Contains(shapeName))
            {
                m_BlendShapes.Add(shapeName);
            }
        }
    }
}
