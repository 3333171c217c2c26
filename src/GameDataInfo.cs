/*
 * Serializable summary of a GameData entry. CreateInstance copies the entry's date, file name and
 * area type and stores the index it is given.
 */
using UnityEngine;

[System.Serializable]
public class GameDataInfo
{
    public int _index;
    public string _name;
    public string _date;
    public GameAreaType _area;

    public string GetAreaName()
    {
        // Returns empty while TransferManager has no instance.
        if (TransferManager.Instance != null)
        {
            return TransferManager.Instance.GetGameAreaName(_area);
        }
        return string.Empty;
    }

    public static GameDataInfo CreateInstance(GameData data, int index)
    {
        GameDataInfo newInstance = new GameDataInfo();
        newInstance._index = index;
        newInstance._date = data.date;
        newInstance._name = data.fileName;
        newInstance._area = data.areaType;
        return newInstance;
    }
}
