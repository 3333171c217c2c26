using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online battle's messenger on the server: the rules (LBattleMgr, the buffs' L* methods) call
/// it, and each call sends an RPC that every peer (the server's own player too) applies to its
/// shown battle, the team turned to its own side (RoomMgr.left): messages to BattleMsg, creature
/// changes to the BattlePkm of that side and slot, forced skills to that side's BattlePlayer.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class RPCInBattle : MonoSingleton<RPCInBattle>
{
    void Awake()
    {
        if (networkView.viewID == NetworkViewID.unassigned)
        {
            networkView.viewID = Network.AllocateViewID();
        }
    }

    public LBattlePkm GetLastSkillActioner()
    {
        return MonoSingleton<LBattleMgr>.Instance.lastSkillActioner;
    }

    /// <summary>
    /// left: the message is about the side on the left of this player's scene. It goes out as the
    /// team, so each peer shows it on its own left or right.
    /// </summary>
    public void SyncBattleMsgLog(bool left, string text)
    {
        networkView.RPC("RPCBattleMsgLog", RPCMode.All, ToInt(left == RoomMgr.left), text);
    }

    public void SyncBattleMsgLog2(string text)
    {
        networkView.RPC("RPCBattleMsgLog2", RPCMode.All, text);
    }

    /// <summary>
    /// That player's creature in that slot must use the skill for the given rounds.
    /// </summary>
    public void SetForceSkill(int playerId, int skillId, int inBagIndex, int round, int buffHashId)
    {
        LBattleMgr mgr = MonoSingleton<LBattleMgr>.Instance;
        mgr.SetForceSkill(playerId, skillId, inBagIndex, round);
        networkView.RPC("RPCSetForceSkill", RPCMode.All, ToInt(mgr.IsTeamLeft(playerId)), skillId, inBagIndex, round, buffHashId);
    }

    /// <summary>
    /// The pending action of 'from' becomes a switch to 'to' on the server; the peers are told.
    /// </summary>
    public void LChangeLastAction(MainAction action, LBattlePkm from, LBattlePkm to)
    {
        MonoSingleton<LBattleMgr>.Instance.ChangeLastAction(action, from, to);
        networkView.RPC("RPCChangeLastAction", RPCMode.All, (int)action, ToInt(from.teamLeft), from.inBagIndex, to.inBagIndex);
    }

    /// <summary>
    /// Every creature of the list gets the average of their health (dropped fractions); the new
    /// health reaches the peers through SetHealth.
    /// </summary>
    public void AverageHealth(List<LBattlePkm> list)
    {
        if (list.Count == 0)
        {
            return;
        }
        int sum = 0;
        foreach (LBattlePkm p in list)
        {
            sum += (int)p.health;
        }
        foreach (LBattlePkm p in list)
        {
            p.SetHealth(sum / list.Count);
        }
    }

    public void SyncPkmChangeSkill(int playerId, int inBagIndex, int skillHashId, int attr)
    {
        networkView.RPC("RPCPkmChangeSkill", RPCMode.All, ToInt(MonoSingleton<LBattleMgr>.Instance.IsTeamLeft(playerId)), inBagIndex, skillHashId, attr);
    }

    public void SyncPkmChangeSkillBuff(int playerId, int inBagIndex, int index, int skillHashId, int attr)
    {
        networkView.RPC("RPCPkmChangeSkillBuff", RPCMode.All, ToInt(MonoSingleton<LBattleMgr>.Instance.IsTeamLeft(playerId)), inBagIndex, index, skillHashId, attr);
    }

    /// <summary>
    /// Sends what the players see of a creature (LBattlePkm sends it on each change).
    /// </summary>
    public void SyncPkmState(LBattlePkm p)
    {
        networkView.RPC("RPCPkmState", RPCMode.All, ToInt(p.teamLeft), p.inBagIndex, (int)p.health, ToInt(p.inBag), ToInt(p.switchAble), ToInt(p.actionAble));
    }

    /// <summary>
    /// RPCs carry no bools: 1 is true.
    /// </summary>
    static int ToInt(bool value)
    {
        return value ? 1 : 0;
    }

    /// <summary>
    /// The server's team turned to this player's scene: true when it is shown on the left.
    /// </summary>
    static bool ShownLeft(int teamLeft)
    {
        return (teamLeft == 1) == RoomMgr.left;
    }

    /// <summary>
    /// The shown creature of that team and slot (the shown battle has one player a side).
    /// </summary>
    static BattlePkm Shown(int teamLeft, int inBagIndex)
    {
        foreach (BattlePlayer player in MonoSingleton<BattleMgr>.Instance.GetPlayers(ShownLeft(teamLeft)))
        {
            BattlePkm p = player.GetOwned().Find(x => x.inBagIndex == inBagIndex);
            if (p != null)
            {
                return p;
            }
        }
        return null;
    }

    // ---- applied on every peer ----

    [RPC]
    void RPCBattleMsgLog(int teamLeft, string text)
    {
        BattleMsg.Log(ShownLeft(teamLeft), text);
    }

    [RPC]
    void RPCBattleMsgLog2(string text)
    {
        BattleMsg.Log(text);
    }

    [RPC]
    void RPCSetForceSkill(int teamLeft, int skillId, int inBagIndex, int round, int buffHashId)
    {
        foreach (BattlePlayer player in MonoSingleton<BattleMgr>.Instance.GetPlayers(ShownLeft(teamLeft)))
        {
            player.SetForceSkill(skillId, inBagIndex, round, buffHashId);
        }
    }

    [RPC]
    void RPCChangeLastAction(int action, int teamLeft, int fromIndex, int toIndex)
    {
        BattlePkm from = Shown(teamLeft, fromIndex);
        BattlePkm to = Shown(teamLeft, toIndex);
        if (from != null && to != null && (MainAction)action == MainAction.Switch)
        {
            from.inBag = true;
            to.inBag = false;
        }
    }

    [RPC]
    void RPCPkmChangeSkill(int teamLeft, int inBagIndex, int skillHashId, int attr)
    {
        BattlePkm p = Shown(teamLeft, inBagIndex);
        if (p != null)
        {
            p.changgeSkillAttr[skillHashId] = (BattleProp)attr;
        }
    }

    /// <summary>
    /// index names one of the shown creature's timed skill-type overrides.
    /// </summary>
    [RPC]
    void RPCPkmChangeSkillBuff(int teamLeft, int inBagIndex, int index, int skillHashId, int attr)
    {
        BattlePkm p = Shown(teamLeft, inBagIndex);
        if (p != null && index < p.changeSkillAttrBuffList.Count)
        {
            p.changeSkillAttrBuffList[index][skillHashId] = (BattleProp)attr;
        }
    }

    [RPC]
    void RPCPkmState(int teamLeft, int inBagIndex, int health, int inBag, int switchAble, int actionAble)
    {
        BattlePkm p = Shown(teamLeft, inBagIndex);
        if (p != null)
        {
            p.ChangeHealth(health - (int)p.health);
            p.inBag = inBag == 1;
            p.switchAble = switchAble == 1;
            p.actionAble = actionAble == 1;
        }
    }
}
