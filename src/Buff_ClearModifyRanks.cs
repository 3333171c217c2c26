/// <summary>
/// Buff Action 清除能力强化中的上升/下降项
/// </summary>
public class Buff_ClearModifyRanks : BattleBuff
{
    /// <summary>
    /// When true, every negative rank is set to zero; when false, every positive rank is. Ranks of
    /// the opposite sign and ranks already at zero stay as they are.
    /// </summary>
    public bool clearNegative;

    public Buff_ClearModifyRanks() { }

    public void Init(bool clearNegative)
    {
        this.clearNegative = clearNegative;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        this.clearNegative = (rawBuff as Buff_ClearModifyRanks).clearNegative;
    }

    public override BattleBuff Create()
    {
        return new Buff_ClearModifyRanks();
    }

    public override void Affect(System.Action callback)
    {
        // Edits the target's own ModifyRanks object in place, and the ranks are cleared before
        // base.Affect runs.
        ModifyRanks modifyRanks = Target().GetModifyRanks();
        if (this.clearNegative)
        {
            ClearNegativeRanks(modifyRanks);
        }
        else
        {
            ClearPositiveRanks(modifyRanks);
        }

        base.Affect(callback);
    }

    public override void LAffect()
    {
        // Online counterpart of Affect: it clears the LTarget's ranks the same way and calls no
        // base method.
        ModifyRanks modifyRanks = LTarget().GetModifyRanks();
        if (this.clearNegative)
        {
            ClearNegativeRanks(modifyRanks);
        }
        else
        {
            ClearPositiveRanks(modifyRanks);
        }
    }

    /// <summary>
    /// Each of the seven ranks is checked separately, so one call can reset several. For example
    /// ATK -2, DEF 1, SPE -1 becomes ATK 0, DEF 1, SPE 0.
    /// </summary>
    private void ClearNegativeRanks(ModifyRanks modifyRanks)
    {
        if (modifyRanks.ATK < 0)
        {
            modifyRanks.ATK = 0;
        }
        if (modifyRanks.DEF < 0)
        {
            modifyRanks.DEF = 0;
        }
        if (modifyRanks.SATK < 0)
        {
            modifyRanks.SATK = 0;
        }
        if (modifyRanks.SDEF < 0)
        {
            modifyRanks.SDEF = 0;
        }
        if (modifyRanks.SPE < 0)
        {
            modifyRanks.SPE = 0;
        }
        if (modifyRanks.CRI < 0)
        {
            modifyRanks.CRI = 0;
        }
        if (modifyRanks.DEX < 0)
        {
            modifyRanks.DEX = 0;
        }
    }

    /// <summary>
    /// Mirror of ClearNegativeRanks: ATK 2, DEF -1 becomes ATK 0, DEF -1, so drops are kept and
    /// boosts removed.
    /// </summary>
    private void ClearPositiveRanks(ModifyRanks modifyRanks)
    {
        if (modifyRanks.ATK > 0)
        {
            modifyRanks.ATK = 0;
        }
        if (modifyRanks.DEF > 0)
        {
            modifyRanks.DEF = 0;
        }
        if (modifyRanks.SATK > 0)
        {
            modifyRanks.SATK = 0;
        }
        if (modifyRanks.SDEF > 0)
        {
            modifyRanks.SDEF = 0;
        }
        if (modifyRanks.SPE > 0)
        {
            modifyRanks.SPE = 0;
        }
        if (modifyRanks.CRI > 0)
        {
            modifyRanks.CRI = 0;
        }
        if (modifyRanks.DEX > 0)
        {
            modifyRanks.DEX = 0;
        }
    }
}
