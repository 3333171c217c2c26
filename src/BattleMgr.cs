using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The single-player battle. Each side has one player (playerId 0) whose first standing creature
/// is on the field. A round starts from one of the public calls the fight panel's buttons make
/// (UseSkill, Switch; Escape ends a wild battle at once): the enemy picks its action, switches go
/// first, then skills by speed. A skill plays its effect (SkillFxAnim, named by the skill data),
/// then deals its damage, is recorded as the last skill, and gives its buffs. At round end every
/// buff Ticks and spent ones End, ailments and the field count down, and knocked out creatures
/// are replaced. The battle ends when a side has nobody left; onEnd gets whether the player won.
/// </summary>
public class BattleMgr : MonoSingleton<BattleMgr>
{
    class BattleAction
    {
        public MainAction type;
        public BattlePkm actor;
        public int skillId;
        public BattlePkm to;
        public bool forced;
        public bool done;
    }

    public BattleMode mode;
    public bool battling;
    public bool isEscape;
    /// <summary>True while a round plays out; the public calls wait for it.</summary>
    public bool roundRunning;
    public int round;
    public bool win;
    public List<DefeatInfo> defeatInfos = new List<DefeatInfo>();

    /// <summary>Pause after a round in which a buff asked for one (BattleDataMgr.sjWait).</summary>
    public const float SjWaitTime = 0.76f;

    BattlePlayer left;
    BattlePlayer right;
    Action<bool> onEnd;
    List<BattleAction> actions = new List<BattleAction>();

    BattlePkm lastActioner;
    int lastSkillID;
    int lastTotalDmgs;
    BattlePkm lastDmgTarget;

    /// <summary>
    /// A battle the map starts (a story battle, a daily fighter): the player's team against that
    /// team (creature ids and levels). It enters through FightManager and leaves through it when it
    /// ends; onEnd then gets whether the player won. The result is GameData.SelfWin while it leaves
    /// (FightManager's copy boss ending reads it).
    /// </summary>
    public void Fight(List<int> pkmIds, List<int> pkmLvs, Action<bool> onEnd, BattleMode mode = BattleMode.Story)
    {
        List<PokemonData> enemies = new List<PokemonData>();
        for (int i = 0; i < pkmIds.Count; i++)
            enemies.Add(PokemonMgr.Instance.GetPokemonDataInDB(pkmIds[i]).RandomPokemon(pkmLvs[i]));
        FightManager.Instance.EnterFighting(FightSceneType.Default, DataManager.I.currData.GetPokemons().Count, enemies.Count, () =>
        {
            Debug.Log("[FightManager] entered " + FightScenes.Instance.sceneType);
            StartBattle(mode, enemies, PlayerMode.NPC, won =>
            {
                DataManager.I.currData.SelfWin = won;
                FightManager.Instance.ExitFighting(() =>
                {
                    Debug.Log("[FightManager] left");
                    onEnd(won);
                });
            });
        });
    }

    /// <summary>
    /// Starts a battle of the player's team (GameData) against the enemies.
    /// </summary>
    public void StartBattle(BattleMode mode, List<PokemonData> enemies, PlayerMode enemyMode, Action<bool> onEnd)
    {
        StartBattle(mode, DataManager.I.currData.GetPokemons(), enemies, enemyMode, onEnd);
    }

    /// <summary>
    /// Starts a battle of `ours` (left, the player) against `enemies` (right, played by enemyMode).
    /// Health and skill uses left are written back into our PokemonData when it ends.
    /// </summary>
    public void StartBattle(BattleMode mode, List<PokemonData> ours, List<PokemonData> enemies, PlayerMode enemyMode, Action<bool> onEnd)
    {
        foreach (BattlePlayer p in new[] { left, right })
        {
            if (p != null)
                p.GetOwned().ForEach(x => x.DestroyControl());
        }
        this.mode = mode;
        this.onEnd = onEnd;
        battling = true;
        isEscape = false;
        roundRunning = false;
        round = 0;
        win = false;
        defeatInfos.Clear();
        actions.Clear();
        lastActioner = null;
        lastDmgTarget = null;
        lastSkillID = 0;
        lastTotalDmgs = 0;
        BattleMsg.msgs.Clear();
        DmgScale.Clear();
        Buff_BattleGroundMgr.Instance.Clear();
        SkillMissHitDeal.Instance.Clear();
        BattleDataMgr.Instance.sjWait = false;

        left = new BattlePlayer(0, true, PlayerMode.Player);
        right = new BattlePlayer(0, false, enemyMode);
        for (int i = 0; i < ours.Count; i++)
            left.GetOwned().Add(new BattlePkm(ours[i], left, i));
        for (int i = 0; i < enemies.Count; i++)
            right.GetOwned().Add(new BattlePkm(enemies[i], right, i));
        foreach (BattlePlayer p in new[] { left, right })
        {
            BattlePkm first = p.GetNextAlive();
            if (first != null)
                SendOut(first);
        }
        CheckEnd();
    }

