/*
 * Lazily created holder for fixed data. The height table is parsed from Resources on the first
 * request and cached, and each request gets its own copy of the list.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 工程数据文件管理：固定数据（fixedDataMar）从Resources读入。
/// </summary>
public class ProjFileManager
{
    static ProjFileManager instance;
    public static ProjFileManager Instance
    {
        get
        {
            if (instance == null)
                instance = new ProjFileManager();
            return instance;
        }
    }

    public FixedDataMgr fixedDataMar = new FixedDataMgr();
}

/// <summary>
/// 固定数据：精灵战斗高度表（Resources/ElvesHightData.json）。
/// </summary>
public class FixedDataMgr
{
    List<ElvesHightData> elvesHeights;

    public void GetElvesHeightData(ref List<ElvesHightData> list)
    {
        if (elvesHeights == null)
            elvesHeights = JsonMapper.ToObject<List<ElvesHightData>>(Resources.Load<TextAsset>("Data/ElvesHightData").text);
        // A new list per call, so a caller can add or remove entries without changing the cache,
        // and the ref argument's old list is replaced, not filled.
        list = new List<ElvesHightData>(elvesHeights);
    }
}
