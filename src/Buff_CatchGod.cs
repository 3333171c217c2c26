/*
 * Decides whether the capture button is on in GodMonster battles. On each Tick, when the target's
 * hashId equals the checked value, the player of the first pkm from GetAllPkms(true) gets
 * canCatchBtn. It is set true if the target's health is at or below percent of its max health, and
 * false otherwise. End turns the button off under the same conditions.
 */
using UnityEngine;

public class Buff_CatchGod : BattleBuff
{
	[SerializeField]
	private float percent = 0.1f;

	public void Init(float percent)
	{
		this.percent = percent;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		Buff_CatchGod raw = rawBuff as Buff_CatchGod;
		percent = raw.percent;
	}

	public override BattleBuff Create()
	{
		return new Buff_CatchGod();
	}

	public override void Tick(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		if (battlePkm != null && MonoSingleton<BattleMgr>.Instance.mode == BattleMode.GodMonster && battlePkm.hashId == 10128)
		{
			// With the default percent 0.1 and maxHealth 500, health of 50 or less enables
			// capture.
			if (battlePkm.health <= (HideValue)(battlePkm.maxHealth * percent))
			{
				Debug.Log("血够少了");
				BattlePkm.GetAllPkms(true)[0].player.canCatchBtn = true;
			}
			else
			{
				Debug.Log("血不够少");
				BattlePkm.GetAllPkms(true)[0].player.canCatchBtn = false;
			}
		}
		base.Tick(callback);
	}

	public override void End(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		if (battlePkm != null && MonoSingleton<BattleMgr>.Instance.mode == BattleMode.GodMonster && battlePkm.hashId == 10128)
		{
			BattlePkm.GetAllPkms(true)[0].player.canCatchBtn = false;
		}
		base.End(callback);
	}
}
