using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the shown creature (BattlePkm) and the online one (LBattlePkm) share: the numbers made
/// from its PokemonData, its ranks, its ailment, its hits and the buffs on it.
/// </summary>
public abstract class BattlePkmBase
{
    public int hashId;
    public string pkmName;
    public int lv;
    public int playerId;
    public bool teamLeft;
    public int inBagIndex;
    /// <summary>True while it waits in the bag, false while it is on the field.</summary>
    public bool inBag = true;
    public bool deaded;

    public HideValue health;
    public HideValue maxHealth;
    public int attack, defence, specificAttack, specificDefence, speed;
    public int attribute, attribute2;

    public List<SkillData> skills = new List<SkillData>();
    /// <summary>Skills whose element a buff changed, by skill id.</summary>
    public Dictionary<int, BattleProp> changgeSkillAttr = new Dictionary<int, BattleProp>();
    public List<Dictionary<int, BattleProp>> changeSkillAttrBuffList = new List<Dictionary<int, BattleProp>>();

    public bool switchAble = true;
    public bool actionAble = true;
    /// <summary>Damage scale of this creature's skills per element (BattleProp number).</summary>
    public float[] appendNum;
    /// <summary>Damage the shield takes before health; never below 0.</summary>
    public int hpShield
    {
        get { return shield; }
        set { shield = Mathf.Max(0, value); }
    }
    int shield;
    public bool invincibility;
    public bool skillPhyInvincible;
    /// <summary>Set when its skill of this action failed (missed).</summary>
    public bool skilllapse;
    public int SkillCount;
    public int SmallSkillCount;

    public AbnormalState abnormalState = AbnormalState.None;
    public int abnormalRounds;

    public List<BattleBuff> buffs = new List<BattleBuff>();

    ModifyRanks modifyRanks = new ModifyRanks();

    /// <summary>Rounds an ailment lasts.</summary>
    public const int AbnormalRoundNum = 3;

    protected BattlePkmBase(PokemonData pd, int playerId, bool teamLeft, int bagIndex)
    {
        PokemonDataInDB db = pd.GetDatabase();
        hashId = pd.hashId;
        pkmName = db.GetName();
        lv = pd.lv;
        this.playerId = playerId;
        this.teamLeft = teamLeft;
        inBagIndex = bagIndex;
        attribute = db.attribute;
        attribute2 = db.attribute2;
        PokemonAbility ab = pd.GetAbility();
        maxHealth = (HideValue)ab.health;
        health = (HideValue)(pd.health < 0 ? ab.health : Mathf.Min(pd.health, ab.health));
        deaded = health <= 0;
        attack = ab.attack;
        defence = ab.defence;
        specificAttack = ab.specificAttack;
        specificDefence = ab.specificDefence;
        speed = ab.speed;
        skills = pd.skills;
        appendNum = new float[System.Enum.GetValues(typeof(BattleProp)).Length];
        for (int i = 0; i < appendNum.Length; i++)
            appendNum[i] = 1f;
    }

    /// <summary>
    /// Health kept within 0..maxHealth; at 0 the creature is knocked out (the online side tells
    /// the peers).
    /// </summary>
    protected virtual void SetHealthValue(int value)
    {
        health = (HideValue)Mathf.Clamp(value, 0, (int)maxHealth);
        if (health <= 0)
            deaded = true;
    }

    /// <summary>ChangeHealth / ChangeHP: a knocked out creature gains nothing.</summary>
    protected void AddHealth(int delta)
    {
        if (deaded && delta > 0)
            return;
        SetHealthValue((int)health + delta);
    }

    /// <summary>A line about this creature in the battle's messages (only the shown side logs).</summary>
    protected virtual void Log(string msg)
    {
    }

    /// <summary>
    /// Stat multiplier of a rank: +1 is 1.5, +2 is 2, -1 is 2/3, -2 is 1/2 (ranks count to 6).
    /// </summary>
    public static float RankScale(int rank)
    {
        rank = Mathf.Clamp(rank, -6, 6);
        return rank >= 0 ? (2f + rank) / 2f : 2f / (2f - rank);
    }

    public float ActionSpeed()
    {
        return speed * RankScale(modifyRanks.SPE);
    }

    /// <summary>
    /// The element a skill of this creature has now: changed by a buff, or from its data.
    /// </summary>
    public BattleProp GetSkillAttr(int skillId)
    {
        BattleProp p;
        if (changgeSkillAttr.TryGetValue(skillId, out p))
            return p;
        return (BattleProp)SkillDataMgr.Instance.GetData(skillId).attribute;
    }

