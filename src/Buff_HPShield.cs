/*
 * Adds a shield scaled from the last skill's damage. When Affect runs with affectRound at 0,
 * dmgScale times the last skill's total damage, rounded up, is added to both this buff's hpShield
 * and the target's. End subtracts this buff's total from the target. Tick counts affectRound down
 * and, once it is below 0, zeroes lifeTime only if this buff's total is 0 or less.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Buff_HPShield : BattleBuff
{

    public float dmgScale = 0.1f;
    public int affectRound = 1;

    /// <summary>
    /// Running total this buff has put on the target, so End takes back exactly its own part.
    /// OnCopyFrom does not copy it, so a copy starts at 0.
    /// </summary>
    private int hpShield = 0;

    public void Init(float dmgScale, int affectRound)
    {
        this.dmgScale = dmgScale;
        this.affectRound = affectRound;
    }



    public override BattleBuff Create()
    {
        return new Buff_HPShield();
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_HPShield buff = rawBuff as Buff_HPShield;
        dmgScale = buff.dmgScale;
        affectRound = buff.affectRound;
    }

    public override void Affect(Action callback)
    {

        // A shield is granted only when affectRound is already 0. With the default of 1, Affect
        // adds nothing.
        if (affectRound == 0)
        {
            int totalDmg = BattleMgr.Instance.GetLastSkillTotalDmgs();
            BattlePkm p = Target();
            if (p != null)
            {
                // For example, totalDmg 45 with dmgScale 0.1 gives 4.5, which rounds up to 5.
                int share = Mathf.CeilToInt(totalDmg * dmgScale);
                hpShield += share;
                p.hpShield += share;
            }
        }

        base.Affect(callback);
    }

    public override void Tick(Action callback)
    {

        affectRound--;
        if (affectRound < 0)
        {
            // Only Affect changes this total, so the check passes only when the shares added sum
            // to 0 or less.
            if (hpShield <= 0)
            {
                lifeTime = 0;
            }
        }
        base.Tick(callback);

    }

    public override void End(Action callback)
    {
        BattlePkm p = Target();
        if (p != null)
        {
            p.hpShield -= hpShield;
        }
        base.End(callback);

    }

    public override void LAffect()
    {
        if (affectRound == 0)
        {
            int totalDmg = LBattleMgr.Instance.lastTotalDmgs;
            LBattlePkm p = LTarget();
            if (p == null)
            {
                return; 
            }
            int share = Mathf.CeilToInt(totalDmg * dmgScale);
            hpShield += share;
            p.hpShield += share;
        }
    }

    public override void LTick()
    {
        // The L path calls the base tick before counting down, while Tick counts first.
        base.LTick();
        affectRound--;
        if (affectRound < 0)
        {
            if (hpShield <= 0)
            {
                lifeTime = 0;
            }
        }
    }

    public override void LEnd()
    {

        LBattlePkm p = LTarget();
        if (p != null)
        {
            p.hpShield -= hpShield;
        }
    }
}
