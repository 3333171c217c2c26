using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The creature picker over the backpack: lists the player's creatures and hands the picked ones to the item
/// (machines: ShowSelectPokemonPanel) or to a quest (ShowUI).
/// </summary>
public class Panel_Backpack_SelectPanel : UISingleton<Panel_Backpack_SelectPanel>
{
    [SerializeField] private GameObject grid;       // holds one entry per creature
    [SerializeField] private GameObject entry;      // inactive entry template (child "Label")
    [SerializeField] private GameObject btnClose;

    private Func<PokemonData, ICount, string> endSelect;
    private Action<List<PokemonData>, Action> process;
    private Action cancel;
    private int needCount;
    private PokemonData selected;
    private readonly List<PokemonData> picked = new List<PokemonData>();
    private readonly List<GameObject> entries = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(btnClose).onClick = go => Close();
    }

    /// <summary>
    /// Picker for an item used on one creature: a pick runs endSelect and shows the message it answers.
    /// </summary>
    public void ShowSelectPokemonPanel(Func<PokemonData, ICount, string> endSelect)
    {
        this.endSelect = endSelect;
        process = null;
        cancel = null;
        ShowPokemons();
    }

    /// <summary>
    /// Picker for count creatures: once they are picked, process gets them and an action that closes the
    /// panel; closing runs cancel.
    /// </summary>
    public void ShowUI(Action<List<PokemonData>, Action> process, int count, Action cancel)
    {
        endSelect = null;
        this.process = process;
        this.cancel = cancel;
        needCount = count;
        ShowPokemons();
    }

    private void ShowPokemons()
    {
        gameObject.SetActive(true);
        picked.Clear();
        foreach (GameObject go in entries)
        {
            Destroy(go);
        }
        entries.Clear();
        List<PokemonData> pokemons = DataManager.I.currData.GetPokemons();
        for (int i = 0; i < pokemons.Count; i++)
        {
            PokemonData pd = pokemons[i];
            GameObject go = NGUITools.AddChild(grid, entry);
            go.name = "Pkm" + i;
            go.SetActive(true);
            go.transform.Find("Label").GetComponent<UILabel>().text = pd.GetDatabase().GetName() + " Lv." + pd.lv;
            UIEventListener.Get(go).onClick = g => Pick(pd);
            entries.Add(go);
        }
    }

    /// <summary>
    /// A creature entry was clicked.
    /// </summary>
    private void Pick(PokemonData pd)
    {
        if (endSelect != null)
        {
            selected = pd;
            ICount icount = new ICount { count = 1 };
            string msg = endSelect(pd, icount);
            GetAwardsManager.Instance.SetMallTips(msg);
            if (icount.count == 0)
            {
                Close();
            }
            return;
        }
        picked.Add(pd);
        if (picked.Count >= needCount)
        {
            List<PokemonData> list = new List<PokemonData>(picked);
            picked.Clear();
            process(list, Close);
        }
    }

    /// <summary>
    /// Puts the machine to work on the picked creature and spends one; with none left it refuses.
    /// </summary>
    public string UseMachine(Item item, ref bool success)
    {
        GameData gd = DataManager.I.currData;
        int hashId = item.database.hashId;
        if (gd.GetItemAmount(hashId, false) <= 0)
        {
            success = false;
            return Localization.Get("k_machine_none");
        }
        gd.UpdateItemAmount(hashId, -1);
        selected.machineId = hashId;
        success = true;
        return Localization.Get("k_machine_used");
    }

    private void Close()
    {
        GameUIControl.Instance.DeletePanel(gameObject);
        if (cancel != null)
        {
            cancel();
        }
    }
}
