/*
 * Stops the target from switching out while the buff lasts and removes a fixed slice of its max HP
 * on every tick, logging each loss. Affect or LAffect stores the target and computes dmg once,
 * Tick or LTick deals it, and End or LEnd lets the target switch again. A missing target sets
 * lifeTime to 0.
 */
using UnityEngine;

/// <summary>
/// Buff Action 将目标的行动封印
/// </summary>
public class Buff_Shackles : BattleBuff
{
    private BattlePkm target0;
    private LBattlePkm target1;
    /// <summary>
    /// Divisor of max HP, set by Init and carried over by OnCopyFrom.
    /// </summary>
    private int scale;

    int dmg;

    public Buff_Shackles() { }

    private static string TipsFormat
    {
        get { return Localization.Get("k5051"); }
    }

    public override BattleBuff Create()
    {
        return new Buff_Shackles();
    }

    public override void OnRelease()
    {
        this.target0 = null;
        this.target1 = null;
    }

    public void Init(int Scale)
    {
        this.scale = Scale;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_Shackles cpy = rawBuff as Buff_Shackles;
        this.scale = cpy.scale;
    }

    public override void Affect(System.Action callback)
    {
        this.target0 = Target();
        if (target0 == null)
        {
            lifeTime = 0;
        }
        else
        {
            target0.switchAble = false;
            Debug.Log(scale);
            // Floored, with a minimum of 1: maxHealth 160 and scale 16 give 10 per tick.
            dmg = Mathf.FloorToInt(target0.maxHealth * 1f / scale);
            if (dmg < 1)
            {
                dmg = 1;
            }
        }
        base.Affect(callback);
    }

    public override void Tick(System.Action callback)
    {
        if (target0 == null)
        {
            lifeTime = 0;
        }
        else if (target0.health > 0)
        {
            // The clamp is written back into dmg, so a tick at low HP also shrinks every later
            // tick. In the local battle the target can reach 0.
            dmg = Mathf.Clamp(dmg, 1, (int)target0.health);
            if (dmg > 0)
            {
                target0.ChangeHealth(-dmg);
                BattleMsg.Log(target0.teamLeft, string.Format(TipsFormat, target0.pkmName, dmg));
            }
        }
        base.Tick(callback);
    }

    public override void End(System.Action callback)
    {
        if (target0 != null)
        {
            target0.switchAble = true;
        }
        base.End(callback);
    }

    public override void LAffect()
    {
        this.target1 = LTarget();
        if (target1 == null)
        {
            this.lifeTime = 0;
            return;
        }
        target1.SetSwitchAble(false);
        dmg = Mathf.FloorToInt(target1.maxHealth * 1f / scale);
        if (dmg < 1) dmg = 1;
    }

    public override void LTick()
    {
        if (target1 == null)
        {
            this.lifeTime = 0;
            return;
        }
        if (target1.health - 1 > 0)
        {
            // The online battle keeps at least 1 HP: health 6 with dmg 10 leaves dmg at 5, and at
            // health 1 or less nothing is dealt.
            dmg = Mathf.Clamp(dmg, 0, (int)(target1.health - 1));
            if (dmg > 0)
            {
                target1.ChangeHP(-dmg);
                // The online path logs by sceneLeft, where the local path uses teamLeft.
                MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(target1.sceneLeft, string.Format(TipsFormat, target1.pkmName, dmg));
            }
        }
        base.LTick();
    }

    public override void LEnd()
    {
        if (target1 != null)
        {
            target1.SetSwitchAble(true);
        }
    }
}