    public BattlePlayer GetPlayer(bool teamLeft, int playerId)
    {
        BattlePlayer p = teamLeft ? left : right;
        return p != null && p.playerId == playerId ? p : null;
    }

    public List<BattlePlayer> GetPlayers(bool teamLeft)
    {
        BattlePlayer p = teamLeft ? left : right;
        return p == null ? new List<BattlePlayer>() : new List<BattlePlayer> { p };
    }

    public BattlePkm GetLastSkillActioner()
    {
        return lastActioner;
    }

    public int GetLastSkillID()
    {
        return lastSkillID;
    }

    /// <summary>
    /// Health the last skill took off its target.
    /// </summary>
    public int GetLastSkillTotalDmgs()
    {
        return lastTotalDmgs;
    }

    /// <summary>
    /// The creature the last skill's damage hit (null when it dealt none).
    /// </summary>
    public BattlePkm GetOneDmgTargets()
    {
        return lastDmgTarget;
    }

    bool CanCall()
    {
        return battling && !roundRunning;
    }

    /// <summary>
    /// The player's creature on the field uses its skill at that index; the round plays out.
    /// False when no round can start or the skill has no uses left.
    /// </summary>
    public bool UseSkill(int skillIndex)
    {
        if (!CanCall())
            return false;
        BattlePkm me = left.GetActive();
        SkillData sd = me.skills[skillIndex];
        if (sd.times <= 0)
        {
            BattleMsg.Log(true, me.pkmName + " " + sd.GetDatabase().GetName() + " 0");
            return false;
        }
        RunRound(new BattleAction { type = MainAction.UseSkill, actor = me, skillId = sd.hashId });
        return true;
    }

    /// <summary>
    /// The player calls back the creature on the field and sends out the one at that bag slot;
    /// refused while the creature is kept from leaving or held to a forced skill (the message names
    /// the skill that keeps it).
    /// </summary>
    public bool Switch(int inBagIndex)
    {
        if (!CanCall())
            return false;
        BattlePkm me = left.GetActive();
        BattlePkm to = BattlePkm.GetPkmInTeam(left.playerId, true, inBagIndex);
        if (to == null || to.deaded || !to.inBag)
            return false;
        bool forced = left.forceRounds > 0 && me.inBagIndex == left.forceBagIndex;
        if (!me.switchAble || Buff_BattleGroundMgr.Instance.CantLeave(me) || forced)
        {
            SkillDataInDB s = SkillDataMgr.Instance.GetData(forced ? left.forceSkillId : left.leaveSKILLID);
            BattleMsg.Log(true, me.pkmName + " " + (s != null ? s.GetName() : ""));
            return false;
        }
        RunRound(new BattleAction { type = MainAction.Switch, actor = me, to = to });
        return true;
    }

    /// <summary>
    /// Runs away from a wild (AI) battle; refused against a trainer or while kept from leaving.
    /// </summary>
    public bool Escape()
    {
        if (!CanCall())
            return false;
        BattlePkm me = left.GetActive();
        if (right.mode != PlayerMode.AI || !me.switchAble)
        {
            BattleMsg.Log(true, me.pkmName + " " + MainAction.Escape);
            return false;
        }
        isEscape = true;
        EndBattle(false);
        return true;
    }

    /// <summary>
    /// Turns the pending action of `from` into a switch to `to` (now, if it has acted already).
    /// </summary>
    public void ChangeLastAction(MainAction action, BattlePkm from, BattlePkm to)
    {
        BattleAction a = actions.Find(x => x.actor == from && !x.done);
        if (a != null)
        {
            a.type = action;
            a.to = to;
        }
        else if (action == MainAction.Switch)
        {
            DoSwitch(from, to);
        }
    }

