using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the NPCs of the current area (shown or hidden), makes them from the save's load data when
/// an area loads, and reads the world's NPC config.
/// </summary>
public class RoleManager : MonoSingleton<RoleManager>
{
    NPCCTable table;

    readonly List<NPCBase> npcs = new List<NPCBase>();
    // Role prefabs loaded for the current area.
    readonly Dictionary<string, GameObject> rolePres = new Dictionary<string, GameObject>();

    NPCCTable Table
    {
        get
        {
            if (table == null)
            {
                table = Resources.Load<NPCCTable>("NPCCTable");
            }
            return table;
        }
    }

    // NPCs register when made (NPCBase.Awake); a destroyed one reads as null and is skipped.
    public void Add(NPCBase npc)
    {
        npcs.Add(npc);
    }

    public NPCBase GetNPCByNameKey(string key)
    {
        return npcs.Find(n => n != null && n.nameKey == key);
    }

    /// <summary>
    /// The config of the NPCs living in that area (null when it has none).
    /// </summary>
    public List<NPCCData> GetNPCCData(MapAreaType map, GameAreaType area)
    {
        List<NPCCData> list = Table.npcs.FindAll(n => n.mapType == map && n.areaType == area);
        return list.Count > 0 ? list : null;
    }

    /// <summary>
    /// Frees the role prefabs kept for the area (before a fight).
    /// </summary>
    public void ClearRolePres()
    {
        rolePres.Clear();
    }

    /// <summary>
    /// Replaces the NPCs with the ones the save puts in the area: story NPCs and the area's own,
    /// unless marked DoNotLoad; LoadAndInactive ones are made hidden.
    /// </summary>
    public void LoadArea(GameAreaType area)
    {
        for (int i = npcs.Count - 1; i >= 0; i--)
        {
            if (npcs[i] != null)
            {
                Destroy(npcs[i].gameObject);
            }
        }
        npcs.Clear();
        GameData data = DataManager.I.currData;
        List<NPCLoadData> list = data.taskNPCs.FindAll(n => n.areaType == area);
        list.AddRange(data.areaNPCs.FindAll(n => n.areaType == area));
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].loadState != LoadState.DoNotLoad)
            {
                MakeNPC(list[i]);
            }
        }
    }

    void MakeNPC(NPCLoadData ld)
    {
        GameObject pre;
        if (!rolePres.TryGetValue(ld.key, out pre))
        {
            pre = Resources.Load<GameObject>("Roles/" + ld.key);
            rolePres[ld.key] = pre;
        }
        GameObject go = pre != null ? Instantiate(pre) : new GameObject(ld.key);
        NPCBase npc = go.GetComponent<NPCBase>();
        if (npc == null)
        {
            npc = go.AddComponent<NPCBase>();
        }
        // The player taps it: a click reaches only an object with a collider.
        go.AddComponent<BoxCollider>();
        npc.nameKey = ld.key;
        npc.loadData = ld;
        NPCCData c = Table.npcs.Find(n => n.nameKey == ld.key);
        if (c != null)
        {
            npc.fixedData.defaultDialogId = c.dialogId;
        }
        if (ld.usePositionSettings)
        {
            npc.SetRolePoint(ld.x, ld.y);
            npc.SetDirection(ld.dir);
        }
        npc.taskSign = ld.taskSignType;
        go.SetActive(ld.loadState == LoadState.LoadAndActive);
    }
}
