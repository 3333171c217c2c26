using System.Collections.Generic;
using OnePF;
using UnityEngine;

/// <summary>
/// The mall: lists its goods (store SKUs) with the store's prices, buys through OpenIABHandler and puts the
/// bought item in the bag. The mask blocks input while the store is busy.
/// </summary>
public class Panel_Mall : UISingleton<Panel_Mall>
{
    [SerializeField] private GameObject mask;
    [SerializeField] private GameObject grid;          // holds one entry per goods
    [SerializeField] private GameObject goods;         // inactive goods template (child "Label")
    [SerializeField] private List<string> skus;        // the DiamondRecharge group's goods

    private readonly List<GameObject> entries = new List<GameObject>();

    /// <summary>
    /// Opens the mall at a group (its one group: DiamondRecharge) and asks the store for its goods; showMask
    /// keeps the mask up until they arrive.
    /// </summary>
    public void Show(Mall.GroupType type, bool showMask)
    {
        gameObject.SetActive(true);
        mask.SetActive(showMask);
        MonoSingleton<OpenIABHandler>.Instance.QueryInventory();
    }

    /// <summary>
    /// The store's goods arrived: one entry for each of the group's SKUs it sells, with its price.
    /// </summary>
    public void QuerySuccess(List<SkuDetails> list)
    {
        foreach (GameObject go in entries)
        {
            Destroy(go);
        }
        entries.Clear();
        foreach (SkuDetails details in list)
        {
            if (!skus.Contains(details.Sku))
            {
                continue;
            }
            string sku = details.Sku;
            GameObject go = NGUITools.AddChild(grid, goods);
            go.name = sku;
            go.SetActive(true);
            go.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get(sku) + " " + details.Price;
            UIEventListener.Get(go).onClick = g => Buy(sku);
            entries.Add(go);
        }
        CloseMask();
    }

    private void Buy(string sku)
    {
        mask.SetActive(true);
        MonoSingleton<OpenIABHandler>.Instance.PurchaseProduct(sku);
    }

    /// <summary>
    /// A purchase was paid: the bought item goes into the bag.
    /// </summary>
    public void AddItem(int hashId)
    {
        DataManager.I.currData.AddItem(new ItemData { hashId = hashId, amount = 1 });
        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(hashId);
        MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon, item.GetName());
        CloseMask();
    }

    public void CloseMask()
    {
        mask.SetActive(false);
    }

    public void FailToBuy(string tips)
    {
        MonoSingleton<GetAwardsManager>.Instance.SetMallTips(tips);
        CloseMask();
    }
}
