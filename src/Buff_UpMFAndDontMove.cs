/*
 * Adds rank changes to the target and keeps it from acting. Each tick sets actionAble to false on
 * the creature captured at application, and End sets it to true. The captured references live in
 * bp and lBp and are cleared in OnRelease. The L path goes through SetActionAble instead of
 * assigning the field.
 */
using System;

public class Buff_UpMFAndDontMove : BattleBuff
{
    private BattlePkm bp;

    private LBattlePkm lBp;

    public ModifyRanks modifyRanks = new ModifyRanks();

    public override BattleBuff Create()
    {
        return new Buff_UpMFAndDontMove();
    }

    public void Init(ModifyRanks modifyRanks)
    {
        this.modifyRanks = modifyRanks;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        modifyRanks = (rawBuff as Buff_UpMFAndDontMove).modifyRanks.Clone();
    }

    public override void OnRelease()
    {
        this.bp = null;
        this.lBp = null;
    }

    public override void Affect(Action callback)
    {
        this.bp = this.Target();
        if (this.bp == null)
        {
            lifeTime = 0;
        }
        else
        {
            bp.ModifyRanksAddValue(this.modifyRanks);
        }
        base.Affect(callback);
    }

    public override void Tick(Action callback)
    {
        // Runs on every tick, so the flag is set false again if something restored it between
        // ticks.
        if ((bp != null) && bp.actionAble)
            bp.actionAble = false;

        base.Tick(callback);
    }

    public override void End(Action callback)
    {
        // Only the creature captured in Affect is touched. If Affect found no target, bp is null
        // and nothing changes.
        if ((bp != null) && !bp.actionAble)
            bp.actionAble = true;

        base.End(callback);
    }

    public override void LAffect()
    {
        this.lBp = this.LTarget();

        if (this.lBp == null)
        {
            lifeTime = 0;
            return;
        }
        lBp.ModifyRanksAddValue(this.modifyRanks);
    }

    public override void LTick()
    {
        // The base tick runs before the flag is set on this path, and after it on the callback
        // path.
        base.LTick();

        if ((lBp != null) && lBp.actionAble)
            lBp.SetActionAble(false);
    }

    public override void LEnd()
    {
        if ((lBp != null) && !lBp.actionAble)
            lBp.SetActionAble(true);
    }
}
