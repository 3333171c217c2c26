/// <summary>
/// Buff Action 变更异常状态
/// </summary>
public class Buff_ToAbnormalState : BattleBuff
{
    /// <summary>
    /// State given to Init and carried over by OnCopyFrom.
    /// </summary>
    public AbnormalState abnormalState;

    public Buff_ToAbnormalState() { }

    public override BattleBuff Create()
    {
        return new Buff_ToAbnormalState();
    }

    public void Init(AbnormalState abnormalState)
    {
        this.abnormalState = abnormalState;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        this.abnormalState = (rawBuff as Buff_ToAbnormalState).abnormalState;
    }

    /// <summary>
    /// Applies abnormalState only to a present target for which CanToAbnormalState allows it;
    /// otherwise nothing changes. base.Affect runs either way.
    /// </summary>
    public override void Affect(System.Action callback)
    {
        BattlePkm p = Target();
        if (p != null && p.CanToAbnormalState(this.abnormalState))
        {
            p.SetAbnormalState(this.abnormalState);
        }
        base.Affect(callback);
    }

    /// <summary>
    /// Online counterpart with the same check on the LTarget; no base method is called.
    /// </summary>
    public override void LAffect()
    {
        LBattlePkm pt = LTarget();
        if (pt != null && pt.CanToAbnormalState(this.abnormalState))
        {
            pt.SetAbnormalState(this.abnormalState);
        }
    }
}
