/*
 * Works like Buff_Shackles, but caps the HP loss per tick at 200 and uses its own localized log
 * message. The target cannot switch while the buff lasts. Affect or LAffect fixes dmg from max HP
 * and scale, Tick or LTick applies it, and End or LEnd allows switching again. A missing target
 * sets lifeTime to 0.
 */
using UnityEngine;

/// <summary>
/// 类似寄生种子扣血效果
/// </summary>
public class Buff_ShacklesAtk : BattleBuff
{
    private BattlePkm target0;
    /// <summary>
    /// Online target, kept for LTick and LEnd and cleared in OnRelease.
    /// </summary>
    private LBattlePkm target1;
    private int scale;
    int dmg;

    public Buff_ShacklesAtk() { }
    public override BattleBuff Create()
    {
        return new Buff_ShacklesAtk();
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
        Buff_ShacklesAtk cpy = rawBuff as Buff_ShacklesAtk;
        this.scale = cpy.scale;
    }

    public override void Affect(System.Action callback)
    {
        this.target0 = Target();
        if (target0 != null)
            Debug.Log("名子：" + target0.pkmName);
        if (target0 == null)
        {
            lifeTime = 0;
        }
        else
        {
            target0.switchAble = false;
            // Floored, then bounded to 1..200. maxHealth 2000 with scale 8 gives 250, which is cut
            // to 200; maxHealth 30 with scale 40 gives 0, which is raised to 1.
            dmg = Mathf.FloorToInt(target0.maxHealth * 1f / scale);
            if (dmg < 1)
            {
                dmg = 1;
            }
            if (dmg > 200)//上限200
            {
                dmg = 200;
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
            // Clamping rewrites dmg, so after a tick at low HP the later ticks use the smaller
            // value. Local ticks can bring the target to 0.
            dmg = Mathf.Clamp(dmg, 1, (int)target0.health);
            if (dmg > 0)
            {
                target0.ChangeHealth(-dmg);
                BattleMsg.Log(target0.teamLeft, string.Format(Localization.Get("k900087"), target0.pkmName, dmg));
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
        // Uses the same 1..200 bounds as the local path.
        dmg = Mathf.FloorToInt(target1.maxHealth * 1f / scale);
        if (dmg < 1)
        {
            dmg = 1;
        }
        if (dmg > 200)//上限200
        {
            dmg = 200;
        }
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
            // The online battle clamps to health minus 1, so the target stays at 1 HP or more. At
            // 1 HP or less no damage is dealt.
            dmg = Mathf.Clamp(dmg, 0, (int)(target1.health - 1));
            if (dmg > 0)
            {
                target1.ChangeHP(-dmg);
                MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(target1.sceneLeft, string.Format(Localization.Get("k900087"), target1.pkmName, dmg));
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
