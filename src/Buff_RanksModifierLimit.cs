/*
 * Holds a rank change for the buff's lifetime. Affect adds modifyRanks to the target, and End
 * negates every field of the stored modifyRanks and adds it again. With no target at application,
 * lifeTime becomes 0 and no ranks are added.
 */
using System;
using UnityEngine;

public class Buff_RanksModifierLimit : BattleBuff
{

    public ModifyRanks modifyRanks = new ModifyRanks();

    public void Init(ModifyRanks modifyRanks)
    {
        this.modifyRanks = modifyRanks;
    }

    public override BattleBuff Create()
    {
        return new Buff_RanksModifierLimit();
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        modifyRanks = (rawBuff as Buff_RanksModifierLimit).modifyRanks.Clone();
    }

    public override void Affect(Action callback)
    {
        BattlePkm p = Target();
        if (p == null)
        {
            lifeTime = 0;
        }
        else
        {
            p.ModifyRanksAddValue(this.modifyRanks);
        }
        base.Affect(callback);
    }

    public override void End(Action callback)
    {
        BattlePkm p = Target();
        if (p != null)
        {
            // An ATK +2 added in Affect becomes -2 here, so adding it returns the rank to where it
            // started.
            reverseModify();
            p.ModifyRanksAddValue(modifyRanks);
        }
        base.End(callback);
    }

    /// <summary>
    /// Rewrites the stored object itself, so after End modifyRanks holds the negated values.
    /// </summary>
    private void reverseModify()
    {
        modifyRanks.ATK = -modifyRanks.ATK;
        modifyRanks.DEF = -modifyRanks.DEF;
        modifyRanks.SATK = -modifyRanks.SATK;
        modifyRanks.SDEF = -modifyRanks.SDEF;
        modifyRanks.SPE = -modifyRanks.SPE;
        modifyRanks.DEX = -modifyRanks.DEX;
        modifyRanks.CRI = -modifyRanks.CRI;
    }

    public override void LAffect()
    {
        LBattlePkm p = LTarget();

        if (p == null)
        {
            lifeTime = 0;
            return;
        }
        p.ModifyRanksAddValue(this.modifyRanks);
    }

    public override void LEnd()
    {
        LBattlePkm p = LTarget();

        if (p == null)
        {
            return;
        }
        reverseModify();
        p.ModifyRanksAddValue(modifyRanks);
    }
}
