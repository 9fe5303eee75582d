/*
 * Tags a checklist entry with the item ID that GameCheckPopupView checks for completion.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameCheckListItem : MonoBehaviour
    {
        public GameItemID ItemID;
    }
}
