// Stand-in for Unity UI's ScrollRect (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // No layout runs here: the scroll view keeps its position, movement type and velocity. A drag
    // (while enabled) stops the inertia, then sets the velocity from the pointer's movement.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Elastic = 1,
            Clamped = 2
        }

        private MovementType m_MovementType = MovementType.Elastic;
        private bool m_Dragging;

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public Vector2 velocity { get; set; }

        // 0 is the left end, 1 the right end.
        public float horizontalNormalizedPosition { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!enabled)
            {
                return;
            }
            m_Dragging = true;
            velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !enabled)
            {
                return;
            }
            if (Time.deltaTime > 0f)
            {
                velocity = eventData.delta / Time.deltaTime;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
