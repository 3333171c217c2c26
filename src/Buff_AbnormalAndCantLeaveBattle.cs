/*
 * Applies an abnormal state with a chance and locks the target in battle. Init or OnCopyFrom fills
 * the state, round count, odds and skill id. Affect then rolls Random.value against abOdds and
 * sets the state if the target accepts it. It also clears switchAble, registers the target with
 * Buff_BattleGroundMgr for round rounds, and records skillid on the target's player. End restores
 * switchAble. The L-prefixed methods do the same on an LBattlePkm through SetSwitchAble, without
 * the ground manager registration.
 */
using UnityEngine;

public class Buff_AbnormalAndCantLeaveBattle : BattleBuff
{
	[SerializeField]
	private AbnormalState abnormalState;

	private int round;

	private int skillid;

	[SerializeField]
	private float abOdds = 1f;

	public override BattleBuff Create()
	{
		return new Buff_AbnormalAndCantLeaveBattle();
	}

	public void Init(AbnormalState abnormalState, int _round, float odds, int id)
	{
		this.abnormalState = abnormalState;
		round = _round;
		abOdds = odds;
		skillid = id;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		Buff_AbnormalAndCantLeaveBattle raw = rawBuff as Buff_AbnormalAndCantLeaveBattle;
		abnormalState = raw.abnormalState;
		round = raw.round;
		abOdds = raw.abOdds;
		skillid = raw.skillid;
	}

	public override void Affect(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		// Random.value lies in [0,1], so with odds of 1 the roll always passes. With abOdds 0.3 it
		// passes only when the roll is 0.3 or below.
		if (Random.value <= abOdds && battlePkm.CanToAbnormalState(abnormalState))
		{
			battlePkm.SetAbnormalState(abnormalState);
		}
		// The switch lock is applied whether or not the abnormal roll succeeded.
		battlePkm.switchAble = false;
		Debug.Log(skillid);
		Buff_BattleGroundMgr.Instance.AddCantLeave(battlePkm, round);
		battlePkm.player.leaveSKILLID = skillid;
		base.Affect(callback);
	}

	public override void Refresh(BattleBuff same)
	{
		base.Refresh(same);
		// The existing instance takes this buff's lifeTime and round and runs Affect again, so
		// both the roll and the lock are repeated there.
		Buff_AbnormalAndCantLeaveBattle sameBuff = (Buff_AbnormalAndCantLeaveBattle)same;
		sameBuff.lifeTime = lifeTime;
		sameBuff.round = round;
		sameBuff.Affect(null);
	}

	public override void End(System.Action callback)
	{
		Target().switchAble = true;
		base.End(callback);
	}

	public override void LAffect()
	{
		LBattlePkm lBattlePkm = LTarget();
		if (Random.value <= abOdds && lBattlePkm != null && lBattlePkm.CanToAbnormalState(abnormalState))
		{
			lBattlePkm.SetAbnormalState(abnormalState);
		}
		LTarget().SetSwitchAble(false);
		base.LAffect();
	}

	public override void LEnd()
	{
		LTarget().SetSwitchAble(true);
		base.LEnd();
	}

	public override void LRefresh(BattleBuff same)
	{
		base.LRefresh(same);
		// Same as Refresh: the existing instance gets the new lifetime and round, then reruns the
		// roll and the lock.
		Buff_AbnormalAndCantLeaveBattle sameBuff = (Buff_AbnormalAndCantLeaveBattle)same;
		sameBuff.lifeTime = lifeTime;
		sameBuff.round = round;
		sameBuff.LAffect();
	}
}
