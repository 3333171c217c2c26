/// <summary>
/// Adds power each round while forcing a skill. Affect asks the target's player to force the skill
/// with this buff's hashId, at the target's bag slot, for lifeTime - 1 rounds. Each Tick adds
/// addPower to a running total, and GetPower returns that total until End resets it to zero;
/// addPower 20 yields 20, 40, 60 over three Ticks. The L-prefixed methods do the same through
/// RPCInBattle, keyed by the target's playerId.
/// </summary>
public class Buff_ContinueAddPowerDonMove : BattleBuff
{
	public int addPower;

	private int curAddPowerTotal;

	public void Init(int addPower)
	{
		this.addPower = addPower;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		addPower = (rawBuff as Buff_ContinueAddPowerDonMove).addPower;
	}

	public override BattleBuff Create()
	{
		return new Buff_ContinueAddPowerDonMove();
	}

	public override void Affect(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		battlePkm.player.SetForceSkill(hashId, battlePkm.inBagIndex, lifeTime - 1, hashId);
		base.Affect(callback);
	}

	public override void Tick(System.Action callback)
	{
		curAddPowerTotal += addPower;
		base.Tick(callback);
	}

	public override void End(System.Action callback)
	{
		curAddPowerTotal = 0;
		base.End(callback);
	}

	public override int GetPower()
	{
		return curAddPowerTotal;
	}

	public override void LAffect()
	{
		LBattlePkm lBattlePkm = LTarget();
		MonoSingleton<RPCInBattle>.Instance.SetForceSkill(lBattlePkm.playerId, hashId, lBattlePkm.inBagIndex, lifeTime - 1, hashId);
	}

	public override void LTick()
	{
		base.LTick();
		curAddPowerTotal += addPower;
	}

	public override void LEnd()
	{
		curAddPowerTotal = 0;
	}
}
