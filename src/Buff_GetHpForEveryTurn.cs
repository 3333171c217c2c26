/*
 * Drains a fraction of the target's max HP on every tick. In Absorption mode it gives the same
 * amount to the creature that used the last skill. The first Affect or LAffect records the target
 * as defer and the last skill's actioner as atker, guarded by init. A localized message is logged
 * and lifeTime is set to 0 if either creature is missing or in the bag, or if hashId is 1025 and
 * the defender's attribute is Fighting. Tick and LTick check that condition again each turn before
 * draining.
 */
using UnityEngine;

/// <summary>
/// 我方、敌方每回合扣除最大HP(吸取HP)
/// </summary>
public class Buff_GetHpForEveryTurn : BattleBuff
{
    /// <summary>
    /// Absorption moves the drained HP to the attacker; ReduceOther only removes it from the
    /// defender.
    /// </summary>
    public enum UseWay
    {
        Absorption,
        ReduceOther,
    }
    public UseWay way;
    /// <summary>
    /// Max HP is divided by this value and floored to give the drain per tick.
    /// </summary>
    public float hpDivisor;

    private BattlePkm atker0;
    private BattlePkm defer0;
    private LBattlePkm atker1;
    private LBattlePkm defer1;
    /// <summary>
    /// Set by the first Affect or LAffect so that later calls keep the original pair of creatures.
    /// </summary>
    private bool init;

    public Buff_GetHpForEveryTurn() { }

    public void Init(UseWay way, float hpDivisor)
    {
        this.way = way;
        this.hpDivisor = hpDivisor;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_GetHpForEveryTurn cpy = rawBuff as Buff_GetHpForEveryTurn;
        this.way = cpy.way;
        this.hpDivisor = cpy.hpDivisor;
    }

    public override BattleBuff Create()
    {
        return new Buff_GetHpForEveryTurn();
    }

    public override void OnRelease()
    {
        this.atker0 = null;
        this.defer0 = null;
        this.atker1 = null;
        this.defer1 = null;
    }

    /// <summary>
    /// 战斗
    /// </summary>
    public override void Affect(System.Action callback)
    {
        if (!init)
        {
            init = true;
            this.defer0 = Target();
            this.atker0 = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner();
            if (defer0 == null || atker0 == null || defer0.inBag || atker0.inBag || (this.hashId == 1025 && this.defer0.attribute == (int)BattleSkillAttribute.Fighting))
            {
                BattleMsg.Log(Localization.Get("k5048"));
                this.lifeTime = 0;
            }
        }

        base.Affect(callback);
    }

    public override void Tick(System.Action callback)
    {
        if (defer0 == null || atker0 == null || defer0.inBag || atker0.inBag || (this.hashId == 1025 && this.defer0.attribute == (int)BattleSkillAttribute.Fighting))
        {
            this.lifeTime = 0;
        }
        else
        {
            int maxHp = (int)defer0.maxHealth;
            // For example maxHealth 160 with hpDivisor 8 drains 20.
            int drain = Mathf.FloorToInt(maxHp * 1f / hpDivisor);
            // The local battle lets any positive HP through and clamps the drain to between 1 and
            // current HP, so the defender can reach 0. With health 15 and drain 20, the defender
            // loses 15.
            if (defer0.health - 1 > 0 || defer0.health > 0)
            {
                drain = Mathf.Clamp(drain, 1, (int)defer0.health);
                if (drain > 0)
                {
                    defer0.ChangeHealth(-drain);
                    if (this.way == UseWay.Absorption)
                    {
                        atker0.ChangeHealth(drain);
                    }
                }
            }
        }
        base.Tick(callback);
    }

    /// <summary>
    /// 联机
    /// </summary>
    public override void LAffect()
    {
        if (init) return;
        init = true;
        defer1 = LTarget();
        atker1 = MonoSingleton<RPCInBattle>.Instance.GetLastSkillActioner();
        if (defer1 == null || atker1 == null || defer1.inBag || atker1.inBag || (this.hashId == 1025 && this.defer1.attribute == (int)BattleSkillAttribute.Fighting))
        {
            MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(Localization.Get("k5048"));
            this.lifeTime = 0;

            return;
        }
    }

    public override void LTick()
    {
        if (this.defer1 == null || atker1 == null || defer1.inBag || atker1.inBag || (this.hashId == 1025 && this.defer1.attribute == (int)BattleSkillAttribute.Fighting))
        {
            this.lifeTime = 0;
            return;
        }
        int maxhp = (int)defer1.maxHealth;
        int drain = Mathf.FloorToInt(maxhp * 1f / hpDivisor);
        // The online battle keeps the defender at 1 HP or more. With health 15 and drain 20 it
        // loses 14, and at health 1 or less the drain is skipped.
        if (defer1.health - 1 > 0)
        {
            drain = Mathf.Clamp(drain, 0, (int)defer1.health - 1);
            if (drain > 0)
            {
                defer1.ChangeHP(-drain);
                if (this.way == UseWay.Absorption)
                {
                    atker1.ChangeHP(drain);
                }
            }
        }
        base.LTick();
    }
}
