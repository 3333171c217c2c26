using System;

/// <summary>
/// A wild encounter setting (the area data's aiSettings ids): the highest level it brings.
/// </summary>
[Serializable]
public class PokemonAISettings
{
    public int hashId;
    public int maxLv;

    public int GetMaxLv()
    {
        return maxLv;
    }
}
