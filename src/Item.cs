using System;
using UnityEngine;

/// <summary>
/// An item's fixed data: one entry of the item data file (Resources/Data/ItemData).
/// </summary>
[Serializable]
public class ItemDataInDB
{
    public int hashId;
    public string type;     // the Item class that handles it (Item, ExpMachine, ...)
    public string icon;
    public string nameKey;
    public string descKey;
}

/// <summary>
/// An item kind the player can hold; usable items (the machines) override ApplyUsingInPanel.
/// </summary>
public class Item
{
    public ItemDataInDB database;

    public string GetName()
    {
        return Localization.Get(database.nameKey);
    }

    /// <summary>
    /// Using the item from the backpack. A plain item has no use there.
    /// </summary>
    public virtual void ApplyUsingInPanel(int useAmount)
    {
    }
}
