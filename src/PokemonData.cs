using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One creature the player (or an enemy) owns: kind, level, health left and its skills.
/// Saved in GameData.
/// </summary>
[Serializable]
public class PokemonData
{
    public int hashId;
    public int lv = 1;
    public int exp;
    /// <summary>Health left; below 0 means full.</summary>
    public int health = -1;
    public List<SkillData> skills = new List<SkillData>();
    /// <summary>Effort points (StruggleMachine), a quarter of each counts in the stats.</summary>
    public PokemonAbility struggle = new PokemonAbility();
    /// <summary>The machine item at work on this creature (0: none).</summary>
    public int machineId;

    public PokemonDataInDB GetDatabase()
    {
        return PokemonMgr.Instance.GetPokemonDataInDB(hashId);
    }

    /// <summary>
    /// Stats at its level: base * lv / 50 + 5 (health: base * lv / 50 + lv + 10), plus effort / 4.
    /// </summary>
    public PokemonAbility GetAbility()
    {
        PokemonAbility b = GetDatabase().ability;
        PokemonAbility a = new PokemonAbility();
        for (int i = 0; i < 6; i++)
        {
            int v = b.GetAbilityParam(i) * lv / 50 + struggle.GetAbilityParam(i) / 4;
            a.SetAbilityParam(i, i == (int)Abilities.Health ? v + lv + 10 : v + 5);
        }
        return a;
    }

    public int MaxHealth()
    {
        return GetAbility().health;
    }
}
