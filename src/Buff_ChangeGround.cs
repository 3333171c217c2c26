/*
 * Registers an abnormal state on the battleground for roundNum rounds with Buff_BattleGroundMgr,
 * passing this buff's hashId along. Affect and LAffect make the same call, and Affect then hands
 * the callback to the base class.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Buff_ChangeGround : BattleBuff
{
    public AbnormalState abnormalState;
    public int roundNum = 1;

    public void Init(AbnormalState abn, int round)
    {
        this.abnormalState = abn;
        this.roundNum = round;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_ChangeGround buff = rawBuff as Buff_ChangeGround;
        this.abnormalState = buff.abnormalState;
        this.roundNum = buff.roundNum;
    }

    public override BattleBuff Create()
    {
        return new Buff_ChangeGround();
    }


    public override void Affect(Action callback)
    {
        // This class does not undo the registration, so counting down the rounds is left to the
        // battleground manager.
        Buff_BattleGroundMgr.Instance.AddAbnormalRound(abnormalState, roundNum,hashId);
        base.Affect(callback);
    }

    public override void LAffect()
    {
       
        Buff_BattleGroundMgr.Instance.AddAbnormalRound(abnormalState, roundNum, hashId);
    }
}
