/*
 * Counts affectRound down on each Tick. On the Tick where it reaches zero, the target's
 * SmallSkillCount is incremented and skillPhyInvincible is set. Once it goes negative, lifeTime is
 * zeroed so the buff ends, and End clears skillPhyInvincible. The L path differs: LAffect
 * increments SmallSkillCount immediately, the zero round sets invincibility instead, and LEnd
 * clears invincibility and skilllapse.
 */
using UnityEngine;

public class Buff_FailureToUse : BattleBuff
{
	public ModifyRanks modifyRanks = new ModifyRanks();

	public int affectRound = 1;

	public void Init(int affectRound)
	{
		this.affectRound = affectRound;
	}

	public override BattleBuff Create()
	{
		return new Buff_FailureToUse();
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		Buff_FailureToUse raw = rawBuff as Buff_FailureToUse;
		affectRound = raw.affectRound;
	}

	public override void Affect(System.Action callback)
	{
		base.Affect(callback);
	}

	public override void Tick(System.Action callback)
	{
		affectRound--;
		// With affectRound 1, the first Tick triggers the effect and the second, at -1, ends the
		// buff.
		if (affectRound == 0)
		{
			BattlePkm battlePkm = Target();
			battlePkm.SmallSkillCount++;
			battlePkm.skillPhyInvincible = true;
		}
		if (affectRound < 0)
		{
			lifeTime = 0;
		}
		base.Tick(callback);
	}

	public override void End(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		battlePkm.skillPhyInvincible = false;
		if (affectRound < 0)
		{
			lifeTime = 0;
		}
		base.End(callback);
	}

	public override void LAffect()
	{
		LBattlePkm lBattlePkm = LTarget();
		// The count is raised at application time here, not on the zero round as in Tick.
		lBattlePkm.SmallSkillCount++;
		base.LAffect();
	}

	public override void LTick()
	{
		affectRound--;
		if (affectRound == 0)
		{
			LBattlePkm lBattlePkm = LTarget();
			lBattlePkm.invincibility = true;
		}
		if (affectRound < 0)
		{
			lifeTime = 0;
		}
		base.LTick();
	}

	public override void LEnd()
	{
		LBattlePkm lBattlePkm = LTarget();
		lBattlePkm.invincibility = false;
		lBattlePkm.skilllapse = false;
		if (affectRound < 0)
		{
			lifeTime = 0;
		}
	}
}
