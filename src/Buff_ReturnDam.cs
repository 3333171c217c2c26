/*
 * Reflects a share of the last skill's total damage back onto the creature that used it. It logs a
 * localized message with that creature's name, the skill name for hashId and the amount. Affect
 * uses BattleMgr for the local battle, and LAffect uses LBattleMgr and RPCInBattle for the online
 * battle.
 */
using UnityEngine;

/// <summary>
/// Buff Action 反弹伤害
/// </summary>
public class Buff_ReturnDam : BattleBuff
{
    public float dmgScale = 1;

    public Buff_ReturnDam() { }

    public override BattleBuff Create()
    {
        return new Buff_ReturnDam();
    }

    public void Init(float dmgScale)
    {
        this.dmgScale = dmgScale;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        this.dmgScale = (rawBuff as Buff_ReturnDam).dmgScale;
    }

    public override void Affect(System.Action callback)
    {
        int totalDmg = MonoSingleton<BattleMgr>.Instance.GetLastSkillTotalDmgs();
        BattlePkm actioner = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner();
        if (actioner != null)
        {
            // Rounded up: 45 damage with dmgScale 0.5 gives 23. The local clamp to current HP lets
            // the actioner reach 0.
            int reflectDmg = Mathf.CeilToInt(totalDmg * dmgScale);
            if (actioner.health > 0)
            {
                reflectDmg = Mathf.Clamp(reflectDmg, 0, (int)actioner.health);
                if (reflectDmg > 0)
                {
                    BattleMsg.Log(string.Format(Localization.Get("k5049"), actioner.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), reflectDmg));
                    actioner.ChangeHealth(-reflectDmg);
                }
            }
        }
        base.Affect(callback);
    }

    public override void LAffect()
    {
        int totalDmg = MonoSingleton<LBattleMgr>.Instance.lastTotalDmgs;
        LBattlePkm actioner = MonoSingleton<RPCInBattle>.Instance.GetLastSkillActioner();
        if (actioner != null)
        {
            int reflectDmg = Mathf.CeilToInt(totalDmg * dmgScale);
            // The online battle keeps the actioner at 1 HP or more: damage is clamped to health
            // minus 1 and skipped at 1 HP or less.
            if (actioner.health - 1 > 0)
            {
                reflectDmg = Mathf.Clamp(reflectDmg, 0, (int)actioner.health - 1);
                if (reflectDmg > 0)
                {
                    MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format(Localization.Get("k5049"), actioner.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), reflectDmg));
                    actioner.ChangeHP(-reflectDmg);
                }
            }
        }
    }
}
