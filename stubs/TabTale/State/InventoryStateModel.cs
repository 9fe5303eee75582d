// Replacement for the publisher framework's InventoryStateModel (the framework is not available here).
using TabTale;

/// <summary>
/// The items the player holds, kept in the local store; every change is saved at once.
/// </summary>
public class InventoryStateModel : StateModel<InventoryStateData>
{
    /// <summary>True when the item's quantity is above 0.</summary>
    public bool HasItem(string key)
    {
        int quantity;
        return key != null && _data.m_Quantities.TryGetValue(key, out quantity) && quantity > 0;
    }

    /// <summary>Sets the item's quantity (0 or less removes it) and saves.</summary>
    public void SetQuantity(string key, int quantity)
    {
        if (key == null)
        {
            return;
        }
        if (quantity > 0)
        {
            _data.m_Quantities[key] = quantity;
        }
        else
        {
            _data.m_Quantities.Remove(key);
        }
        Save();
    }
}
