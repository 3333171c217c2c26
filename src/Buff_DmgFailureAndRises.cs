/*
 * Makes the target immune for the turn and heals it unless its skill has lapsed. Affect increments
 * SkillCount. If skilllapse is false, it sets invincibility and restores maxHealth times
 * recoveryHpProportion when health is above zero and below max; otherwise it logs the failure.
 * Tick zeroes lifeTime so the buff ends after one round, and End clears both invincibility and
 * skilllapse. The L-prefixed methods mirror this through ChangeHP but log nothing on failure.
 */
using UnityEngine;

public class Buff_DmgFailureAndRises : BattleBuff
{
	public float recoveryHpProportion = 1f;

	public void Init(float getHpProportion)
	{
		recoveryHpProportion = getHpProportion;
	}

	public override BattleBuff Create()
	{
		return new Buff_DmgFailureAndRises();
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		Buff_DmgFailureAndRises raw = rawBuff as Buff_DmgFailureAndRises;
		recoveryHpProportion = raw.recoveryHpProportion;
	}

	public override void Affect(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		battlePkm.SkillCount++;
		if (!battlePkm.skilllapse)
		{
			battlePkm.invincibility = true;
			BattleMsg.Log(string.Format("{0}精灵本回合使用技能{1}免疫伤害", battlePkm.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName()));
			// Only a living, damaged target is healed. With maxHealth 200 and proportion 0.25, 50
			// is passed to ChangeHealth, and the int cast drops any fraction.
			if (battlePkm.health > 0 && battlePkm.health < battlePkm.maxHealth)
			{
				battlePkm.ChangeHealth((int)(battlePkm.maxHealth * recoveryHpProportion));
			}
		}
		else
		{
			BattleMsg.Log(string.Format("{0}精灵本回合使用技能{1}失敗", battlePkm.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName()));
		}
		base.Affect(callback);
	}

	public override void LAffect()
	{
		LBattlePkm lBattlePkm = LTarget();
		lBattlePkm.SkillCount++;
		if (!lBattlePkm.skilllapse)
		{
			lBattlePkm.invincibility = true;
			BattleMsg.Log(string.Format("{0}精灵本回合使用技能{1}免疫伤害", lBattlePkm.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName()));
			if (lBattlePkm.health > 0 && lBattlePkm.health < lBattlePkm.maxHealth)
			{
				lBattlePkm.ChangeHP((int)(lBattlePkm.maxHealth * recoveryHpProportion));
			}
		}
		base.LAffect();
	}

	public override void Tick(System.Action callback)
	{
		// The buff lasts only until its first Tick.
		lifeTime = 0;
		base.Tick(callback);
	}

	public override void LTick()
	{
		lifeTime = 0;
		base.LTick();
	}

	public override void End(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		battlePkm.invincibility = false;
		// skilllapse is cleared along with invincibility, so the flag does not carry into later
		// turns.
		battlePkm.skilllapse = false;
		base.End(callback);
	}

	public override void LEnd()
	{
		LBattlePkm lBattlePkm = LTarget();
		lBattlePkm.invincibility = false;
		lBattlePkm.skilllapse = false;
		base.LEnd();
	}
}
