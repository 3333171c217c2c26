using System;
using UnityEngine;

/// <summary>
/// Moves the player between areas: the new area's NPCs are loaded, then the area events
/// (AreaEventMgr) run before the arrival callback.
/// </summary>
public class TransferManager : MonoSingleton<TransferManager>
{
    public GameAreaType currGameArea;

    public string GetGameAreaName(GameAreaType area)
    {
        return Localization.Get(area.ToString());
    }

    public void Transfer(GameAreaType to, Action arrived = null)
    {
        GameAreaType from = currGameArea;
        currGameArea = to;
        DataManager.I.currData.areaType = to;
        RoleManager.Instance.LoadArea(to);
        AreaEventMgr.OnChange(from, to, arrived);
    }
}
