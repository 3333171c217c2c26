/*
 * Raises the target's stat ranks when applied, then counts down affectRound and, when it reaches
 * 0, sets the target's defence multiplier to 1.5 if the skill user saved at application still has
 * health. End puts the multiplier back to 1. Each step exists twice: Affect, Tick and End take
 * callbacks and use BattleMgr and BattlePkm, while LAffect, LTick and LEnd use LBattleMgr and
 * LBattlePkm. Init or OnCopyFrom fills the fields before Affect runs.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Buff_AtkUp : BattleBuff
{
    public ModifyRanks modifyRanks = new ModifyRanks();
    public int affectRound = 1;

    public void Init(ModifyRanks buff, int affectRound, float blockScale)
    {
        this.modifyRanks = buff;
        this.affectRound = affectRound;
        this.scale = blockScale;
    }

    float scale;
    int mBagIndex;

    public override BattleBuff Create()
    {
        return new Buff_AtkUp();
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);

        Buff_AtkUp buff = rawBuff as Buff_AtkUp;

        this.modifyRanks = buff.modifyRanks;
        this.affectRound = buff.affectRound;
        this.scale = buff.scale;
    }

    int mPlayerId;
    bool mTeamLeft;

    public override void Affect(Action callback)
    {
        BattlePkm p = Target();
        // Saves the last skill user's bag index, player id and side so Tick can look that creature
        // up again. They are read before the null check, so they are saved even when there is no
        // target.
        mBagIndex = BattleMgr.Instance.GetLastSkillActioner().inBagIndex;
        mPlayerId = BattleMgr.Instance.GetLastSkillActioner().playerId;
        mTeamLeft = BattleMgr.Instance.GetLastSkillActioner().teamLeft;
        if (p == null)
        {
            // With no target, no ranks are added and lifeTime becomes 0, the same value Tick sets
            // once the countdown has passed.
            lifeTime = 0;
        }
        else
        {
            p.ModifyRanksAddValue(this.modifyRanks);
        }

        base.Affect(callback);
    }

    public override void Tick(Action callback)
    {

        // With affectRound 2, the first tick gives 1 and does nothing. The second gives 0 and sets
        // the multiplier, and the third gives -1 and zeroes lifeTime.
        affectRound--;
        if (affectRound == 0)
        {
            // Health is checked on the saved skill user, but the multiplier goes on Target().
            if (BattlePkm.GetPkmInTeam(mPlayerId, mTeamLeft, mBagIndex).health > 0)
            {
                BattlePkm p = Target();
                BattleDataMgr.Instance.sjWait = true;
                p.defscale = 1.5f;
            }

        }
        if (affectRound < 0)
        {
            lifeTime = 0;
        }
        base.Tick(callback);

    }

    public override void End(Action callback)
    {
        // Resets the multiplier once the tick that sets it has come; a buff ended earlier never
        // raised it.
        if (affectRound <= 0)
        {
            BattlePkm p = Target();
            p.defscale = 1;
            lifeTime = 0;
        }
        base.End(callback);

    }

    public override void LAffect()
    {
        LBattlePkm p = LTarget();
        if (p == null)
        {
            lifeTime = 0;
            return;
        }

        p.ModifyRanksAddValue(this.modifyRanks);
        base.LAffect();
    }

    public override void LTick()
    {
        affectRound--;
        if (affectRound == 0)
        {
            // This path looks the creature up by the buff's own playerId, teamLeft and inBagIndex
            // from the base class, not by values saved in LAffect.
            if (LBattleMgr.Instance.GetPkmInTeam(playerId, teamLeft, inBagIndex).health > 0)
            {
                LBattlePkm p = LTarget();
                BattleDataMgr.Instance.sjWait = true;
                p.defScale = 1.5f;
            }
        }
        if (affectRound < 0)
        {
            lifeTime = 0;
        }
        base.LTick();

    }

    public override void LEnd()
    {
        if (affectRound <= 0)
        {
            LBattlePkm p = LTarget();
            p.defScale = 1;
            lifeTime = 0;
        }
        base.LEnd();
    }
}
