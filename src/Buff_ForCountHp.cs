/*
 * Changes HP by one of several formulas picked by buffWay, with a local battle version (Affect,
 * Tick and the methods under 战斗) and an online version (LAffect, LTick and the methods under 联机).
 * PerishTogether acts once when the buff is applied. Same, ReduceToSame, GetSelfHalfHp,
 * GetSelfHpForTenTurn and AttackAndGetHp act on each tick. Affect and LAffect store the last
 * skill's actioner in actioner0 or actioner1, and Same, ReduceToSame and PerishTogether compare
 * that actioner with the target. hpUp is shared across calls, and the heal-over-turns modes keep
 * the first amount they compute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buff Action 依照计算公式结果修改HP
/// </summary>
public class Buff_ForCountHp : BattleBuff
{
    public BuffWay buffWay;

    /// <summary>
    /// Actioner of the last skill, captured in Affect for the local battle and cleared in
    /// OnRelease.
    /// </summary>
    private BattlePkm actioner0;
    private LBattlePkm actioner1;
    /// <summary>
    /// Holds the last computed heal or damage amount. GetSelfHpForTenTurn and its online twin
    /// compute it only while it is 0 and then reuse it every tick. AttackAndGetHp recomputes it on
    /// each tick.
    /// </summary>
    private int hpUp;
    /// <summary>
    /// Fraction applied to max HP, to last skill damage or to actioner HP, depending on buffWay.
    /// Defaults to 1.
    /// </summary>
    public float percentNum = 1;

    public Buff_ForCountHp() { }

    static string HPUpTipsFormat
    {
        get { return Localization.Get("k5047"); }
    }

    public void Init(BuffWay buffWay, float percentNum)
    {
        this.buffWay = buffWay;
        this.percentNum = percentNum;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_ForCountHp cpy = rawBuff as Buff_ForCountHp;
        this.buffWay = cpy.buffWay;
        this.percentNum = cpy.percentNum;
    }

    public override BattleBuff Create()
    {
        return new Buff_ForCountHp();
    }

    public override void OnRelease()
    {
        this.actioner0 = null;
        this.actioner1 = null;
    }

    public override void Affect(System.Action callback)
    {
        // Captured before the switch so that PerishTogether, and later ticks of Same and
        // ReduceToSame, use the creature that used the last skill.
        this.actioner0 = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner();
        switch (buffWay)
        {
            case BuffWay.PerishTogether:
                PerishTogether();
                break;
            default:
                break;
        }
        base.Affect(callback);
    }

    public override void Tick(System.Action callback)
    {
        switch (buffWay)
        {
            case BuffWay.Same:
                Same();
                break;
            case BuffWay.ReduceToSame:
                ReduceToSame();
                break;
            case BuffWay.GetSelfHalfHp:
                GetSelfHalfHp();
                break;
            case BuffWay.GetSelfHpForTenTurn:
                GetSelfHpForTenTurn();
                break;
            case BuffWay.AttackAndGetHp:
                AttackAndGetHp();
                break;
            // PerishTogether already acted in Affect, so ticks do nothing for it.
            case BuffWay.PerishTogether:

                break;
            default:
                break;
        }
        base.Tick(callback);
    }

    #region 战斗
    private void Same()
    {
        BattlePkm target = Target();
        // Returns early when either creature is missing, dead or in the bag, so only two active
        // creatures are averaged.
        if (target == null || actioner0 == null || target.inBag || target.deaded || actioner0.deaded || actioner0.inBag)
        {
            return;
        }
        BattlePkm.AverageHealth(new List<BattlePkm> { this.actioner0, target });
    }

    private void ReduceToSame()
    {
        BattlePkm target = Target();
        if (target == null || actioner0 == null || target.inBag || target.deaded || actioner0.deaded || actioner0.inBag)
        {
            return;
        }
        // Cuts the target down to the actioner's HP. With the target at 150 and the actioner at
        // 100, excess is 50 and the target loses 50; a target at or below the actioner is
        // untouched.
        int excess = (int)(target.health - actioner0.health);
        if (excess > 0)
        {
            target.ChangeHealth(-excess);
        }
    }

    private void GetSelfHalfHp()
    {
        // Delegates using the percentNum given by Init.
        GetSelfHpForTenTurn();
    }

    private void GetSelfHpForTenTurn()
    {
        BattlePkm target = Target();
        // Targets that are full, dead or in the bag get nothing, and hpUp stays unset until the
        // first tick that heals.
        if (target == null || target.health == target.maxHealth || target.deaded || target.inBag)
        {
            return;
        }
        if (hpUp == 0)
        {
            // Fixed on the first heal: maxHealth 160 with percentNum 0.0625 gives 10 on every
            // tick. The amount is raised to 1 if rounding gives 0.
            hpUp = Mathf.RoundToInt(target.maxHealth * percentNum);
            if (hpUp < 1)
            {
                hpUp = 1;
            }
        }

        target.ChangeHealth(hpUp);
        BattleMsg.Log(target.teamLeft, String.Format(HPUpTipsFormat, target.pkmName, hpUp));
    }

    private void AttackAndGetHp()
    {
        BattlePkm target = Target();
        if (target == null || target.health == target.maxHealth || target.deaded || target.inBag)
        {
            return;
        }
        // Recomputed on every tick from the last skill's total damage: 90 damage with percentNum
        // 0.5 heals 45. The amount is never below 1.
        hpUp = Mathf.RoundToInt(MonoSingleton<BattleMgr>.Instance.GetLastSkillTotalDmgs() * percentNum);
        if (hpUp < 1)
        {
            hpUp = 1;
        }
        target.ChangeHealth(hpUp);
        BattleMsg.Log(target.teamLeft, String.Format(HPUpTipsFormat, target.pkmName, hpUp));
    }

    private void PerishTogether()
    {
        // The target loses the actioner's current HP times percentNum, then the actioner loses the
        // same formula applied to its own HP. With percentNum 1 and the actioner at 80, both lose
        // 80.
        BattlePkm target = Target();
        if (target != null && target.health > 0)
        {
            hpUp = Mathf.RoundToInt(actioner0.health * percentNum);
            target.ChangeHealth(-hpUp);
        }
        if (actioner0.health > 0)
        {
            hpUp = Mathf.RoundToInt(actioner0.health * percentNum);
        }
        actioner0.ChangeHealth(-hpUp);
    }
    #endregion

    public override void LAffect()
    {
        // Online counterpart of Affect; it calls no base method.
        this.actioner1 = MonoSingleton<RPCInBattle>.Instance.GetLastSkillActioner();
        switch (buffWay)
        {
            case BuffWay.PerishTogether:
                LPerishTogether();
                break;
            default:
                break;
        }
    }

    public override void LTick()
    {
        switch (buffWay)
        {
            case BuffWay.Same:
                LSame();
                break;
            case BuffWay.ReduceToSame:
                LReduceToSame();
                break;
            case BuffWay.GetSelfHalfHp:
                LGetSelfHalfHp();
                break;
            case BuffWay.GetSelfHpForTenTurn:
                LGetSelfHpForTenTurn();
                break;
            case BuffWay.AttackAndGetHp:
                LAttackAndGetHp();
                break;
            default:
                break;
        }
        base.LTick();
    }

    #region 联机
    private void LSame()
    {
        LBattlePkm target = LTarget();
        if (target == null || actioner1 == null || target.inBag || target.deaded || actioner1.deaded || actioner1.inBag)
        {
            return;
        }

        MonoSingleton<RPCInBattle>.Instance.AverageHealth(new List<LBattlePkm> { this.actioner1, target });
    }

    private void LReduceToSame()
    {
        LBattlePkm target = LTarget();
        if (target == null || actioner1 == null || target.inBag || target.deaded || actioner1.deaded || actioner1.inBag)
        {
            return;
        }
        int excess = (int)(target.health - actioner1.health);
        if (excess > 0)
        {
            target.ChangeHP(-excess);
        }
    }

    private void LGetSelfHalfHp()
    {
        // The online half-HP mode always heals half of max HP, replacing the percentNum from Init
        // before it delegates.
        if (percentNum != 0.5f)
            this.percentNum = 0.5f;
        LGetSelfHpForTenTurn();
    }

    private void LGetSelfHpForTenTurn()
    {
        LBattlePkm target = LTarget();
        if (target == null || target.health == target.maxHealth || target.deaded || target.inBag)
        {
            return;
        }
        if (hpUp == 0)
        {
            hpUp = Mathf.RoundToInt(target.maxHealth * percentNum);
            if (hpUp < 1)
            {
                hpUp = 1;
            }
        }
        target.ChangeHP(hpUp);
        // The side flag passed to the log is true when the target's teamLeft matches RoomMgr.left.
        MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(target.teamLeft == RoomMgr.left, String.Format(HPUpTipsFormat, target.pkmName, hpUp));
    }

    private void LAttackAndGetHp()
    {
        LBattlePkm target = LTarget();
        if (target == null || target.health == target.maxHealth || target.deaded || target.inBag)
        {
            return;
        }
        hpUp = Mathf.RoundToInt(MonoSingleton<LBattleMgr>.Instance.lastTotalDmgs * percentNum);
        if (hpUp < 1)
        {
            hpUp = 1;
        }
        target.ChangeHP(hpUp);
        MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(target.teamLeft == RoomMgr.left, String.Format(HPUpTipsFormat, target.pkmName, hpUp));
    }

    private void LPerishTogether()
    {
        LBattlePkm target = LTarget();
        if (target != null && target.health > 0)
        {
            // Same two-step loss as PerishTogether, using the online actioner and ChangeHP.
            hpUp = Mathf.RoundToInt(actioner1.health * percentNum);
            target.ChangeHP(-hpUp);
        }
        if (actioner1.health > 0)
        {
            hpUp = Mathf.RoundToInt(actioner1.health * percentNum);
        }
        actioner1.ChangeHP(-hpUp);
    }
    #endregion
}
