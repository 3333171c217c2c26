/*
 * Adds rank changes to two pkm at once. Affect adds modifyRanks to the buff's target and
 * RightPkmRanks to the pkm returned by GetOneDmgTargets. If either is missing, nothing changes and
 * lifeTime is zeroed so the buff ends. OnCopyFrom clones both rank sets, so a copy does not share
 * them with its source.
 */
using UnityEngine;

public class Buff_RanksModifierSS : BattleBuff
{
	public ModifyRanks modifyRanks = new ModifyRanks();

	public ModifyRanks RightPkmRanks = new ModifyRanks();

	public override BattleBuff Create()
	{
		return new Buff_RanksModifierSS();
	}

	public void Init(ModifyRanks modifyRanks, ModifyRanks RightPkmRanks)
	{
		this.modifyRanks = modifyRanks;
		this.RightPkmRanks = RightPkmRanks;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		modifyRanks = (rawBuff as Buff_RanksModifierSS).modifyRanks.Clone();
		RightPkmRanks = (rawBuff as Buff_RanksModifierSS).RightPkmRanks.Clone();
	}

	public override void Affect(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		BattlePkm hitPkm = MonoSingleton<BattleMgr>.Instance.GetOneDmgTargets();
		// Both rank changes are applied together or not at all.
		if (battlePkm == null || hitPkm == null)
		{
			lifeTime = 0;
			if (hitPkm == null)
			{
				Debug.LogWarning("对方精灵为：" + hitPkm);
			}
		}
		else
		{
			battlePkm.ModifyRanksAddValue(modifyRanks);
			hitPkm.ModifyRanksAddValue(RightPkmRanks);
		}
		base.Affect(callback);
	}

	public override void LAffect()
	{
		LBattlePkm lBattlePkm = LTarget();
		LBattlePkm hitPkm = MonoSingleton<LBattleMgr>.Instance.GetOneDmgTargets();
		// The L path ends the buff the same way when either pkm is missing, without logging.
		if (lBattlePkm == null || hitPkm == null)
		{
			lifeTime = 0;
		}
		else
		{
			lBattlePkm.ModifyRanksAddValue(modifyRanks);
			hitPkm.ModifyRanksAddValue(RightPkmRanks);
		}
	}
}
