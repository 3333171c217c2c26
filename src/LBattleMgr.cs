using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online battle on the server side: the same rounds as BattleMgr, run on LBattlePkm.
/// Each of the two players chooses an action (UseSkill / Switch); once both have chosen, switches
/// go first, then skills by speed. A skill deals its damage (the target's on-hit buffs act on it),
/// is recorded as the last skill and gives its buffs (BattlePkmBase.GiveBuff, online: LAffect,
/// LRefresh, LOverlap). At round end every buff LTicks and spent ones LEnd,
/// ailments and the field count down, and knocked out creatures are replaced. What the players see
/// goes out through RPCInBattle.
/// </summary>
public class LBattleMgr : MonoSingleton<LBattleMgr>
{
    public int lastSkillID;
    public int lastTotalDmgs;
    public LBattlePkm lastSkillActioner;
    public bool battling;
    private LBattlePkm lastDmgTarget;

    /// <summary>
    /// A chosen action: a skill, or a switch to 'to' when that is set.
    /// </summary>
    private class LAction
    {
        public LBattlePkm actor;
        public int skillId;
        public LBattlePkm to;
        public bool forced;
    }

    /// <summary>
    /// A forced skill (SetForceSkill): the creature in that slot uses it for that many rounds.
    /// </summary>
    private class Force
    {
        public int skillId;
        public int inBagIndex;
        public int rounds;
    }

    private readonly List<LBattlePkm> pkms = new List<LBattlePkm>();
    private readonly Dictionary<int, bool> players = new Dictionary<int, bool>();
    private readonly Dictionary<int, Force> forces = new Dictionary<int, Force>();
    private readonly Dictionary<int, LAction> actions = new Dictionary<int, LAction>();

    /// <summary>
    /// Sets up the two players' sides (their creatures in bag order); each sends out its first
    /// standing creature.
    /// </summary>
    public void StartBattle(int leftPlayerId, List<PokemonData> left, int rightPlayerId, List<PokemonData> right)
    {
        pkms.Clear();
        players.Clear();
        forces.Clear();
        actions.Clear();
        lastSkillID = 0;
        lastTotalDmgs = 0;
        lastSkillActioner = null;
        lastDmgTarget = null;
        DmgScale.Clear();
        Buff_BattleGroundMgr.Instance.Clear();
        AddSide(leftPlayerId, true, left);
        AddSide(rightPlayerId, false, right);
        battling = true;
        CheckEnd();
    }

    private void AddSide(int playerId, bool teamLeft, List<PokemonData> side)
    {
        players[playerId] = teamLeft;
        for (int i = 0; i < side.Count; i++)
        {
            pkms.Add(new LBattlePkm(side[i], playerId, teamLeft, i));
        }
        LBattlePkm first = pkms.Find(p => p.playerId == playerId && !p.deaded);
        if (first != null)
        {
            first.inBag = false;
        }
    }

    public bool IsTeamLeft(int playerId)
    {
        return players[playerId];
    }

    /// <summary>
    /// The player's creature in the scene uses its skill at that index this round (a forced skill
    /// replaces it). False when it can't: no battle, or no uses left.
    /// </summary>
    public bool UseSkill(int playerId, int skillIndex)
    {
        LBattlePkm me = GetFront(playerId);
        if (!battling || me == null || me.skills[skillIndex].times <= 0)
        {
            return false;
        }
        SetAction(playerId, new LAction { actor = me, skillId = me.skills[skillIndex].hashId });
        return true;
    }

    /// <summary>
    /// The player sends the creature at bag slot toIndex out this round. Refused while the one in
    /// the scene can't leave, or when that one can't come out.
    /// </summary>
    public bool Switch(int playerId, int toIndex)
    {
        LBattlePkm me = GetFront(playerId);
        LBattlePkm to = GetPkmInTeam(playerId, players[playerId], toIndex);
        if (!battling || me == null || !me.switchAble || to == null || !to.inBag || to.deaded)
        {
            return false;
        }
        SetAction(playerId, new LAction { actor = me, to = to });
        return true;
    }

    /// <summary>
    /// Turns the pending action of 'from' into a switch to 'to' (now, if it has acted already).
    /// </summary>
    public void ChangeLastAction(MainAction action, LBattlePkm from, LBattlePkm to)
    {
        if (action != MainAction.Switch)
        {
            return;
        }
        if (actions.ContainsKey(from.playerId))
        {
            actions[from.playerId] = new LAction { actor = from, to = to };
        }
        else
        {
            DoSwitch(from, to);
        }
    }

    public void SetForceSkill(int playerId, int skillId, int inBagIndex, int round)
    {
        forces[playerId] = new Force { skillId = skillId, inBagIndex = inBagIndex, rounds = round };
    }

    private void SetAction(int playerId, LAction a)
    {
        Force f;
        if (forces.TryGetValue(playerId, out f) && f.rounds > 0 && a.actor.inBagIndex == f.inBagIndex)
        {
            f.rounds--;
            a = new LAction { actor = a.actor, skillId = f.skillId, forced = true };
        }
        actions[playerId] = a;
        if (actions.Count == players.Count)
        {
            RunRound();
        }
    }

