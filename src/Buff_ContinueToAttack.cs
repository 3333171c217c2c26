/*
 * Delays a hit. Affect records the last skill's total damage, capped at the target's health, along
 * with the bag index, player id and side of the skill's user. Tick counts affectRound down, and
 * when it reaches zero while that user is still alive it logs the hit and applies damage
 * recomputed by BattleDataMgr.CaculateDamage. Once affectRound goes negative, lifeTime is zeroed
 * so the buff ends. The L path instead subtracts the stored mDmg straight from health.
 */
using UnityEngine;

public class Buff_ContinueToAttack : BattleBuff
{
	private int mDmg;

	private int mCurrentHp;

	private int bagIndex;

	private int mPlayerId;

	private bool mTeamLeft;

	public int affectRound = 1;

	public void Init(int iRound)
	{
		affectRound = iRound;
	}

	public override BattleBuff Create()
	{
		return new Buff_ContinueToAttack();
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		Buff_ContinueToAttack raw = rawBuff as Buff_ContinueToAttack;
		affectRound = raw.affectRound;
		mDmg = raw.mDmg;
		mCurrentHp = raw.mCurrentHp;
	}

	public override void Affect(System.Action callback)
	{
		int lastSkillTotalDmgs = MonoSingleton<BattleMgr>.Instance.GetLastSkillTotalDmgs();
		bagIndex = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner().inBagIndex;
		mPlayerId = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner().playerId;
		mTeamLeft = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner().teamLeft;
		BattlePkm battlePkm = Target();
		if (battlePkm != null)
		{
			// Clamping to current health means a record of 300 damage against 120 health stores
			// 120. At zero health, mDmg keeps its previous value.
			int dmg = Mathf.CeilToInt(lastSkillTotalDmgs);
			if (battlePkm.health > 0)
			{
				dmg = Mathf.Clamp(dmg, 0, (int)battlePkm.health);
				mDmg = dmg;
			}
		}
		base.Affect(callback);
	}

	public override void Tick(System.Action callback)
	{
		affectRound--;
		// With affectRound 1, the first Tick brings it to 0 and strikes; the second makes it -1
		// and ends the buff.
		if (affectRound == 0 && BattlePkm.GetPkmInTeam(mPlayerId, mTeamLeft, bagIndex).health > 0)
		{
			BattleDataMgr.Instance.sjWait = true;
			BattlePkm battlePkm = Target();
			SkillDataInDB data = SkillDataMgr.Instance.GetData(hashId);
			// mDmg only gates the hit and fills the log; the damage actually applied comes from
			// CaculateDamage.
			if (mDmg > 0)
			{
				BattleMsg.Log(string.Format(Localization.Get("k5049"), battlePkm.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), mDmg));
				DmgInfo dmgInfo = BattleDataMgr.CaculateDamage(BattlePkm.GetPkmInTeam(mPlayerId, mTeamLeft, bagIndex), data, battlePkm);
				battlePkm.ApplyDamage(dmgInfo);
			}
		}
		if (affectRound < 0)
		{
			lifeTime = 0;
		}
		base.Tick(callback);
	}

	public override void End(System.Action callback)
	{
		lifeTime = 0;
		mDmg = 0;
		base.End(callback);
	}

	public override void LAffect()
	{
		int lastTotalDmgs = MonoSingleton<LBattleMgr>.Instance.lastTotalDmgs;
		LBattlePkm lBattlePkm = LTarget();
		if (lBattlePkm != null)
		{
			int dmg = Mathf.CeilToInt(lastTotalDmgs);
			if (lBattlePkm.health > 0)
			{
				dmg = Mathf.Clamp(dmg, 0, (int)lBattlePkm.health);
				mDmg = dmg;
			}
		}
		base.LAffect();
	}

	public override void LTick()
	{
		affectRound--;
		// The lookup uses the buff's own playerId, teamLeft and inBagIndex, not the fields that
		// Affect fills on the other path.
		if (affectRound == 0 && MonoSingleton<LBattleMgr>.Instance.GetPkmInTeam(playerId, teamLeft, inBagIndex).health > 0)
		{
			BattleDataMgr.Instance.sjWait = true;
			LBattlePkm lBattlePkm = LTarget();
			if (mDmg > 0)
			{
				BattleMsg.Log(string.Format(Localization.Get("k5049"), lBattlePkm.pkmName, SkillDataMgr.Instance.GetData(hashId).GetName(), mDmg));
				// Here the stored, clamped mDmg is applied directly, so 120 recorded against 150
				// health leaves 30.
				lBattlePkm.SetHealth((int)(lBattlePkm.health - (HideValue)mDmg));
			}
		}
		if (affectRound < 0)
		{
			lifeTime = 0;
		}
		base.LTick();
	}

	public override void LEnd()
	{
		mDmg = 0;
		lifeTime = 0;
		base.LEnd();
	}
}
