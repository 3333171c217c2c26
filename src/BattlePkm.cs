using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature in the single-player battle (the shown side). Made from the player's or the
/// enemy's PokemonData when the battle starts; its view is a BattlePkmControl.
/// </summary>
public class BattlePkm : BattlePkmBase
{
    public BattlePlayer player;
    public PokemonData data;

    public float atkscale = 1f;
    public float defscale = 1f;
    public int immuneRankDown;

    BattlePkmControl control;

    public BattlePkm(PokemonData pd, BattlePlayer owner, int bagIndex) : base(pd, owner.playerId, owner.teamLeft, bagIndex)
    {
        data = pd;
        player = owner;
        immuneRankDown = pd.GetDatabase().immuneRankDown;
    }

    protected override void Log(string msg)
    {
        BattleMsg.Log(teamLeft, pkmName + " " + msg);
    }

    public void ChangeHealth(int delta)
    {
        AddHealth(delta);
    }

    public void ApplyDamage(DmgInfo info)
    {
        info.dealt = ApplyDamage(info.dmg, info.damageType);
    }

    public BattlePkmControl GetControl()
    {
        if (control == null)
        {
            control = new GameObject(pkmName).AddComponent<BattlePkmControl>();
            control.pkm = this;
        }
        return control;
    }

    public void DestroyControl()
    {
        if (control != null)
            Object.Destroy(control.gameObject);
    }

    /// <summary>
    /// The creature of that player's side at that bag slot, or null.
    /// </summary>
    public static BattlePkm GetPkmInTeam(int playerId, bool teamLeft, int inBagIndex)
    {
        BattlePlayer p = MonoSingleton<BattleMgr>.Instance.GetPlayer(teamLeft, playerId);
        if (p == null)
            return null;
        List<BattlePkm> owned = p.GetOwned();
        for (int i = 0; i < owned.Count; i++)
        {
            if (owned[i].inBagIndex == inBagIndex)
                return owned[i];
        }
        return null;
    }

    /// <summary>
    /// The side's creatures on the field (knocked out ones too, until they are replaced).
    /// </summary>
    public static List<BattlePkm> GetAllPkms(bool teamLeft)
    {
        List<BattlePkm> list = new List<BattlePkm>();
        foreach (BattlePlayer p in MonoSingleton<BattleMgr>.Instance.GetPlayers(teamLeft))
        {
            foreach (BattlePkm pkm in p.GetOwned())
            {
                if (!pkm.inBag)
                    list.Add(pkm);
            }
        }
        return list;
    }

    public static BattlePkm GetPkmInSceneNotDeadedRandom(bool teamLeft)
    {
        List<BattlePkm> list = GetAllPkms(teamLeft).FindAll(p => !p.deaded);
        if (list.Count == 0)
            return null;
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Every creature of the list gets the average of their health (dropped fractions).
    /// </summary>
    public static void AverageHealth(List<BattlePkm> list)
    {
        if (list.Count == 0)
            return;
        int sum = 0;
        foreach (BattlePkm p in list)
            sum += (int)p.health;
        int avg = sum / list.Count;
        foreach (BattlePkm p in list)
            p.ChangeHealth(avg - (int)p.health);
    }

    /// <summary>
    /// How many of the player's (left) creatures are still standing.
    /// </summary>
    public static int GetPkmSize()
    {
        int n = 0;
        foreach (BattlePlayer p in MonoSingleton<BattleMgr>.Instance.GetPlayers(true))
            n += p.GetOwned().FindAll(x => !x.deaded).Count;
        return n;
    }
}