    private void RunRound()
    {
        List<int> order = new List<int>(actions.Keys);
        // Switches first, then the faster creature; the left side on a tie.
        order.Sort((x, y) =>
        {
            LAction a = actions[x], b = actions[y];
            if ((a.to != null) != (b.to != null))
            {
                return a.to != null ? -1 : 1;
            }
            int c = b.actor.ActionSpeed().CompareTo(a.actor.ActionSpeed());
            return c != 0 ? c : (a.actor.teamLeft ? -1 : 1);
        });
        foreach (int playerId in order)
        {
            LAction a;
            if (!battling || !actions.TryGetValue(playerId, out a))
            {
                continue;
            }
            actions.Remove(playerId);
            if (a.to != null)
            {
                DoSwitch(a.actor, a.to);
            }
            else
            {
                DoSkill(a.actor, a.skillId, a.forced);
            }
        }
        actions.Clear();
        if (battling)
        {
            EndRound();
        }
    }

    private void DoSwitch(LBattlePkm from, LBattlePkm to)
    {
        if (from.inBag || to.deaded || !to.inBag)
        {
            return;
        }
        from.inBag = true;
        to.inBag = false;
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(from);
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(to);
    }

    /// <summary>
    /// A forced repeat does not give the skill's buffs again: the buff that forces it is running.
    /// </summary>
    private void DoSkill(LBattlePkm user, int skillId, bool forced)
    {
        if (user.deaded || user.inBag || !user.actionAble || user.AbnormalBlocksAction())
        {
            return;
        }
        SkillDataInDB data = SkillDataMgr.Instance.GetData(skillId);
        SkillData sd = user.skills.Find(s => s.hashId == skillId);
        if (sd != null)
        {
            sd.ChangTimes(-1);
        }
        List<LBattlePkm> foes = GetPkmsInTeam2(!user.teamLeft);
        LBattlePkm target = foes.Count > 0 ? foes[0] : null;
        lastSkillActioner = user;
        lastSkillID = skillId;
        lastTotalDmgs = 0;
        lastDmgTarget = null;
        user.skilllapse = SkillMissHitDeal.Instance.IsMiss(user, data);
        if (!user.skilllapse && target != null && data.damageType != DamageType.Status)
        {
            lastTotalDmgs = target.ApplyDamage(BattleDataMgr.Damage(user, data, target, user.AtkScale, target.defScale), data.damageType);
            lastDmgTarget = lastTotalDmgs > 0 ? target : null;
            target.HitBuffs(true);
        }
        foreach (BattleBuff raw in data.GetBuffs())
        {
            LBattlePkm on = raw.toSelf ? user : target;
            if (!forced && on != null)
            {
                on.GiveBuff(raw, true);
            }
        }
        CheckEnd();
    }

    private void EndRound()
    {
        pkms.ForEach(p => p.TickBuffs(true));
        List<LBattlePkm> onField = pkms.FindAll(p => !p.inBag);
        onField.ForEach(p => p.AbnormalRoundEnd());
        Buff_BattleGroundMgr.Instance.GroundRoundEnd(onField);
        if (CheckEnd())
        {
            return;
        }
        foreach (LBattlePkm p in pkms.FindAll(x => x.deaded && !x.inBag))
        {
            LBattlePkm next = pkms.Find(n => n.playerId == p.playerId && n.inBag && !n.deaded);
            if (next != null)
            {
                DoSwitch(p, next);
            }
        }
    }

    /// <summary>
    /// Ends the battle when a side has nobody left standing.
    /// </summary>
    private bool CheckEnd()
    {
        if (battling && (!pkms.Exists(p => p.teamLeft && !p.deaded) || !pkms.Exists(p => !p.teamLeft && !p.deaded)))
        {
            battling = false;
        }
        return !battling;
    }

    /// <summary>
    /// The creature the last skill's damage hit (null when it dealt none).
    /// </summary>
    public LBattlePkm GetOneDmgTargets()
    {
        return lastDmgTarget;
    }

    private LBattlePkm GetFront(int playerId)
    {
        return pkms.Find(p => p.playerId == playerId && !p.inBag);
    }

    public LBattlePkm GetPkmInTeam(int playerId, bool teamLeft, int inBagIndex)
    {
        return pkms.Find(p => p.playerId == playerId && p.teamLeft == teamLeft && p.inBagIndex == inBagIndex);
    }

    /// <summary>
    /// A random standing creature in the scene on that side, or null.
    /// </summary>
    public LBattlePkm GetGetRandomPkmInTeam(bool teamLeft)
    {
        List<LBattlePkm> list = GetPkmsInTeam2(teamLeft);
        return list.Count == 0 ? null : list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The standing creatures in the scene on that side.
    /// </summary>
    public List<LBattlePkm> GetPkmsInTeam2(bool teamLeft)
    {
        return pkms.FindAll(p => p.teamLeft == teamLeft && !p.inBag && !p.deaded);
    }

    /// <summary>
    /// All of the player's creatures in bag order (the one in the scene too).
    /// </summary>
    public List<LBattlePkm> GetPkmsInBag(int playerId)
    {
        return pkms.FindAll(p => p.playerId == playerId);
    }
}