    void SendOut(BattlePkm p)
    {
        p.inBag = false;
        p.GetControl().transform.position = new Vector3(p.teamLeft ? -2f : 2f, 0f, 0f);
        BattleMsg.Log(p.teamLeft, p.pkmName);
    }

    void DoSwitch(BattlePkm from, BattlePkm to)
    {
        if (from.inBag || to.deaded || !to.inBag)
            return;
        from.inBag = true;
        SendOut(to);
    }

    void RunRound(BattleAction playerAction)
    {
        roundRunning = true;
        round++;
        actions.Clear();
        actions.Add(Forced(left, playerAction));
        BattleAction enemy = Forced(right, ChooseAction(right));
        if (enemy != null)
            actions.Add(enemy);
        // Switches first, then the faster creature; the player's side on a tie.
        actions.Sort((a, b) =>
        {
            if (a == b)
                return 0;
            if (a.type != b.type)
                return a.type == MainAction.Switch ? -1 : b.type == MainAction.Switch ? 1 : 0;
            int c = b.actor.ActionSpeed().CompareTo(a.actor.ActionSpeed());
            return c != 0 ? c : (a.actor.teamLeft ? -1 : 1);
        });
        NextAction();
    }

    /// <summary>
    /// A creature under a forced skill uses it whatever was chosen.
    /// </summary>
    BattleAction Forced(BattlePlayer p, BattleAction a)
    {
        BattlePkm active = p.GetActive();
        if (p.forceRounds > 0 && active != null && active.inBagIndex == p.forceBagIndex)
        {
            p.forceRounds--;
            return new BattleAction { type = MainAction.UseSkill, actor = active, skillId = p.forceSkillId, forced = true };
        }
        return a;
    }

    /// <summary>
    /// The enemy uses a random skill with uses left (none when it has no uses left).
    /// </summary>
    BattleAction ChooseAction(BattlePlayer p)
    {
        BattlePkm active = p.GetActive();
        List<SkillData> usable = active.skills.FindAll(s => s.times > 0);
        if (usable.Count == 0)
            return null;
        SkillData sd = usable[UnityEngine.Random.Range(0, usable.Count)];
        return new BattleAction { type = MainAction.UseSkill, actor = active, skillId = sd.hashId };
    }

    void NextAction()
    {
        if (!battling)
            return;
        BattleAction a = actions.Find(x => !x.done);
        if (a == null)
        {
            EndRound();
            return;
        }
        a.done = true;
        if (a.type == MainAction.Switch)
        {
            DoSwitch(a.actor, a.to);
            NextAction();
        }
        else
        {
            DoSkill(a.actor, a.skillId, a.forced, NextAction);
        }
    }

    /// <summary>
    /// A forced repeat (SetForceSkill) does not give the skill's buffs again: the buff that forces
    /// it is still running.
    /// </summary>
    void DoSkill(BattlePkm user, int skillId, bool forced, Action next)
    {
        if (user.deaded || user.inBag)
        {
            next();
            return;
        }
        if (!user.actionAble || user.AbnormalBlocksAction())
        {
            BattleMsg.Log(user.teamLeft, user.pkmName + " " + user.abnormalState);
            next();
            return;
        }
        SkillDataInDB data = SkillDataMgr.Instance.GetData(skillId);
        SkillData sd = user.skills.Find(s => s.hashId == skillId);
        if (sd != null)
            sd.ChangTimes(-1);
        BattlePkm target = BattlePkm.GetAllPkms(!user.teamLeft).Find(p => !p.deaded);
        BattleMsg.Log(user.teamLeft, user.pkmName + " " + data.GetName());
        lastActioner = user;
        lastSkillID = skillId;
        lastTotalDmgs = 0;
        lastDmgTarget = null;
        user.skilllapse = SkillMissHitDeal.Instance.IsMiss(user, data);
        if (user.skilllapse)
            BattleMsg.Log(user.teamLeft, user.pkmName + " miss");
        PlayFx(data, user, target, user.skilllapse, () =>
        {
            Land(user, data, target, forced);
            CheckDefeats();
            if (!CheckEnd())
                next();
        });
    }

