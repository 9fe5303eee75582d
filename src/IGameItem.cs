using UnityEngine;

/// <summary>
/// An item the player can pick up in a scene: its ID and the transform that moves with it.
/// </summary>
public interface IGameItem
{
    GameItemID ItemID { get; }

    Transform ItemTrans { get; }
}
