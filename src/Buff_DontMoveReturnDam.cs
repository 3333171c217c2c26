/*
 * Stores damage and returns it later. Every Affect adds the last skill's total damage to totalDmg,
 * and every Tick keeps the target from acting. End lets the target act again and deals totalDmg
 * times dmgScale, rounded up, to the first pkm on the opposite side. Against a target that
 * PokemonMgr.IsGod accepts, that amount is cut to 80 percent, rounded down. The L-prefixed methods
 * mirror this through LBattleMgr and send the message over RPCInBattle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Buff_DontMoveReturnDam : BattleBuff
{
	private int totalDmg;

	public float dmgScale = 1f;

	public void Init(float dmgScale)
	{
		this.dmgScale = dmgScale;
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
		dmgScale = (rawBuff as Buff_DontMoveReturnDam).dmgScale;
	}

	public override BattleBuff Create()
	{
		return new Buff_DontMoveReturnDam();
	}

	public override void Affect(System.Action callback)
	{
		// totalDmg accumulates across Affect calls, and nothing in this class resets it.
		totalDmg += MonoSingleton<BattleMgr>.Instance.GetLastSkillTotalDmgs();
		base.Affect(callback);
	}

	public override void Tick(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		if (battlePkm != null)
		{
			battlePkm.actionAble = false;
		}
		base.Tick(callback);
	}

	public override void End(System.Action callback)
	{
		BattlePkm battlePkm = Target();
		if (battlePkm != null)
		{
			battlePkm.actionAble = true;
			List<BattlePkm> allPkms = BattlePkm.GetAllPkms(!battlePkm.teamLeft);
			// With no opponent on the other side, only the action lock is lifted and no damage is
			// returned.
			if (allPkms.Count > 0)
			{
				string name = SkillDataMgr.Instance.GetData(hashId).GetName();
				string msg = string.Format(Localization.Get("k900017"), name, allPkms[0].pkmName);
				BattleMsg.Log(battlePkm.teamLeft, msg);
				// totalDmg 45 with dmgScale 1.5 gives ceil(67.5)=68; against a god target that
				// becomes floor(68*0.8)=floor(54.4)=54.
				int returnDmg = Mathf.CeilToInt(totalDmg * dmgScale);
				if (PokemonMgr.IsGod(allPkms[0].hashId))
				{
					returnDmg = Mathf.FloorToInt(returnDmg * 0.8f);
				}
				allPkms[0].ChangeHealth(-returnDmg);
			}
		}
		base.End(callback);
	}

	public override void LAffect()
	{
		totalDmg += MonoSingleton<LBattleMgr>.Instance.lastTotalDmgs;
	}

	public override void LTick()
	{
		base.LTick();
		LBattlePkm battlePkm = LTarget();
		if (battlePkm != null)
		{
			battlePkm.SetActionAble(false);
		}
	}

	public override void LEnd()
	{
		LBattlePkm battlePkm = LTarget();
		if (battlePkm != null)
		{
			battlePkm.SetActionAble(true);
			List<LBattlePkm> pkmsInTeam = MonoSingleton<LBattleMgr>.Instance.GetPkmsInTeam2(!battlePkm.teamLeft);
			if (pkmsInTeam.Count > 0)
			{
				string name = SkillDataMgr.Instance.GetData(hashId).GetName();
				string msg = string.Format(Localization.Get("k900017"), name, pkmsInTeam[0].pkmName);
				MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(msg);
				int returnDmg = Mathf.CeilToInt(totalDmg * dmgScale);
				if (PokemonMgr.IsGod(pkmsInTeam[0].hashId))
				{
					returnDmg = Mathf.FloorToInt(returnDmg * 0.8f);
				}
				// The amount is negated so ChangeHP lowers health, as on the non-L path.
				pkmsInTeam[0].ChangeHP(-returnDmg);
			}
		}
	}
}
