using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's NPC config (Resources/NPCCTable): every NPC's home area and function.
/// </summary>
public class NPCCTable : ScriptableObject
{
    public List<NPCCData> npcs = new List<NPCCData>();
}
