/*
 * A drag button that serves as an IGameItem, giving out its serialized item ID and its own
 * transform; Start only runs the base setup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拖拽按钮
/// </summary>
public class GameDragItemBase : CCDragButton, IGameItem
{
    [SerializeField]
    protected GameItemID m_ItemID;

    public GameItemID ItemID
    {
        get
        {
            return m_ItemID;
        }
    }

    public Transform ItemTrans
    {
        get
        {
            return transform;
        }
    }

    protected override void Start()
    {
        base.Start();
    }
}
