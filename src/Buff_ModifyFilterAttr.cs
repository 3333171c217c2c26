/*
 * Adds stat ranks to the target only when its attribute equals battleProp and a random draw is
 * within buffOdds. The callback path and the L path run the same test.
 */
using System;
using UnityEngine;

public class Buff_ModifyFilterAttr : BattleBuff
{
    public BattleProp battleProp;
    public ModifyRanks modifyRanks = new ModifyRanks();
    public float buffOdds = 1;

    public void Init(BattleProp battleProp, ModifyRanks modifyRanks, float buffOdds)
    {
        this.battleProp = battleProp;
        this.modifyRanks = modifyRanks;
        this.buffOdds = buffOdds;
    }

    public override BattleBuff Create()
    {
        return new Buff_ModifyFilterAttr();
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_ModifyFilterAttr buff = rawBuff as Buff_ModifyFilterAttr;
        battleProp = buff.battleProp;
        modifyRanks = buff.modifyRanks.Clone();
        buffOdds = buff.buffOdds;
    }

    public override void Affect(Action callback)
    {
        BattlePkm p = Target();
        // Because of the && short-circuit, the random draw happens only when the attribute
        // matches. With buffOdds 1 every matching target gets the ranks.
        if (p.attribute == (int)battleProp && UnityEngine.Random.value <= buffOdds)
        {
            p.ModifyRanksAddValue(this.modifyRanks);
        }
        base.Affect(callback);
    }

    public override void LAffect()
    {
        LBattlePkm p = LTarget();
        if (p.attribute == (int)battleProp && UnityEngine.Random.value <= buffOdds)
        {
            p.ModifyRanksAddValue(this.modifyRanks);
        }
    }
}
