/*
 * Runs the machine-item and DevelopTest flows through the game's own managers in a reset engine.
 * The constructor starts each test with an emptied temp data folder and a fresh DataManager whose
 * data the tests fill. It also records each logged message, so a test can read the last tip shown.
 * The machine test uses each of four item ids once on the chosen creature, then again with none
 * left.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The four training machines used from the backpack on a creature picked in Panel_Backpack_SelectPanel,
// and DevelopTest's log file and FPS display.
public class ItemTests : System.IDisposable
{
    readonly GameData gd;
    readonly List<string> log = new List<string>();

    public ItemTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ItemTests");
        // Deleting the folder means no saved data or log file from an earlier run is there when
        // the DataManager is built.
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        gd = new GameObject("DataManager").AddComponent<DataManager>().currData;
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string c, string s, LogType t) { log.Add(c); }

    // The backpack opens the picker, then the item is used from it.
    static GameObject OpenPicker(Item item)
    {
        GameObject panel = null;
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Backpack_SelectPanel, go => panel = go);
        item.ApplyUsingInPanel(1);
        return panel;
    }

    [Fact]
    public void EachMachine_WorksOnThePickedCreature_SpendsOne_RefusesWhenNoneLeft()
    {
        PokemonData other = PokemonMgr.Instance.GetPokemonDataInDB(1001).RandomPokemon(5);
        PokemonData pd = PokemonMgr.Instance.GetPokemonDataInDB(1002).RandomPokemon(5);
        gd.CapturePokemon(other);
        gd.CapturePokemon(pd);
        foreach (int id in new[] { 3201, 3202, 3203, 3204 })
        {
            Item machine = ItemMgr.Instance.GetItem(id);
            // Two copies: the first use leaves 1, checked below, then UpdateItemAmount(id, -1)
            // takes it to 0 so the second use takes the none-left path.
            gd.AddItem(new ItemData { hashId = id, amount = 2 });

            GameObject panel = OpenPicker(machine);
            // other was captured first and pd second; this click must set pd's machineId and leave
            // other's at 0.
            UICamera.Notify(panel.transform.Find("Grid/Pkm1").gameObject, "OnClick", null);
            Assert.Equal(id, pd.machineId);
            Assert.Equal(0, other.machineId);
            Assert.Equal(1, gd.GetItemAmount(id, false));
            gd.UpdateItemAmount(id, -1);
            Assert.Equal("[MallTips] k_machine_used", log[log.Count - 1]);
            // One frame lets the close take effect; Unity's == then reports the destroyed panel as
            // null.
            Engine.Frame();
            Assert.True(panel == null);     // the picker closes after the use

            // Cleared so the check below shows that the refused use did not set it again.
            pd.machineId = 0;
            panel = OpenPicker(machine);
            UICamera.Notify(panel.transform.Find("Grid/Pkm1").gameObject, "OnClick", null);
            Assert.Equal(0, pd.machineId);
            Assert.Equal(0, gd.GetItemAmount(id, false));
            Assert.Equal("[MallTips] k_machine_none", log[log.Count - 1]);
        }
    }

    [Fact]
    public void DevelopTest_AndroidLog_StartsANewFile_WritesEachFramesLog()
    {
        string path = Application.persistentDataPath + "/OutLog.txt";
        File.WriteAllText(path, "the last session");
        DevelopTest dt = new GameObject("DevelopTest").AddComponent<DevelopTest>();
        dt.isUseAndroidLog = true;
        Engine.Frame();
        Assert.False(File.Exists(path));
        Debug.Log("hello");
        Debug.Log("world");
        Engine.Frame();
        // Each message is written followed by an empty line, so two logs read back as four lines.
        Assert.Equal(new[] { "hello", "", "world", "" }, File.ReadAllLines(path));
        // Clearing the log callback keeps later tests from writing into this file.
        Application.RegisterLogCallback(null);
    }

    [Fact]
    public void DevelopTest_ShowFPS_LabelsTheFrameRate()
    {
        new GameObject("DevelopTest").AddComponent<DevelopTest>().isShowFPS = true;
        Engine.Run(1f);
        Assert.Equal(new[] { "30.00" }, Engine.Labels);
    }
}
