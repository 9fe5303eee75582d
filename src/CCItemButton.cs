/*
 * Button that first plays the normal sound and onClick, then reports its serialized item ID
 * through onItemClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

public class CCItemButton : CCButton
{
    public System.Action<GameItemID> onItemClick = (GameItemID t) => { };

    [SerializeField]
    private GameItemID m_ItemID;
    public GameItemID ItemID { get { return m_ItemID; } }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        onItemClick(ItemID);
    }
};
