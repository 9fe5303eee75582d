// Stand-in for Unity's RectTransform (engine not available here).
namespace UnityEngine
{
    /// <summary>
    /// A Transform with a rectangle: anchors and pivot relative to the parent's rectangle, as in
    /// Unity. localPosition stays the stored value; anchoredPosition is derived from it.
    /// Defaults are those of a new Unity RectTransform (centred anchors and pivot, 100 x 100).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>The pivot's position relative to the anchor reference point.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                m_LocalPosition = new Vector3(reference.x + value.x, reference.y + value.y, m_LocalPosition.z);
            }
        }

        /// <summary>The rectangle in local space (the pivot at the origin).</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 current = offsetMin;
                Vector2 change = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x - change.x, m_SizeDelta.y - change.y);
                anchoredPosition = new Vector2(a.x + change.x * (1f - m_Pivot.x), a.y + change.y * (1f - m_Pivot.y));
            }
        }

        /// <summary>Upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 current = offsetMax;
                Vector2 change = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x + change.x, m_SizeDelta.y + change.y);
                anchoredPosition = new Vector2(a.x + change.x * m_Pivot.x, a.y + change.y * m_Pivot.y);
            }
        }

        private Vector2 Size()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
            {
                return m_SizeDelta;
            }
            Rect pr = p.rect;
            return new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pr.width,
                m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * pr.height);
        }

        // The anchors' point in the parent's rectangle, the anchors interpolated by the pivot.
        private Vector2 AnchorReference()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
        }
    }
}
