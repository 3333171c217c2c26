/*
 * Forces the target of a skill to switch out. Affect gathers the target, its side, its player's
 * mode and the battle mode; unless the skill user's skill has lapsed, ConfirmNextAction decides
 * the result. For an NPC player with more than one owned pkm and a user at least as fast as the
 * target, GetAppearancePkm picks a replacement and BattleMgr's last action becomes a switch;
 * otherwise a message is logged. Tick clears the user's skilllapse flag and drops the list once
 * lifeTime is negative. The L-prefixed methods follow the same path through LBattleMgr and
 * RPCInBattle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Buff_ForceSwitchPkm : BattleBuff
{
	private BattlePkm m_Target;

	private bool m_Teamleft;

	private BattlePkm m_Self;

	private int m_SelfPlayerId;

	private int m_SelfPkmIndex;

	private PlayerMode m_PlayerMode;

	private BattleMode m_BattleMode;

	private BattlePlayer m_BattlePlayer;

	/// <summary>
	/// Persists between calls: if no entry is out of the bag, the index from the previous pick is
	/// reused.
	/// </summary>
	private int m_LastSwitchIndex;

	private List<BattlePkm> m_TargetPkmList = new List<BattlePkm>();

	private LBattlePkm m_LTarget;

	private LBattlePkm m_LSelf;

	private List<LBattlePkm> m_LTargetPkmList = new List<LBattlePkm>();

	public override BattleBuff Create()
	{
		return new Buff_ForceSwitchPkm();
	}

	public override void OnCopyFrom(BattleBuff rawBuff)
	{
		base.OnCopyFrom(rawBuff);
	}

	public override void Affect(System.Action callback)
	{
		m_Target = Target();
		m_Teamleft = m_Target.teamLeft;
		m_SelfPkmIndex = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner().inBagIndex;
		m_PlayerMode = MonoSingleton<BattleMgr>.Instance.GetPlayer(m_Teamleft, m_Target.playerId).mode;
		m_BattleMode = MonoSingleton<BattleMgr>.Instance.mode;
		// The use counter rises even when the skill has lapsed.
		SkillMissHitDeal.Instance.skillUseNum++;
		m_BattlePlayer = MonoSingleton<BattleMgr>.Instance.GetPlayer(m_Teamleft, m_Target.playerId);
		m_Self = BattlePkm.GetPkmInTeam(m_SelfPlayerId, !m_Teamleft, m_SelfPkmIndex);
		if (!m_Self.skilllapse)
		{
			ConfirmNextAction(m_PlayerMode, m_BattleMode);
		}
		else
		{
			BattleMsg.Log(string.Format("使用技能{0}失敗", SkillDataMgr.Instance.GetData(hashId).GetName()));
		}
		base.Affect(callback);
	}

	private void ConfirmNextAction(PlayerMode mode, BattleMode battleMode)
	{
		// A fresh copy of the owned list is taken on every call.
		m_TargetPkmList = new List<BattlePkm>(m_BattlePlayer.GetOwned());
		switch (mode)
		{
		case PlayerMode.NPC:
		{
			BattlePkm switchIn = null;
			// With one or zero owned pkm there is nobody to switch in, so only the message is
			// logged.
			if (m_TargetPkmList.Count <= 1)
			{
				BattleMsg.Log("[6dd5d4]" + Localization.Get("k5081") + "[-]");
			}
			else
			{
				switchIn = GetAppearancePkm(m_TargetPkmList);
				// Speed ties favour the skill user.
				if (m_Self.speed >= m_Target.speed)
				{
					if (switchIn != null)
					{
						MonoSingleton<BattleMgr>.Instance.ChangeLastAction(MainAction.Switch, m_Target, switchIn);
					}
					else if (switchIn == null)
					{
						Debug.LogWarning("[Error] 没有可以出场的精灵");
					}
				}
				else if (m_Self.speed < m_Target.speed)
				{
					BattleMsg.Log("[6dd5d4]" + Localization.Get("k5081") + "[-]");
				}
			}
			break;
		}
		// AI players never get a forced switch: GodMonster battles only log the message, and other
		// battle modes do nothing. Player modes other than NPC and AI also do nothing.
		case PlayerMode.AI:
			if (battleMode == BattleMode.GodMonster)
			{
				BattleMsg.Log("[6dd5d4]" + Localization.Get("k5081") + "[-]");
			}
			break;
		}
	}

	public BattlePkm GetAppearancePkm(List<BattlePkm> targetPkmList)
	{
		// Picks the slot after the last entry that is out of the bag, wrapping to 0. With four
		// entries and slot 1 out, the index becomes 2; with slot 3 out, it wraps to 0. If several
		// entries are out, the last one decides.
		for (int i = 0; i < targetPkmList.Count; i++)
		{
			if (!targetPkmList[i].inBag)
			{
				m_LastSwitchIndex = i + 1;
				if (m_LastSwitchIndex >= targetPkmList.Count)
				{
					m_LastSwitchIndex = 0;
				}
			}
		}
		// The candidate is returned only if it is alive and in the bag; otherwise the result is
		// null, and the caller logs a warning.
		if (!targetPkmList[m_LastSwitchIndex].deaded && targetPkmList[m_LastSwitchIndex].inBag)
		{
			return targetPkmList[m_LastSwitchIndex];
		}
		return null;
	}

	public override void Tick(System.Action callback)
	{
		if (lifeTime < 0)
		{
			// The user's lapse flag is cleared only after lifeTime has dropped below zero,
			// together with releasing the list.
			m_Self.skilllapse = false;
			m_TargetPkmList.Clear();
			m_TargetPkmList = null;
		}
		base.Tick(callback);
	}

	public override void End(System.Action callback)
	{
		base.End(callback);
	}

	public override void LAffect()
	{
		m_LTarget = LTarget();
		m_Teamleft = m_LTarget.teamLeft;
		SkillMissHitDeal.Instance.skillUseNum++;
		m_LSelf = MonoSingleton<RPCInBattle>.Instance.GetLastSkillActioner();
		if (!m_LSelf.skilllapse)
		{
			LConfirmNextAction();
		}
		else
		{
			BattleMsg.Log(string.Format("使用技能失敗"));
		}
		base.LAffect();
	}

	private void LConfirmNextAction()
	{
		// Unlike ConfirmNextAction, this lists the pkm in the bag of the target's player and
		// ignores player and battle modes.
		m_LTargetPkmList = MonoSingleton<LBattleMgr>.Instance.GetPkmsInBag(m_LTarget.playerId);
		LBattlePkm switchIn = null;
		if (m_LTargetPkmList.Count <= 1)
		{
			BattleMsg.Log("[6dd5d4]" + Localization.Get("k5081") + "[-]");
			return;
		}
		switchIn = LGetAppearancePkm(m_LTargetPkmList);
		if (m_LSelf.speed >= m_LTarget.speed)
		{
			if (switchIn != null)
			{
				MonoSingleton<RPCInBattle>.Instance.LChangeLastAction(MainAction.Switch, m_LTarget, switchIn);
			}
			else if (switchIn == null)
			{
				Debug.LogWarning("[Error] 没有可以出场的精灵");
			}
		}
		else if (m_LSelf.speed < m_LTarget.speed)
		{
			BattleMsg.Log("[6dd5d4]" + Localization.Get("k5081") + "[-]");
		}
	}

	public LBattlePkm LGetAppearancePkm(List<LBattlePkm> targetPkmList)
	{
		for (int i = 0; i < targetPkmList.Count; i++)
		{
			if (!targetPkmList[i].inBag)
			{
				m_LastSwitchIndex = i + 1;
				// The wrap bound comes from a fresh GetPkmsInBag call rather than from the count
				// of the list passed in.
				if (m_LastSwitchIndex >= MonoSingleton<LBattleMgr>.Instance.GetPkmsInBag(m_LTarget.playerId).Count)
				{
					m_LastSwitchIndex = 0;
				}
			}
		}
		if (!targetPkmList[m_LastSwitchIndex].deaded && targetPkmList[m_LastSwitchIndex].inBag)
		{
			return targetPkmList[m_LastSwitchIndex];
		}
		return null;
	}

	public override void LTick()
	{
		if (lifeTime < 0)
		{
			m_LSelf.skilllapse = false;
			m_LTargetPkmList.Clear();
			m_LTargetPkmList = null;
		}
		base.LTick();
	}

	public override void LEnd()
	{
		base.LEnd();
	}
}
