/*
 * The creature data file is read and parsed on first Instance access into two dictionaries keyed
 * by hashId. Lookups by id then return null for unknown ids.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Creature kinds and wild encounter settings, read once from Resources "Data/PokemonData"
/// (JSON: {"pokemons":[...],"aiSettings":[...]}).
/// </summary>
public class PokemonMgr
{
    static PokemonMgr _instance;
    public static PokemonMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PokemonMgr();
                _instance.Load();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Mirrors the file's top-level shape so JsonMapper fills both lists by field name, and a
    /// missing key leaves its list empty.
    /// </summary>
    class DataFile
    {
        public List<PokemonDataInDB> pokemons = new List<PokemonDataInDB>();
        public List<PokemonAISettings> aiSettings = new List<PokemonAISettings>();
    }

    Dictionary<int, PokemonDataInDB> pokemons = new Dictionary<int, PokemonDataInDB>();
    Dictionary<int, PokemonAISettings> aiSettings = new Dictionary<int, PokemonAISettings>();

    void Load()
    {
        DataFile f = JsonMapper.ToObject<DataFile>(Resources.Load<TextAsset>("Data/PokemonData").text);
        // Indexer assignment means a repeated hashId keeps the last entry instead of throwing: two
        // entries with id 7 leave the second.
        foreach (PokemonDataInDB p in f.pokemons)
            pokemons[p.hashId] = p;
        foreach (PokemonAISettings a in f.aiSettings)
            aiSettings[a.hashId] = a;
    }

    public PokemonDataInDB GetPokemonDataInDB(int id)
    {
        PokemonDataInDB p;
        // TryGetValue leaves p null when the id is absent, so an unknown id returns null rather
        // than throwing.
        pokemons.TryGetValue(id, out p);
        return p;
    }

    public PokemonAISettings GetPokemonAISettings(int id)
    {
        PokemonAISettings a;
        aiSettings.TryGetValue(id, out a);
        return a;
    }

    /// <summary>
    /// Whether the creature kind is a god monster (the element challenges' monsters).
    /// </summary>
    public static bool IsGod(int id)
    {
        PokemonDataInDB p = Instance.GetPokemonDataInDB(id);
        // An unknown id gives false, not an error.
        return p != null && p.god;
    }
}
