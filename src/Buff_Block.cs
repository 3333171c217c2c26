/*
 * Adds stat ranks to the target on application and counts down affectRound. At 0 it sets the
 * target's attack multiplier to 0.3 if the skill user saved at application still has health above
 * 0. End sets the multiplier back to 1, but only once the countdown has reached 0. Both the
 * callback path (BattleMgr, BattlePkm) and the L path (RPCInBattle, LBattleMgr, LBattlePkm) save
 * the user's identity at application and check that creature's health at the tick.
 */
using System;
using UnityEngine;

public class Buff_Block : BattleBuff
{
    public ModifyRanks modifyRanks = new ModifyRanks();
    public int affectRound = 1;

    public void Init(ModifyRanks buff, int affectRound, float blockScale)
    {
        this.modifyRanks = buff;
        this.affectRound = affectRound;
        // FloorToInt drops the fraction, so a blockScale of 1.9 stores 1.
        this.scale = Mathf.FloorToInt(blockScale);
    }

    int def, sdef, scale;

    public override BattleBuff Create()
    {
        return new Buff_Block();
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);

        Buff_Block buff = rawBuff as Buff_Block;

        this.modifyRanks = buff.modifyRanks;
        this.affectRound = buff.affectRound;
        this.scale = buff.scale;
    }

    int bagIndex;

    int mPlayerId;

    bool mTeamLeft;

    public override void Affect(Action callback)
    {
        BattlePkm p = Target();
        bagIndex = BattleMgr.Instance.GetLastSkillActioner().inBagIndex;
        mPlayerId = BattleMgr.Instance.GetLastSkillActioner().playerId;
        mTeamLeft = BattleMgr.Instance.GetLastSkillActioner().teamLeft;
        if (p == null)
        {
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

        affectRound--;
        // With affectRound 1, the first tick reaches 0 and sets atkscale to 0.3. The next tick
        // reaches -1 and zeroes lifeTime.
        if (affectRound == 0)
        {
            if (BattlePkm.GetPkmInTeam(mPlayerId, mTeamLeft, bagIndex).health > 0)
            {
                BattlePkm p = Target();
                // The shared BattleDataMgr flag sjWait is raised together with the multiplier.
                BattleDataMgr.Instance.sjWait = true;
                p.atkscale = 0.3f;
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
        // The multiplier is restored only when the countdown reached 0 or below, the point where
        // Tick may have set it. A buff ended earlier leaves atkscale untouched.
        if (affectRound <= 0)
        {
            BattlePkm p = Target();
            p.atkscale = 1;
            lifeTime = 0;
        }
        base.End(callback);
    }

    public override void LAffect()
    {
        LBattlePkm p = LTarget();
        // As on the shown side, the last skill user is saved so the tick can check its health.
        LBattlePkm user = RPCInBattle.Instance.GetLastSkillActioner();
        bagIndex = user.inBagIndex;
        mPlayerId = user.playerId;
        mTeamLeft = user.teamLeft;
        if (p == null)
        {
            lifeTime = 0;
            return;
        }

        p.ModifyRanksAddValue(this.modifyRanks);
    }

    public override void LTick()
    {
        affectRound--;
        if (affectRound == 0)
        {
            // Uses the identity saved in LAffect, so the health check is on the skill user, while
            // the multiplier goes on LTarget().
            if (LBattleMgr.Instance.GetPkmInTeam(mPlayerId, mTeamLeft, bagIndex).health > 0)
            {
                LBattlePkm p = LTarget();
                p.AtkScale = 0.3f;
                BattleDataMgr.Instance.sjWait = true;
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
            p.AtkScale = 1;
            lifeTime = 0;
        }
    }
}
