/*
 * Keeps exchange rows in a ScriptableObject asset. GetExchange finds a row by its id field, not by
 * exchangeId or list position, and returns a copy, so callers can change the result without
 * altering the asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ST_Exchange
{
    public int id;//序号
    public int exchangeId;//兑换编号
    public int amount;//兑换数量
    public int getAmount;//获得数量

    /// <summary>
    /// All four fields are ints, so the copy shares no state with the original.
    /// </summary>
    public ST_Exchange Clone()
    {
        ST_Exchange copy = new ST_Exchange();
        copy.id = id;
        copy.exchangeId = exchangeId;
        copy.amount = amount;
        copy.getAmount = getAmount;
        return copy;
    }
}

/// <summary>
/// Exchange表
/// </summary>
public class ST_ExchangeDataMgr : ScriptableObject
{
    [SerializeField]
    private List<ST_Exchange> st_ExchangeList = null;

    //---------------------------------------------------------------------根据id查询兑换（序号，非兑换编号）
    public ST_Exchange GetExchange(int id)
    {
        if (st_ExchangeList != null)
        {
            for (int i = 0; i < st_ExchangeList.Count; i++)
            {
                if (st_ExchangeList[i].id == id)
                {
                    return st_ExchangeList[i].Clone();
                }
            }
        }
        return null;
    }

    //---------------------------------------------------------------------获取兑换列表
    public List<ST_Exchange> GetExchangeList()
    {
        // AddRange copies references, so unlike GetExchange these rows are the asset's own
        // objects; a null st_ExchangeList makes AddRange throw instead of returning an empty list.
        List<ST_Exchange> list = new List<ST_Exchange>();
        list.AddRange(st_ExchangeList);
        return list;
    }
}
