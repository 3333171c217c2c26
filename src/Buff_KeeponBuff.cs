/*
 * Registers hashId as a forced skill for the target's slot through SetForceSkill for a random
 * span. When the buff ends, it applies abnormalState if the target can take it. Affect and End
 * serve the local battle through target.player. LAffect and LEnd serve the online battle through
 * RPCInBattle, keyed by playerId.
 */
using UnityEngine;

/// <summary>
/// Buff Action 保持指定行动
/// </summary>
public class Buff_KeeponBuff : BattleBuff
{
    public AbnormalState abnormalState;

    public Buff_KeeponBuff() { }

    public void Init(AbnormalState abnormalState)
    {
        this.abnormalState = abnormalState;
    }

    public override BattleBuff Create()
    {
        return new Buff_KeeponBuff();
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        this.abnormalState = (rawBuff as Buff_KeeponBuff).abnormalState;
    }

    public override void Affect(System.Action callback)
    {
        BattlePkm target = Target();
        if (target != null && !target.inBag)
        {
            // Random.Range with int bounds excludes the upper bound, so lifeTime is 2 or 3 and the
            // count passed on is 1 or 2.
            this.lifeTime = UnityEngine.Random.Range(2, 4);
            target.player.SetForceSkill(hashId, target.inBagIndex, this.lifeTime - 1, hashId);
        }
        base.Affect(callback);
    }

    public override void End(System.Action callback)
    {
        BattlePkm target = Target();
        // Targets in the bag, or those for which CanToAbnormalState is false, end without a state
        // change.
        if (target != null && !target.inBag && target.CanToAbnormalState(this.abnormalState))
        {
            target.SetAbnormalState(this.abnormalState);
        }
        base.End(callback);
    }

    public override void LAffect()
    {
        LBattlePkm target = LTarget();
        if (null == target || target.inBag)
        {
            return;
        }
        this.lifeTime = UnityEngine.Random.Range(2, 4);
        MonoSingleton<RPCInBattle>.Instance.SetForceSkill(target.playerId, hashId, target.inBagIndex, this.lifeTime - 1, hashId);
    }

    public override void LEnd()
    {
        LBattlePkm target = LTarget();
        if (null == target || target.inBag)
        {
            return;
        }

        if (target.CanToAbnormalState(this.abnormalState))
        {
            target.SetAbnormalState(this.abnormalState);
        }
    }
}
