/// <summary>
/// Keeps the target from switching out. Affect clears switchAble, registers the target with
/// Buff_BattleGroundMgr for round rounds and records skillID on the owning player; End sets
/// switchAble back. Refresh and LRefresh copy lifeTime and round onto the existing buff and run its
/// Affect again. The L-prefixed methods only toggle switch ability on an LBattlePkm and make no
/// base-class calls.
/// </summary>
public class Buff_CantLeaveBattle : BattleBuff
{
	public int round;

	public int skillID;

	public void Init(int round, int skillid)
	{
		this.round = round;
		skillID = skillid;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		round = (rawBuff as Buff_CantLeaveBattle).round;
		skillID = (rawBuff as Buff_CantLeaveBattle).skillID;
	}

	public override BattleBuff Create()
	{
		return new Buff_CantLeaveBattle();
	}

	public override void Affect(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		// With no target the lock is skipped, but the base Affect still runs with the callback.
		if (battlePkm != null)
		{
			battlePkm.switchAble = false;
			Buff_BattleGroundMgr.Instance.AddCantLeave(battlePkm, round);
			battlePkm.player.leaveSKILLID = skillID;
		}
		base.Affect(callback);
	}

	public override void Refresh(BattleBuff same)
	{
		// Refresh does not call base.Refresh; it only updates the existing instance and reapplies
		// it.
		Buff_CantLeaveBattle sameBuff = (Buff_CantLeaveBattle)same;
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
		if (lBattlePkm != null)
		{
			lBattlePkm.SetSwitchAble(false);
		}
	}

	public override void LEnd()
	{
		LTarget().SetSwitchAble(true);
	}

	public override void LRefresh(BattleBuff same)
	{
		Buff_CantLeaveBattle sameBuff = (Buff_CantLeaveBattle)same;
		sameBuff.lifeTime = lifeTime;
		sameBuff.round = round;
		sameBuff.LAffect();
	}
}
