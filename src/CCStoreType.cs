/// <summary>
/// Which store a purchase came from (MiniStoreManager.MiniStoreType, analytics): the main store, the
/// mini store of an item, or the mini store of an activity.
/// </summary>
public enum CCStoreType
{
    Main = 0,

    ItemMini,

    ActivityMini
}
