/*
 * Holds an item ID and a child ID for other code to read; its Start is empty.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameItemIDColliderObject : MonoBehaviour
    {
        public GameItemID m_GameItemID;
        public GameItemChildID m_ChildID;

        void Start()
        {
        }
    }
}
