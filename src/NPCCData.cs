using System;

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
}
