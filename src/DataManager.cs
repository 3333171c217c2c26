using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the running game's save: loads it at start (a new game when there is none, the version
/// upgrades on an older one) and saves it.
/// </summary>
public class DataManager : MonoBehaviour
{
    // The version this build writes into its saves.
    public const string GameVersion = "2.8.0";

    // The scene's data manager (set in Awake, cleared when it is destroyed).
    public static DataManager I;

    public GameData currData;

    // The game's start registers the area events once (NamiCaveDailyBattle.Init).
    static DataManager() { NamiCaveDailyBattle.Init(); }

    public static string SaveFile
    {
        get { return Paths.savePath + "Save/GameData.unity3d"; }
    }

    void Awake()
    {
        I = this;
        if (currData == null)
        {
            LoadGameData();
        }
    }

    void OnDestroy()
    {
        if (I == this)
        {
            I = null;
        }
    }

    /// <summary>
    /// Loads the save (false and a new game when there is none or it can't be read).
    /// </summary>
    public bool LoadGameData()
    {
        GameData data;
        if (File.Exists(SaveFile) && SaveOrLoad.Load(SaveFile, false, out data))
        {
            currData = data;
            Upgrade();
            return true;
        }
        currData = GameData.NewGame();
        currData.version = GameVersion;
        return false;
    }

    // Runs the repairs for each version newer than the save's.
    void Upgrade()
    {
        Version saved = new Version(string.IsNullOrEmpty(currData.version) ? "0.0.0" : currData.version);
        if (saved < new Version("2.2.0"))
        {
            Upgrade_V2_2_0.UpgradeHandler();
        }
        if (saved < new Version("2.4.6"))
        {
            NamiCaveDailyBattle.Upgrade_2_4_6();
        }
        if (saved < new Version("2.8.0"))
        {
            ((Mission_S_31_1)ScriptableObject.CreateInstance(typeof(Mission_S_31_1))).Upgrade_2_8_0S();
        }
        currData.version = GameVersion;
    }

    /// <summary>
    /// Saves the game; fail runs when the save could not be written and read back.
    /// </summary>
    public void TrySaveGameData(Action fail)
    {
        bool saved = false;
        try
        {
            currData.date = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
            SaveOrLoad.Save(SaveFile, currData);
            GameData check;
            saved = SaveOrLoad.Load(SaveFile, false, out check);
        }
        catch (Exception e)
        {
            Debug.LogWarning("[DataManager] save failed: " + e.Message);
        }
        if (!saved && fail != null)
        {
            fail();
        }
    }
}
