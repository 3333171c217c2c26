using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// A skill's fixed data from the skill data file.
/// </summary>
public class SkillDataInDB
{
    public int hashId;
    public string nameKey;
    /// <summary>Element (BattleProp number).</summary>
    public int attribute;
    public DamageType damageType;
    public int power;
    /// <summary>Uses a creature has of it when full.</summary>
    public int times;
    public float hitOdds = 1f;
    /// <summary>The effect prefab (Resources/Effects) played before the damage; empty for none.</summary>
    public string fx;
    /// <summary>Hits the effect shows.</summary>
    public int hits = 1;
    /// <summary>The buff templates it gives.</summary>
    public List<BattleBuff> buffs = new List<BattleBuff>();

    public string GetName()
    {
        return Localization.Get(nameKey);
    }

    public List<BattleBuff> GetBuffs()
    {
        return buffs;
    }

    /// <summary>
    /// A buff template from {"type":"Buff_X","args":[...its Init arguments...],"lifeTime":n,
    /// "self":bool,"overlap":bool,"onHit":bool}.
    /// </summary>
    public static BattleBuff ParseBuff(JsonData j, int skillId)
    {
        Type t = Type.GetType((string)j["type"]);
        BattleBuff b = (BattleBuff)Activator.CreateInstance(t);
        MethodInfo init = t.GetMethod("Init");
        JsonData args = j.ContainsKey("args") ? j["args"] : null;
        if (init != null)
        {
            ParameterInfo[] ps = init.GetParameters();
            object[] vals = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                vals[i] = args != null && i < args.Count ? Arg(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            init.Invoke(b, vals);
        }
        b.hashId = skillId;
        b.lifeTime = j.ContainsKey("lifeTime") ? (int)j["lifeTime"] : 0;
        b.toSelf = j.ContainsKey("self") && (bool)j["self"];
        b.overlap = j.ContainsKey("overlap") && (bool)j["overlap"];
        b.onHit = j.ContainsKey("onHit") && (bool)j["onHit"];
        return b;
    }

    static object Arg(JsonData a, Type t)
    {
        if (t.IsEnum)
            return a.IsString ? Enum.Parse(t, (string)a) : Enum.ToObject(t, (int)a);
        if (t == typeof(int))
            return (int)a;
        if (t == typeof(float))
            return a.IsDouble ? (float)(double)a : (float)(int)a;
        if (t == typeof(bool))
            return (bool)a;
        if (t == typeof(string))
            return (string)a;
        return JsonMapper.ToObject(a.ToJson(), t);
    }
}

