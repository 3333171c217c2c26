using UnityEngine;

/// <summary>
/// A creature in an online battle, on the server side (LBattleMgr runs the rules on it).
/// Changes the players see (health, switching, acting) go out to every peer through RPCInBattle.
/// </summary>
public class LBattlePkm : BattlePkmBase
{
    public float AtkScale = 1f;
    public float defScale = 1f;

    /// <summary>
    /// Made from a player's creature when the online battle starts (stats as BattlePkm has them).
    /// </summary>
    public LBattlePkm(PokemonData pd, int playerId, bool teamLeft, int bagIndex) : base(pd, playerId, teamLeft, bagIndex)
    {
    }

    /// <summary>
    /// True when it shows on the left of the local player's scene.
    /// </summary>
    public bool sceneLeft
    {
        get { return teamLeft == RoomMgr.left; }
    }

    public void ChangeHP(int delta)
    {
        AddHealth(delta);
    }

    public void SetHealth(int value)
    {
        SetHealthValue(value);
    }

    protected override void SetHealthValue(int value)
    {
        base.SetHealthValue(value);
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(this);
    }

    public void SetSwitchAble(bool able)
    {
        switchAble = able;
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(this);
    }

    public void SetActionAble(bool able)
    {
        actionAble = able;
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(this);
    }
}
