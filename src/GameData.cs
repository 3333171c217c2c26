using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// The save: everything about the running game that is kept between sessions.
/// </summary>
[Serializable]
public class GameData
{
    // How many creatures the bag holds.
    public const int BagSize = 6;

    public string version;                  // the game version that wrote this save (DataManager)
    public string date = string.Empty;      // when it was saved
    public string fileName = string.Empty;
    public GameAreaType areaType;           // where the player is

    public int gold;
    public List<ItemData> items = new List<ItemData>();
    public List<PokemonData> pokemons = new List<PokemonData>();
    public List<MissionData> missions = new List<MissionData>();
    public List<IdPairState> cacheStates = new List<IdPairState>(); // state changes waiting for their mission to load
    public List<NPCLoadData> taskNPCs = new List<NPCLoadData>();    // story NPCs, one per key
    public List<NPCLoadData> areaNPCs = new List<NPCLoadData>();    // NPCs kept per area
    public List<int> starLevels = new List<int>();                  // best stars per copy boss stage

    public List<int> GiftID = new List<int>();
    public string CurrdataClick = string.Empty;
    public string CurrdataTime = string.Empty;
    public bool recharged;
    public int exp2;
    public bool Compensation;
    public bool isCanClickTiaoheJiqi;
    public string nami_cd = string.Empty;
    public bool event_k10098;
    public int watch_times;
    public bool SelfWin;
    public int CopyBossIndex;

    public List<RankTypeCount> listRTC = new List<RankTypeCount>();
    public RankTypeCount Yatk;
    public RankTypeCount Ydef;
    public RankTypeCount Yexp;
    public int atkItemCount;
    public int defItemCount;
    public int expCount;

    /// <summary>
    /// A new game: its NPC load data come from Resources "Data/NPCLoadData" (lists "taskNPCs" and
    /// "areaNPCs" of NPCLoadData fields; enums by name).
    /// </summary>
    public static GameData NewGame()
    {
        GameData data = new GameData();
        data.fileName = "GameData";
        // A new game starts where the first main quest's NPC waits.
        data.areaType = GameAreaType.FT_T1_H8_L7;
        JsonData json = JsonMapper.ToObject(Resources.Load<TextAsset>("Data/NPCLoadData").text);
        data.taskNPCs = ReadNPCs(json["taskNPCs"]);
        data.areaNPCs = ReadNPCs(json["areaNPCs"]);
        return data;
    }

    static List<NPCLoadData> ReadNPCs(JsonData list)
    {
        List<NPCLoadData> npcs = new List<NPCLoadData>();
        for (int i = 0; i < list.Count; i++)
        {
            NPCLoadData npc = new NPCLoadData();
            foreach (string name in list[i].Keys)
            {
                FieldInfo field = typeof(NPCLoadData).GetField(name);
                string value = list[i][name].ToString();
                field.SetValue(npc, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType));
            }
            npcs.Add(npc);
        }
        return npcs;
    }

    public NPCLoadData GetTaskNPCLoadData(string key)
    {
        return taskNPCs.Find(n => n.key == key);
    }

    public NPCLoadData GetNPCLoadData(string key, GameAreaType area)
    {
        return areaNPCs.Find(n => n.key == key && n.areaType == area);
    }

    public List<PokemonData> GetPokemons()
    {
        return pokemons;
    }

    public void BagRemovePokemon(PokemonData p)
    {
        pokemons.Remove(p);
    }

    /// <summary>
    /// Keeps a caught creature in the bag; false when the bag is full.
    /// </summary>
    public bool CapturePokemon(PokemonData p)
    {
        if (pokemons.Count >= BagSize)
        {
            return false;
        }
        pokemons.Add(p);
        return true;
    }

    public void AddItem(ItemData data)
    {
        UpdateItemAmount(data.hashId, data.amount);
    }

    /// <summary>
    /// Changes an item's amount by amount (never below 0).
    /// </summary>
    public void UpdateItemAmount(int hashId, int amount)
    {
        ItemData item = items.Find(i => i.hashId == hashId);
        if (item == null)
        {
            item = new ItemData();
            item.hashId = hashId;
            items.Add(item);
        }
        item.amount = Mathf.Max(0, item.amount + amount);
    }

    // The flag is part of the call the panels make; the amount does not depend on it.
    public int GetItemAmount(int hashId, bool flag)
    {
        ItemData item = items.Find(i => i.hashId == hashId);
        return item == null ? 0 : item.amount;
    }

    public int GetGold()
    {
        return gold;
    }

    public void ChangeGold(int amount)
    {
        gold += amount;
    }

    /// <summary>
    /// Records the stars won at a copy boss stage, keeping the best.
    /// </summary>
    public void SetStarLevel(int index, int star)
    {
        while (starLevels.Count <= index)
        {
            starLevels.Add(0);
        }
        starLevels[index] = Mathf.Max(starLevels[index], star);
    }
}
