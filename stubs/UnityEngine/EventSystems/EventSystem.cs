// Stand-in for Unity's EventSystems.EventSystem (engine not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The UI event system: the first enabled one is current. No UI is drawn here, so no
    /// raycaster can put the pointer over a UI object.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] private int m_DragThreshold = 10;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        /// <summary>Pixels a pointer must move before a drag begins.</summary>
        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        /// <summary>Whether the mouse pointer is over a UI object: never, as nothing is drawn to hit.</summary>
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>Whether that pointer is over a UI object: never, as nothing is drawn to hit.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