    /// <summary>
    /// A skill's hit: stopped by invincibility (or physical invincibility against a physical hit),
    /// the shield takes what it can first. Returns the health it took.
    /// </summary>
    public int ApplyDamage(int dmg, DamageType type)
    {
        if (dmg <= 0 || deaded)
            return 0;
        if (invincibility || (skillPhyInvincible && type == DamageType.Physical))
        {
            Log("0");
            return 0;
        }
        if (hpShield > 0)
        {
            int absorbed = Mathf.Min(hpShield, dmg);
            hpShield -= absorbed;
            dmg -= absorbed;
        }
        dmg = Mathf.Min(dmg, (int)health);
        AddHealth(-dmg);
        Log("-" + dmg);
        return dmg;
    }

    public bool CanToAbnormalState(AbnormalState state)
    {
        return state != AbnormalState.None && !deaded && abnormalState == AbnormalState.None;
    }

    public void SetAbnormalState(AbnormalState state)
    {
        abnormalState = state;
        abnormalRounds = state == AbnormalState.Afraid ? 1 : AbnormalRoundNum;
        Log(state.ToString());
    }

    /// <summary>
    /// Sleep, Frozen, Palsy, Chaos and Afraid keep the creature from acting.
    /// </summary>
    public bool AbnormalBlocksAction()
    {
        return abnormalState != AbnormalState.None && abnormalState != AbnormalState.Burn && abnormalState != AbnormalState.Poisoning;
    }

    /// <summary>
    /// Round end: Burn and Poisoning take an eighth of max health; the ailment wears off when its
    /// rounds are used up.
    /// </summary>
    public void AbnormalRoundEnd()
    {
        if (abnormalState == AbnormalState.None || deaded)
            return;
        if (abnormalState == AbnormalState.Burn || abnormalState == AbnormalState.Poisoning)
        {
            int dmg = Mathf.Max(1, (int)maxHealth / 8);
            AddHealth(-dmg);
            Log(abnormalState + " -" + dmg);
        }
        if (--abnormalRounds <= 0)
            abnormalState = AbnormalState.None;
    }

    public ModifyRanks GetModifyRanks()
    {
        return modifyRanks;
    }

    /// <summary>
    /// Adds the ranks that may change: raises only while canAddValue, drops only while canSubValue.
    /// </summary>
    public void ModifyRanksAddValue(ModifyRanks mr)
    {
        modifyRanks.ATK += Allowed(mr.ATK);
        modifyRanks.DEF += Allowed(mr.DEF);
        modifyRanks.SATK += Allowed(mr.SATK);
        modifyRanks.SDEF += Allowed(mr.SDEF);
        modifyRanks.SPE += Allowed(mr.SPE);
        modifyRanks.CRI += Allowed(mr.CRI);
        modifyRanks.DEX += Allowed(mr.DEX);
    }

    int Allowed(int v)
    {
        if (v > 0 && !modifyRanks.canAddValue)
            return 0;
        if (v < 0 && !modifyRanks.canSubValue)
            return 0;
        return v;
    }

    /// <summary>
    /// Gives this creature a copy of a skill's buff template and Affects it; an equal buff already
    /// here is Refreshed instead, or Overlapped where it stacks. online: the L* methods.
    /// </summary>
    public void GiveBuff(BattleBuff raw, bool online)
    {
        BattleBuff b = raw.Create();
        b.OnCopyFrom(raw);
        b.playerId = playerId;
        b.teamLeft = teamLeft;
        b.inBagIndex = inBagIndex;
        BattleBuff same = buffs.Find(x => x.GetType() == b.GetType() && x.hashId == b.hashId);
        if (same != null)
        {
            if (b.overlap && online)
                b.LOverlap(same);
            else if (b.overlap)
                b.Overlap(same);
            else if (online)
                b.LRefresh(same);
            else
                b.Refresh(same);
            b.OnRelease();
            EndIfSpent(same, online);
            return;
        }
        buffs.Add(b);
        Affect(b, online);
    }

    /// <summary>
    /// Its on-hit buffs act again: a skill's damage just landed on it.
    /// </summary>
    public void HitBuffs(bool online)
    {
        foreach (BattleBuff b in buffs.ToArray())
        {
            if (b.onHit)
                Affect(b, online);
        }
    }

    /// <summary>
    /// Round end: each buff Ticks; spent ones End.
    /// </summary>
    public void TickBuffs(bool online)
    {
        foreach (BattleBuff b in buffs.ToArray())
        {
            if (!buffs.Contains(b))
                continue;
            if (online)
                b.LTick();
            else
                b.Tick(null);
            EndIfSpent(b, online);
        }
    }

    void Affect(BattleBuff b, bool online)
    {
        if (online)
            b.LAffect();
        else
            b.Affect(null);
        EndIfSpent(b, online);
    }

    void EndIfSpent(BattleBuff b, bool online)
    {
        if (b.lifeTime > 0 || !buffs.Contains(b))
            return;
        buffs.Remove(b);
        if (online)
            b.LEnd();
        else
            b.End(null);
        b.OnRelease();
    }
}
