/*
 * Rolls two independent chances on application. The first gives an abnormal state, either to the
 * target or, when setSelfAbnormal is false, to a creature picked on the side opposite the target.
 * The second adds the stored rank changes to the target. The callback path and the L path make the
 * same rolls, with different lookups for the opposite-side creature.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class Buff_BuffAndAbnormal : BattleBuff
{

    public AbnormalState abnormalState;
    public float abnormalOdds;
    public ModifyRanks modifyRanks = new ModifyRanks();
    public float buffOdds;
    public bool setSelfAbnormal = true;

    public void Init(AbnormalState abn, float abnOdds, ModifyRanks mr, float bOdds, bool setSelfAbnormal)
    {
        this.abnormalState = abn;
        this.abnormalOdds = abnOdds;
        this.modifyRanks = mr;
        this.buffOdds = bOdds;
        this.setSelfAbnormal = setSelfAbnormal;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_BuffAndAbnormal buff = rawBuff as Buff_BuffAndAbnormal;
        abnormalState = buff.abnormalState;
        abnormalOdds = buff.abnormalOdds;
        modifyRanks = buff.modifyRanks.Clone();
        buffOdds = buff.buffOdds;
        setSelfAbnormal = buff.setSelfAbnormal;
    }

    public override BattleBuff Create()
    {
        return new Buff_BuffAndAbnormal();
    }

    public override void Affect(Action callback)
    {
        // Random.value lies in 0 to 1 inclusive and the test is <=. Odds 0.3 succeed for draws up
        // to 0.3, odds 1 always succeed, and negative odds never do.
        if (UnityEngine.Random.value <= abnormalOdds)
        {
            if (this.setSelfAbnormal)
            {
                if (Target().CanToAbnormalState(abnormalState))
                {
                    Target().SetAbnormalState(this.abnormalState);
                }
            }
            else
            {
                // Negating teamLeft selects the side opposite the target. A null result skips the
                // state.
                BattlePkm pkm = BattlePkm.GetPkmInSceneNotDeadedRandom(!Target().teamLeft);
                if (pkm != null && pkm.CanToAbnormalState(abnormalState))
                {
                    pkm.SetAbnormalState(this.abnormalState);
                }
            }
        }
        // This is a separate draw, so the state and the rank change can both happen, or just one,
        // or neither.
        if (UnityEngine.Random.value <= buffOdds)
        {
            Target().ModifyRanksAddValue(this.modifyRanks);
        }
        base.Affect(callback);
    }
    public override void LAffect()
    {
        if (UnityEngine.Random.value <= abnormalOdds)
        {

            if (this.setSelfAbnormal)
            {
                if (LTarget().CanToAbnormalState(abnormalState))
                {
                    LTarget().SetAbnormalState(this.abnormalState);
                }
            }
            else
            {
                // On the L side the opposite-side creature comes from
                // LBattleMgr.GetGetRandomPkmInTeam.
                LBattlePkm pkm = LBattleMgr.Instance.GetGetRandomPkmInTeam(!LTarget().teamLeft);
                if (pkm != null && pkm.CanToAbnormalState(abnormalState))
                {
                    pkm.SetAbnormalState(this.abnormalState);
                }
            }
        }
        if (UnityEngine.Random.value <= buffOdds)
        {
            LTarget().ModifyRanksAddValue(this.modifyRanks);
        }
    }
}
