/// <summary>
/// On application, the last skill's user loses a fifth of that skill's total damage, rounded down.
/// That user and the buff's target then each get the abnormal state if they can take it. Affect
/// does this through BattleMgr, and LAffect through LBattleMgr and RPCInBattle.
/// </summary>
public class Buff_BothDamAndabnormal : BattleBuff
{
    public AbnormalState abnormal;

    public void Init(AbnormalState abn)
    {
        this.abnormal = abn;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        abnormal = (rawBuff as Buff_BothDamAndabnormal).abnormal;
    }

    public override BattleBuff Create()
    {
        return new Buff_BothDamAndabnormal();
    }

    public override void Affect(System.Action callback)
    {
        int totalDmg = BattleMgr.Instance.GetLastSkillTotalDmgs();
		BattlePkm user = BattleMgr.Instance.GetLastSkillActioner();
        if (user != null)
        {
        	// Flooring the negative value rounds toward more loss: totalDmg 33 gives -6.6, floored
        	// to -7, so 7 health is taken.
        	user.ChangeHealth(UnityEngine.Mathf.FloorToInt(-totalDmg * 0.2f));
        }
        if (user != null && user.CanToAbnormalState(abnormal))
        {
        	user.SetAbnormalState(abnormal);
        }
        BattlePkm pkm = Target();
        // The target gets the state whether or not the user did.
        if (pkm.CanToAbnormalState(abnormal))
        {
        	pkm.SetAbnormalState(abnormal);	
        }
        
        base.Affect(callback);
    }

    public override void LAffect()
    {
		int totalDmg = LBattleMgr.Instance.lastTotalDmgs;
		LBattlePkm user = RPCInBattle.Instance.GetLastSkillActioner();
		if (user != null)
        {
        	user.ChangeHP(UnityEngine.Mathf.FloorToInt(-totalDmg * 0.2f));
        }
        if (user != null && user.CanToAbnormalState(abnormal))
        {
        	user.SetAbnormalState(abnormal);
        }
        LBattlePkm pkm = LTarget();
        if (pkm.CanToAbnormalState(abnormal))
        {
        	pkm.SetAbnormalState(abnormal);
        }

    }
}
