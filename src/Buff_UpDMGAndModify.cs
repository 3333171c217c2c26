/*
 * Adds rank changes to the target on application and, once nextRound ticks have passed, applies
 * dmgPoint as a damage factor. When isOther is true, dmgPoint goes into the target's appendNum
 * slot for battleProp. Otherwise, the last skill user pays subHpRare of its current health at
 * application, and dmgPoint becomes the target's attack multiplier. End resets the appendNum slot
 * to 1 and, when isOther is false, the multiplier too. The L path mirrors these steps through
 * RPCInBattle and LTarget().
 */
using System;
using UnityEngine;

public class Buff_UpDMGAndModify : BattleBuff
{

    public ModifyRanks modifyRanks = new ModifyRanks();
    public BattleProp battleProp;
    public float dmgPoint = 1.0f;
    public int nextRound = 1;

    public float subHpRare = 0;

    // 先同意选择上一步技能释放者,有可能技能的目标是自己增加攻击力,而buff要自己扣血才能生效
    public bool isOther = true;

    /// <summary>
    /// This field and the two below hold the identity of the user that pays the health cost. They
    /// are set only when isOther is false.
    /// </summary>
    private int m_PlayerId;

    private int m_PkmIndexInBag;

    private bool m_TeamLeft;

    BattlePkm selfPkm;

    public override BattleBuff Create()
    {
        return new Buff_UpDMGAndModify();
    }

    public void Init(ModifyRanks modifyRanks, BattleProp battleProp, float dmgPoint, int nextRound, float subHpRare = 0, bool isOther = true)
    {
        this.modifyRanks = modifyRanks;
        this.battleProp = battleProp;
        this.dmgPoint = dmgPoint;
        this.nextRound = nextRound;
        this.subHpRare = subHpRare;
        this.isOther = isOther;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_UpDMGAndModify buff = rawBuff as Buff_UpDMGAndModify;
        modifyRanks = buff.modifyRanks.Clone();
        battleProp = buff.battleProp;
        dmgPoint = buff.dmgPoint;
        nextRound = buff.nextRound;
        subHpRare = buff.subHpRare;
        isOther = buff.isOther;
    }

    public override void Affect(Action callback)
    {

        Target().ModifyRanksAddValue(modifyRanks);

        if (!isOther)
        {
            m_PlayerId = BattleMgr.Instance.GetLastSkillActioner().playerId;
            m_PkmIndexInBag = BattleMgr.Instance.GetLastSkillActioner().inBagIndex;
            m_TeamLeft = BattleMgr.Instance.GetLastSkillActioner().teamLeft;
            selfPkm = BattlePkm.GetPkmInTeam(m_PlayerId, m_TeamLeft, m_PkmIndexInBag);
            // With health 80 and subHpRare 0.25 the cost is 20. Convert.ToInt32 rounds halves to
            // even, so a product of 2.5 costs 2.
            selfPkm.ChangeHealth(-Convert.ToInt32(selfPkm.health * subHpRare));
        }
        base.Affect(callback);

    }

    public override void Tick(Action callback)
    {
        nextRound--;
        // Because the test is <= 0, every tick after the countdown writes the value again.
        if (nextRound <= 0)
        {
            if (!isOther)
            {
                BattlePkm p = Target();
                p.atkscale = dmgPoint;
            }
            else
            {
                Target().appendNum[(int)battleProp] = dmgPoint;
            }
        }
        base.Tick(callback);
    }

    public override void End(Action callback)
    {
        // The appendNum slot is reset even when isOther is false, where this buff never wrote it.
        Target().appendNum[(int)battleProp] = 1f;
        if (!isOther)
        {
            Target().atkscale = 1f;
        }
        base.End(callback);
    }

    public override void LAffect()
    {
        LTarget().ModifyRanksAddValue(modifyRanks);
        if (!isOther)
        {
            // The L path takes the user from RPCInBattle at that moment and saves nothing.
            LBattlePkm selfPkm = RPCInBattle.Instance.GetLastSkillActioner();
            selfPkm.ChangeHP(-Convert.ToInt32(selfPkm.health * subHpRare));
        }
       
      
    }

    public override void LTick()
    {
        base.LTick();
        nextRound--;
        if (nextRound <= 0)
        {
            if (!isOther)
            {
                LBattlePkm p = LTarget();
                p.AtkScale = dmgPoint;
            }
            else
            {
                LTarget().appendNum[(int)battleProp] = dmgPoint;
            }
        }

    }

    public override void LEnd()
    {

        LTarget().appendNum[(int)battleProp] = 1f;
        if (!isOther)
        {
            LBattlePkm p = LTarget();
            p.AtkScale = 1f;
        }
    }
}
