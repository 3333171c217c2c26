using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online battle's messenger on the server: the rules (LBattleMgr, the buffs' L* methods) call
/// it, and each call sends an RPC that every peer (the server's own player too) applies to its
/// shown battle: messages to BattleMsg, creature changes to the BattlePkm of that side and slot,
/// forced skills to that side's BattlePlayer.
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
        networkView.RPC("RPCBattleMsgLog", RPCMode.All, left == RoomMgr.left, text);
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
        networkView.RPC("RPCSetForceSkill", RPCMode.All, mgr.IsTeamLeft(playerId), skillId, inBagIndex, round, buffHashId);
    }

    /// <summary>
    /// The pending action of 'from' becomes a switch to 'to' on the server; the peers are told.
    /// </summary>
    public void LChangeLastAction(MainAction action, LBattlePkm from, LBattlePkm to)
    {
        MonoSingleton<LBattleMgr>.Instance.ChangeLastAction(action, from, to);
        networkView.RPC("RPCChangeLastAction", RPCMode.All, (int)action, from.teamLeft, from.inBagIndex, to.inBagIndex);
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
        networkView.RPC("RPCPkmChangeSkill", RPCMode.All, MonoSingleton<LBattleMgr>.Instance.IsTeamLeft(playerId), inBagIndex, skillHashId, attr);
    }

    public void SyncPkmChangeSkillBuff(int playerId, int inBagIndex, int index, int skillHashId, int attr)
    {
        networkView.RPC("RPCPkmChangeSkillBuff", RPCMode.All, MonoSingleton<LBattleMgr>.Instance.IsTeamLeft(playerId), inBagIndex, index, skillHashId, attr);
    }

    /// <summary>
    /// Sends what the players see of a creature (LBattlePkm sends it on each change).
    /// </summary>
    public void SyncPkmState(LBattlePkm p)
    {
        networkView.RPC("RPCPkmState", RPCMode.All, p.teamLeft, p.inBagIndex, (int)p.health, p.inBag, p.switchAble, p.actionAble);
    }

    /// <summary>
    /// The shown creature of that side and slot (the shown battle has one player a side).
    /// </summary>
    static BattlePkm Shown(bool teamLeft, int inBagIndex)
    {
        foreach (BattlePlayer player in MonoSingleton<BattleMgr>.Instance.GetPlayers(teamLeft))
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
    void RPCBattleMsgLog(bool teamLeft, string text)
    {
        BattleMsg.Log(teamLeft == RoomMgr.left, text);
    }

    [RPC]
    void RPCBattleMsgLog2(string text)
    {
        BattleMsg.Log(text);
    }

    [RPC]
    void RPCSetForceSkill(bool teamLeft, int skillId, int inBagIndex, int round, int buffHashId)
    {
        foreach (BattlePlayer player in MonoSingleton<BattleMgr>.Instance.GetPlayers(teamLeft))
        {
            player.SetForceSkill(skillId, inBagIndex, round, buffHashId);
        }
    }

    [RPC]
    void RPCChangeLastAction(int action, bool teamLeft, int fromIndex, int toIndex)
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
    void RPCPkmChangeSkill(bool teamLeft, int inBagIndex, int skillHashId, int attr)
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
    void RPCPkmChangeSkillBuff(bool teamLeft, int inBagIndex, int index, int skillHashId, int attr)
    {
        BattlePkm p = Shown(teamLeft, inBagIndex);
        if (p != null && index < p.changeSkillAttrBuffList.Count)
        {
            p.changeSkillAttrBuffList[index][skillHashId] = (BattleProp)attr;
        }
    }

    [RPC]
    void RPCPkmState(bool teamLeft, int inBagIndex, int health, bool inBag, bool switchAble, bool actionAble)
    {
        BattlePkm p = Shown(teamLeft, inBagIndex);
        if (p != null)
        {
            p.ChangeHealth(health - (int)p.health);
            p.inBag = inBag;
            p.switchAble = switchAble;
            p.actionAble = actionAble;
        }
    }
}
