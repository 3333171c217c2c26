using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Every item kind, read once from the item data file; each entry is made as the class it names.
/// </summary>
public class ItemMgr : MonoSingleton<ItemMgr>
{
    private Dictionary<int, Item> items;

    /// <summary>
    /// The item with this id, or null when there is none.
    /// </summary>
    public Item GetItem(int hashId)
    {
        if (items == null)
        {
            LoadItems();
        }
        Item item;
        items.TryGetValue(hashId, out item);
        return item;
    }

    private void LoadItems()
    {
        items = new Dictionary<int, Item>();
        TextAsset asset = Resources.Load<TextAsset>("Data/ItemData");
        foreach (ItemDataInDB db in JsonMapper.ToObject<List<ItemDataInDB>>(Encoding.UTF8.GetString(asset.bytes)))
        {
            Item item = (Item)Activator.CreateInstance(Type.GetType(db.type));
            item.database = db;
            items[db.hashId] = item;
        }
    }
}
