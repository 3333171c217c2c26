using UnityEngine;

/// <summary>
/// Where the game keeps its files.
/// </summary>
public static class Paths
{
    // The save folder (ends in '/'): files go under it as "Save/...".
    public static string savePath
    {
        get { return Application.persistentDataPath + "/"; }
    }
}
