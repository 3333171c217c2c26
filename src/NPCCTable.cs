using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's NPC config (Resources/NPCCTable): an NPC's home area, function and default dialog.
/// </summary>
public class NPCCTable : ScriptableObject
{
    public List<NPCCData> npcs = new List<NPCCData>();
}
