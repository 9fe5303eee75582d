/// <summary>
/// What the mini store offers (MiniStoreManager.MiniType): the normal offer, or one of the dance
/// packs.
/// </summary>
public enum CCMiniStoreType
{
    Normal = 0,

    DancePack,

    DanceMove,

    DanceTime
}
