using System;
using System.Collections.Generic;

/// <summary>
/// An NPC's place in the world config (RoleManager's data file): its key, area and function.
/// </summary>
[Serializable]
public class NPCCData
{
    public string nameKey;
    public MapAreaType mapType;
    public GameAreaType areaType;
    public RoleFunType roleFunType;
    public int dialogId;    // its default dialog
    // The team it fights with (creature ids and levels) and a daily fighter's awards for a win.
    public List<int> battlePkmIds = new List<int>();
    public List<int> battlePkmLvs = new List<int>();
    public List<ItemData> awards = new List<ItemData>();
}
