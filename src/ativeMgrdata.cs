using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// One gift pack of the gift data file: its creature (0: none) and its item slots (id 0: empty slot), slot
/// by slot as the gift panel's icons.
/// </summary>
[Serializable]
public class ativeIndata
{
    public int giftId;
    public int PokemonID1;
    public List<int> itemIds;
    public List<int> itemAmounts;
}

/// <summary>
/// The gift packs (Resources/Data/GiftData), beside GiftScript on the gift panel.
/// </summary>
public class ativeMgrdata : MonoBehaviour
{
    private List<ativeIndata> list;

    public void InitList()
    {
        TextAsset ta = Resources.Load<TextAsset>("Data/GiftData");
        list = JsonMapper.ToObject<List<ativeIndata>>(Encoding.UTF8.GetString(ta.bytes));
    }

    public ativeIndata GetInData(int giftId)
    {
        return list.Find(d => d.giftId == giftId);
    }

    public List<int> GetItemID(int giftId)
    {
        return GetInData(giftId).itemIds;
    }

    public List<int> GetItemAmount(int giftId)
    {
        return GetInData(giftId).itemAmounts;
    }
}
