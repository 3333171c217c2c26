/*
 * Builds every skill from the skill data file on first Instance access. Each JSON entry is
 * converted by hand, so element and damage type are written as enum names and buff entries become
 * buff objects; lookups then go by hashId.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Skill data, read once from Resources "Data/SkillData" (JSON: {"skills":[...]}).
/// </summary>
public class SkillDataMgr
{
    static SkillDataMgr _instance;
    public static SkillDataMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SkillDataMgr();
                _instance.Load();
            }
            return _instance;
        }
    }

    Dictionary<int, SkillDataInDB> datas = new Dictionary<int, SkillDataInDB>();

    void Load()
    {
        // Read as a loose JsonData tree rather than mapped onto a class, since several fields are
        // optional or need conversion.
        JsonData root = JsonMapper.ToObject(Resources.Load<TextAsset>("Data/SkillData").text);
        JsonData list = root["skills"];
        for (int i = 0; i < list.Count; i++)
        {
            JsonData j = list[i];
            SkillDataInDB s = new SkillDataInDB();
            s.hashId = (int)j["hashId"];
            s.nameKey = (string)j["name"];
            // Stored as the BattleProp value's number, and a name the enum lacks makes Enum.Parse
            // throw and stops the load.
            s.attribute = (int)Enum.Parse(typeof(BattleProp), (string)j["attribute"]);
            s.damageType = (DamageType)Enum.Parse(typeof(DamageType), (string)j["damageType"]);
            s.power = j.ContainsKey("power") ? (int)j["power"] : 0;
            s.times = (int)j["times"];
            if (j.ContainsKey("hitOdds"))
                s.hitOdds = j["hitOdds"].IsDouble ? (float)(double)j["hitOdds"] : (int)j["hitOdds"];
            s.fx = j.ContainsKey("fx") ? (string)j["fx"] : null;
            s.hits = j.ContainsKey("hits") ? (int)j["hits"] : 1;
            if (j.ContainsKey("buffs"))
            {
                for (int k = 0; k < j["buffs"].Count; k++)
                    s.buffs.Add(SkillDataInDB.ParseBuff(j["buffs"][k], s.hashId));
            }
            // A repeated hashId overwrites the earlier skill.
            datas[s.hashId] = s;
        }
    }

    /// <summary>
    /// The skill with that id, or null.
    /// </summary>
    public SkillDataInDB GetData(int id)
    {
        SkillDataInDB s;
        datas.TryGetValue(id, out s);
        return s;
    }
}
