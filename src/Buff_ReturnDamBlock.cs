/*
 * Reflects part of the last skill's damage back at the skill's user. Affect scales the last total
 * damage by dmgScale and by the two GetBADS factors for the user's two attributes. It deals that
 * damage only while the user would keep at least one health point. LAffect does the same through
 * LBattleMgr and RPCInBattle but applies dmgScale alone. dmgBlock is not read here.
 */
using UnityEngine;

public class Buff_ReturnDamBlock : BattleBuff
{
	public float dmgScale = 1f;

	public float dmgBlock = 1f;

	public override BattleBuff Create()
	{
		return new Buff_ReturnDamBlock();
	}

	public void Init(float dmgScale)
	{
		this.dmgScale = dmgScale;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		dmgScale = (rawBuff as Buff_ReturnDamBlock).dmgScale;
	}

	public override void Affect(System.Action callback)
	{
		int totalDmg = MonoSingleton<BattleMgr>.Instance.GetLastSkillTotalDmgs();
		BattlePkm lastSkillActioner = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner();
		if (lastSkillActioner != null)
		{
			float bADS = BattleDataMgr.Instance.GetBADS(BattleAdditionType.EDC, lastSkillActioner.attribute);
			float bADS2 = BattleDataMgr.Instance.GetBADS(BattleAdditionType.EDC, lastSkillActioner.attribute2);
			// 10 damage with dmgScale 1 and both factors 1 gives ceil(10/0.6)=ceil(16.67)=17.
			int reflectDmg = Mathf.CeilToInt(totalDmg / 0.6f * dmgScale * bADS * bADS2);
			// A user at 1 health takes nothing; otherwise damage is capped at health - 1, so at 10
			// health a reflect of 17 becomes 9.
			if (lastSkillActioner.health - 1 > 0)
			{
				reflectDmg = Mathf.Clamp(reflectDmg, 0, (int)(lastSkillActioner.health - 1));
				if (reflectDmg > 0)
				{
					BattleMsg.Log(string.Format(Localization.Get("k5049"), lastSkillActioner.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), reflectDmg));
					lastSkillActioner.ChangeHealth(-reflectDmg);
				}
			}
		}
		base.Affect(callback);
	}

	public override void LAffect()
	{
		int lastTotalDmgs = MonoSingleton<LBattleMgr>.Instance.lastTotalDmgs;
		LBattlePkm lastSkillActioner = MonoSingleton<RPCInBattle>.Instance.GetLastSkillActioner();
		if (lastSkillActioner != null)
		{
			// This path skips the division by 0.6 and the attribute factors, so 10 damage at
			// dmgScale 1 reflects 10.
			int reflectDmg = Mathf.CeilToInt(lastTotalDmgs * dmgScale);
			if (lastSkillActioner.health - 1 > 0)
			{
				reflectDmg = Mathf.Clamp(reflectDmg, 0, (int)(lastSkillActioner.health - 1));
				if (reflectDmg > 0)
				{
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format(Localization.Get("k5049"), lastSkillActioner.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), reflectDmg));
					lastSkillActioner.ChangeHP(-reflectDmg);
				}
			}
		}
	}
}
