/*
 * Serialized lists of areas, area names and sound names. GetIndexOfBgmAreaData returns -1 for an
 * unknown area, and passing -1 to GetBgmAreaName throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioDataManager : ScriptableObject
{
    [SerializeField]
    private List<GameAreaType> BGMAreaData = new List<GameAreaType>();
    [SerializeField]
    private List<string> BGMAreaName = new List<string>();
    [SerializeField]
    private List<string> SoundName = new List<string>();

    public int GetIndexOfBgmAreaData(GameAreaType gat)
    {
        return BGMAreaData.IndexOf(gat);
    }

    public string GetBgmAreaName(int index)
    {
        return BGMAreaName[index];
    }

    public string GetSoundName(int index)
    {
        return SoundName[index];
    }
}
