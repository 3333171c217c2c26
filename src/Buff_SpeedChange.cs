/*
 * Changes speed ranks with stacking. Affect records the target's current SPE rank in bSpe, adds
 * modifyRanks and stores its SPE change in addedSpe. When another copy lands, Overlap raises the
 * stack count, extends the existing buff's lifeTime by scRound, sets overSpeed to stackCount times
 * the SPE change and reapplies it. For the hashId checked in Tick, the Tick that sees lifeTime 1
 * removes addedSpe for a single stack and otherwise overSpeed. The L-prefixed methods repeat this
 * on an LBattlePkm.
 */
using System.Collections.Generic;
using UnityEngine;

public class Buff_SpeedChange : BattleBuff
{
	private int scRound;

	private int bSpe;

	private int addedSpe;

	private int overSpeed;

	public bool mExistence;

	private List<UIPkmInBag> bagList;

	public ModifyRanks modifyRanks = new ModifyRanks();

	/// <summary>
	/// A fresh buff counts as one stack; Overlap sets the count one higher than the existing
	/// instance's.
	/// </summary>
	private int stackCount = 1;

	public override BattleBuff Create()
	{
		return new Buff_SpeedChange();
	}

	public void Init(ModifyRanks modifyRanks, int round)
	{
		this.modifyRanks = modifyRanks;
		scRound = round;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		modifyRanks = (rawBuff as Buff_SpeedChange).modifyRanks.Clone();
		scRound = (rawBuff as Buff_SpeedChange).scRound;
	}

	public override void Affect(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		if (battlePkm == null)
		{
			lifeTime = 0;
		}
		else
		{
			bSpe = battlePkm.GetModifyRanks().SPE;
			battlePkm.ModifyRanksAddValue(modifyRanks);
			addedSpe = modifyRanks.SPE;
		}
		base.Affect(callback);
	}

	public override void Tick(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		if (hashId == 1222)
		{
			// Only the Tick that sees lifeTime 1 undoes the speed; earlier Ticks just set
			// mExistence.
			if (lifeTime - 1 == 0)
			{
				if (stackCount == 1)
				{
					battlePkm.GetModifyRanks().SPE -= addedSpe;
				}
				else if (overSpeed < battlePkm.GetModifyRanks().SPE && stackCount > 1)
				{
					battlePkm.GetModifyRanks().SPE -= overSpeed;
				}
				else if (battlePkm.GetModifyRanks().SPE >= overSpeed)
				{
					battlePkm.GetModifyRanks().SPE -= overSpeed;
					overSpeed = 0;
				}
			}
			else
			{
				mExistence = true;
			}
		}
		base.Tick(callback);
	}

	public override void Overlap(BattleBuff same)
	{
		stackCount = ((Buff_SpeedChange)same).stackCount + 1;
		// A second application with modifyRanks.SPE 1 gives stackCount 2 and overSpeed 2.
		overSpeed = stackCount * modifyRanks.SPE;
		Buff_SpeedChange sameBuff = (Buff_SpeedChange)same;
		// Each overlap adds scRound to the remaining lifetime, so 3 rounds left plus scRound 2
		// becomes 5.
		sameBuff.lifeTime += scRound;
		sameBuff.scRound = scRound;
		sameBuff.overSpeed = overSpeed;
		sameBuff.stackCount = stackCount;
		// Affect is called again so the existing instance applies its ranks once more and saves
		// bSpe and addedSpe again.
		sameBuff.Affect(null);
		base.Overlap(same);
	}

	public override void LAffect()
	{
		LBattlePkm battlePkm = LTarget();
		if (battlePkm == null)
		{
			lifeTime = 0;
		}
		else
		{
			bSpe = battlePkm.GetModifyRanks().SPE;
			battlePkm.ModifyRanksAddValue(modifyRanks);
			addedSpe = modifyRanks.SPE;
		}
	}

	public override void LTick()
	{
		LBattlePkm battlePkm = LTarget();
		if (hashId == 1222)
		{
			if (lifeTime - 1 == 0)
			{
				if (stackCount == 1)
				{
					battlePkm.GetModifyRanks().SPE -= addedSpe;
				}
				else if (overSpeed < battlePkm.GetModifyRanks().SPE && stackCount > 1)
				{
					battlePkm.GetModifyRanks().SPE -= overSpeed;
				}
				else if (battlePkm.GetModifyRanks().SPE >= overSpeed)
				{
					battlePkm.GetModifyRanks().SPE -= overSpeed;
					overSpeed = 0;
				}
			}
			else
			{
				mExistence = true;
			}
		}
		base.LTick();
	}

	public override void LOverlap(BattleBuff same)
	{
		// Same stacking as Overlap: the count rises by one and overSpeed is recomputed from it
		// before the existing buff reapplies.
		stackCount = ((Buff_SpeedChange)same).stackCount + 1;
		overSpeed = stackCount * modifyRanks.SPE;
		Buff_SpeedChange sameBuff = (Buff_SpeedChange)same;
		sameBuff.lifeTime += scRound;
		sameBuff.scRound = scRound;
		sameBuff.overSpeed = overSpeed;
		sameBuff.stackCount = stackCount;
		sameBuff.LAffect();
		base.LOverlap(same);
	}
}