    /// <summary>
    /// Plays the skill's effect (its prefab, named "skillfx" + id) and calls back when it is done.
    /// </summary>
    void PlayFx(SkillDataInDB data, BattlePkm user, BattlePkm target, bool miss, Action done)
    {
        if (string.IsNullOrEmpty(data.fx) || miss || target == null)
        {
            done();
            return;
        }
        BattleBuffMgr.Instance.Load(data.fx, () =>
        {
            GameObject prefab = BattleBuffMgr.Instance.GetPrefab(data.fx);
            SkillFxAnim anim = prefab != null ? Instantiate(prefab).GetComponent<SkillFxAnim>() : null;
            if (anim == null)
            {
                done();
                return;
            }
            anim.gameObject.name = "skillfx" + data.hashId;
            anim.fxAnimInfo = new FxAnimInfo { user = user, targets = new List<BattlePkm> { target }, finished = done };
            anim.maxHitTime = data.hits;
            anim.Play();
        });
    }

    /// <summary>
    /// The skill's damage lands (the target's on-hit buffs act on it), then its buffs are given.
    /// </summary>
    void Land(BattlePkm user, SkillDataInDB data, BattlePkm target, bool forced)
    {
        if (!user.skilllapse && target != null && data.damageType != DamageType.Status)
        {
            DmgInfo info = BattleDataMgr.CaculateDamage(user, data, target);
            target.ApplyDamage(info);
            lastTotalDmgs = info.dealt;
            lastDmgTarget = info.dealt > 0 ? target : null;
            target.HitBuffs(false);
        }
        foreach (BattleBuff raw in data.GetBuffs())
        {
            BattlePkm on = raw.toSelf ? user : target;
            if (!forced && on != null)
                on.GiveBuff(raw, false);
        }
    }

    void EndRound()
    {
        foreach (BattlePlayer p in new[] { left, right })
            p.GetOwned().ForEach(x => x.TickBuffs(false));
        foreach (bool side in new[] { true, false })
            BattlePkm.GetAllPkms(side).ForEach(x => x.AbnormalRoundEnd());
        Buff_BattleGroundMgr.Instance.OnRoundEnd();
        CheckDefeats();
        if (CheckEnd())
            return;
        foreach (BattlePlayer p in new[] { left, right })
        {
            BattlePkm active = p.GetActive();
            BattlePkm next = p.GetNextAlive();
            if (active != null && active.deaded && next != null)
            {
                active.inBag = true;
                SendOut(next);
            }
        }
        if (BattleDataMgr.Instance.sjWait)
        {
            BattleDataMgr.Instance.sjWait = false;
            StartCoroutine(FinishRoundLater());
        }
        else
        {
            roundRunning = false;
        }
    }

    IEnumerator FinishRoundLater()
    {
        yield return new WaitForSeconds(SjWaitTime);
        roundRunning = false;
    }

    /// <summary>
    /// Records each newly knocked out creature; a beaten enemy is reported to the picked-up
    /// battle missions (MonsterID).
    /// </summary>
    void CheckDefeats()
    {
        foreach (BattlePlayer p in new[] { left, right })
        {
            foreach (BattlePkm pkm in p.GetOwned())
            {
                if (!pkm.deaded || defeatInfos.Exists(d => d.loser == pkm))
                    continue;
                defeatInfos.Add(new DefeatInfo { winner = lastActioner, loser = pkm });
                if (!pkm.teamLeft)
                    ReportMonster(pkm.hashId);
            }
        }
    }

    void ReportMonster(int pkmId)
    {
        // Missions live in the save: without one there is nobody to tell.
        MissionTable table = Resources.Load<MissionTable>("MissionTable");
        if (table == null || DataManager.I == null)
            return;
        foreach (MissionEntry e in table.missions)
        {
            Type t = Type.GetType(e.type);
            if (t == null || !typeof(BattleMission).IsAssignableFrom(t))
                continue;
            Mission m = MissionManager.Instance.GetMission(e.hashId);
            if (m != null && m.state == (int)Mission.State.PickUped)
                MissionManager.Instance.SendParam(new MonsterID { hashId = e.hashId, monsterId = pkmId });
        }
    }

    /// <summary>
    /// Ends the battle when a side has nobody left standing.
    /// </summary>
    bool CheckEnd()
    {
        if (!battling)
            return true;
        if (left.AllDeaded())
            EndBattle(false);
        else if (right.AllDeaded())
            EndBattle(true);
        return !battling;
    }

    void EndBattle(bool won)
    {
        battling = false;
        roundRunning = false;
        win = won;
        foreach (BattlePkm p in left.GetOwned())
            p.data.health = (int)p.health;
        BattleMsg.Log(won ? "win" : "lose");
        Action<bool> cb = onEnd;
        onEnd = null;
        if (cb != null)
            cb(won);
    }
}
