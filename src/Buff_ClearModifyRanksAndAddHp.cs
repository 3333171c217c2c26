/*
 * Resets every negative stat rank of the target to 0 and heals it by maxHealth divided by
 * hpDivisor. Positive ranks are left as they are. Both paths share ClearDownModifyRanks, which
 * sets fields on the object returned by GetModifyRanks.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class Buff_ClearModifyRanksAndAddHp : BattleBuff
{

    public int hpDivisor = 1;

    public void Init(int hpDivisor)
    {
        this.hpDivisor = hpDivisor;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);

        this.hpDivisor = (rawBuff as Buff_ClearModifyRanksAndAddHp).hpDivisor;
    }

    public override BattleBuff Create()
    {
        return new Buff_ClearModifyRanksAndAddHp();
    }

    public override void Affect(Action callback)
    {
        ModifyRanks mr = Target().GetModifyRanks();

        ClearDownModifyRanks(mr);

        // With maxHealth 250 and hpDivisor 4 the heal is 62, since the fraction is cut off.
        // hpDivisor must be nonzero.
        Target().ChangeHealth((int)(Target().maxHealth / hpDivisor));


        base.Affect(callback);
    }
    public override void LAffect()
    {
        ModifyRanks mr = LTarget().GetModifyRanks();

        ClearDownModifyRanks(mr);

        LTarget().ChangeHP((int)(LTarget().maxHealth / hpDivisor));
    }

    /// <summary>
    /// Checks seven ranks, each on its own. For example, ATK -2 and DEF +1 become ATK 0 and DEF +1.
    /// </summary>
    private void ClearDownModifyRanks(ModifyRanks modifyRanks)
    {
        if (modifyRanks.ATK < 0)
        {
            modifyRanks.ATK = 0;
        }
        if (modifyRanks.DEF < 0)
        {
            modifyRanks.DEF = 0;
        }
        if (modifyRanks.SATK < 0)
        {
            modifyRanks.SATK = 0;
        }
        if (modifyRanks.SDEF < 0)
        {
            modifyRanks.SDEF = 0;
        }
        if (modifyRanks.SPE < 0)
        {
            modifyRanks.SPE = 0;
        }
        if (modifyRanks.CRI < 0)
        {
            modifyRanks.CRI = 0;
        }
        if (modifyRanks.DEX < 0)
        {
            modifyRanks.DEX = 0;
        }
    }
}
