/*
 * With chance dmgodds, and only when the last skill's damage type equals damageType, deals damage
 * back to that skill's user. The amount is dmgScale times the skill's total damage, rounded up and
 * capped at the user's current health. A localized message names the user, the skill behind this
 * buff's hashId, and the amount. The callback path logs through BattleMsg, and the L path through
 * RPCInBattle.
 */
using System;
using UnityEngine;

public class Buff_ReturnDamLimit : BattleBuff
{
    public float dmgScale = 1f;
    public float dmgodds = 1f;
    public DamageType damageType;

    public override BattleBuff Create()
    {
        return new Buff_ReturnDamLimit();
    }

    public void Init(float dmgScale, float dmgodds, DamageType damageType)
    {
        this.dmgScale = dmgScale;
        this.dmgodds = dmgodds;
        this.damageType = damageType;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_ReturnDamLimit mBuff = rawBuff as Buff_ReturnDamLimit;
        dmgScale = mBuff.dmgScale;
        dmgodds = mBuff.dmgodds;
        damageType = mBuff.damageType;

    }

    public override void Affect(Action callback)
    {
        if (UnityEngine.Random.value <= dmgodds)
        {
            int skillid = BattleMgr.Instance.GetLastSkillID();
            SkillDataInDB skilldata = SkillDataMgr.Instance.GetData(skillid);
            // When the types differ, nothing is reflected, but the base Affect still runs.
            if (damageType == skilldata.damageType)
            {
                int totalDmg = BattleMgr.Instance.GetLastSkillTotalDmgs();
                BattlePkm p = BattleMgr.Instance.GetLastSkillActioner();
                if (p != null)
                {
                    // For example, totalDmg 37 with dmgScale 0.5 gives 18.5, rounded up to 19. A
                    // user with 12 health takes 12.
                    int reflectDmg = Mathf.CeilToInt(totalDmg * dmgScale);
                    // A user at 0 health passes this test but is clamped to 0 and skipped below,
                    // which matches the > 0 test on the L path.
                    if (p.health >= 0)
                    {
                        reflectDmg = Mathf.Clamp(reflectDmg, 0, (int)p.health);
                        if (reflectDmg > 0)
                        {
                            // The skill name comes from this buff's hashId, not from the last
                            // skill's id.
                            BattleMsg.Log(string.Format(Localization.Get("k5049"), p.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), reflectDmg), null);
                            p.ChangeHealth(-reflectDmg);
                        }
                    }
                }
            }
        }
        base.Affect(callback);
    }

    public override void LAffect()
    {
        if (UnityEngine.Random.value <= dmgodds)
        {
            int skillid = LBattleMgr.Instance.lastSkillID;
            SkillDataInDB skilldata = SkillDataMgr.Instance.GetData(skillid);
            if (damageType != skilldata.damageType)
                return;
            int totalDmg = LBattleMgr.Instance.lastTotalDmgs;
            LBattlePkm p = RPCInBattle.Instance.GetLastSkillActioner();
            if (p != null)
            {
                int reflectDmg = Mathf.CeilToInt(totalDmg * dmgScale);
                if (p.health > 0)
                {
                    reflectDmg = Mathf.Clamp(reflectDmg, 0, (int)p.health);
                    if (reflectDmg > 0)
                    {
                        RPCInBattle.Instance.SyncBattleMsgLog2(string.Format(Localization.Get("k5049"), p.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), reflectDmg));
                        p.ChangeHP(-reflectDmg);
                    }
                }
            }
        }
    }
}
