using System;

/// <summary>
/// A wild encounter setting (the area data's aiSettings ids): which creature at which levels.
/// </summary>
[Serializable]
public class PokemonAISettings
{
    public int hashId;
    public int pkmId;
    public int minLv;
    public int maxLv;

    public int GetMaxLv()
    {
        return maxLv;
    }
}
