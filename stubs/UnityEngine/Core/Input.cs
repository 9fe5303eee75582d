// Stand-in for Unity's Input (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Input of a desktop player with a mouse and no touch screen. The mouse position is a state
    /// the host or a test sets (Unity reads it from the OS).
    /// </summary>
    public class Input
    {
        /// <summary>The pointer in screen pixels (origin bottom left); settable here in place of the OS.</summary>
        public static Vector3 mousePosition { get; set; }

        private static bool s_MultiTouchEnabled = true;

        public static bool multiTouchEnabled
        {
            get { return s_MultiTouchEnabled; }
            set { s_MultiTouchEnabled = value; }
        }

        internal static void ResetState()
        {
            mousePosition = Vector3.zero;
            s_MultiTouchEnabled = true;
        }

        /// <summary>No keyboard events reach the stand-in, so no key goes down.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        /// <summary>No touch screen here, so there is never a touch: this throws as Unity does for a bad index.</summary>
        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.", "index");
        }
    }
}
