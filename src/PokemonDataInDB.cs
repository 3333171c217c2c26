using System;
using System.Collections.Generic;

/// <summary>
/// A creature kind's fixed data from the creature data file.
/// </summary>
[Serializable]
public class PokemonDataInDB
{
    public int hashId;
    public string nameKey;
    public string image;
    public PkmRare rare;
    /// <summary>Elements (BattleProp numbers).</summary>
    public int attribute;
    public int attribute2;
    /// <summary>Marked as a god monster (PokemonMgr.IsGod).</summary>
    public bool god;
    public int immuneRankDown;
    /// <summary>Base stats.</summary>
    public PokemonAbility ability = new PokemonAbility();
    /// <summary>Skills it knows, the first four are used.</summary>
    public List<int> skills = new List<int>();

    public string GetName()
    {
        return Localization.Get(nameKey);
    }

    /// <summary>
    /// A new creature of this kind at that level with full health and its first four skills.
    /// </summary>
    public PokemonData RandomPokemon(int lv)
    {
        PokemonData pd = new PokemonData { hashId = hashId, lv = lv };
        for (int i = 0; i < skills.Count && i < 4; i++)
        {
            SkillData sd = new SkillData { hashId = skills[i] };
            sd.ResetTimes();
            pd.skills.Add(sd);
        }
        return pd;
    }
}
