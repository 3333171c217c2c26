using System;

/// <summary>
/// An effect a skill leaves on a creature. The skill data holds templates; using the skill copies
/// one (Create + OnCopyFrom), places it on its creature and Affects it. At each round end it
/// Ticks (lifeTime counts down); once lifeTime is 0 or less the battle Ends and releases it.
/// Callbacks always run. The L* methods are the online battle's side.
/// </summary>
[Serializable]
public abstract class BattleBuff
{
    /// <summary>Rounds left.</summary>
    public int lifeTime;
    /// <summary>The skill that gives this buff.</summary>
    public int hashId;
    public int playerId;
    public bool teamLeft;
    public int inBagIndex;
    /// <summary>From the skill data: the buff goes on the skill's user (else on its target).</summary>
    public bool toSelf;
    /// <summary>From the skill data: a second one stacks (Overlap) instead of refreshing.</summary>
    public bool overlap;
    /// <summary>From the skill data: it Affects again each time its creature is hit by a skill.</summary>
    public bool onHit;

    public BattlePkm Target()
    {
        return BattlePkm.GetPkmInTeam(playerId, teamLeft, inBagIndex);
    }

    public LBattlePkm LTarget()
    {
        return MonoSingleton<LBattleMgr>.Instance.GetPkmInTeam(playerId, teamLeft, inBagIndex);
    }

    public abstract BattleBuff Create();

    public virtual void OnCopyFrom(BattleBuff rawBuff)
    {
        lifeTime = rawBuff.lifeTime;
        hashId = rawBuff.hashId;
        playerId = rawBuff.playerId;
        teamLeft = rawBuff.teamLeft;
        inBagIndex = rawBuff.inBagIndex;
        toSelf = rawBuff.toSelf;
        overlap = rawBuff.overlap;
        onHit = rawBuff.onHit;
    }

    public virtual void OnRelease()
    {
    }

    public virtual void Affect(Action callback)
    {
        if (callback != null)
            callback();
    }

    public virtual void Tick(Action callback)
    {
        lifeTime--;
        if (callback != null)
            callback();
    }

    public virtual void End(Action callback)
    {
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Called on the new copy with the equal buff already on the creature: that one takes the new
    /// lifetime.
    /// </summary>
    public virtual void Refresh(BattleBuff same)
    {
        same.lifeTime = lifeTime;
    }

    /// <summary>
    /// Stacking buffs add themselves onto the one already there in their override.
    /// </summary>
    public virtual void Overlap(BattleBuff same)
    {
    }

    /// <summary>
    /// Power this buff adds to its skill.
    /// </summary>
    public virtual int GetPower()
    {
        return 0;
    }

    public virtual void LAffect()
    {
    }

    public virtual void LTick()
    {
        lifeTime--;
    }

    public virtual void LEnd()
    {
    }

    public virtual void LRefresh(BattleBuff same)
    {
        same.lifeTime = lifeTime;
    }

    public virtual void LOverlap(BattleBuff same)
    {
    }
}
