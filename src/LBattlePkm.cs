using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature in an online battle, on the server side (LBattleMgr runs the rules on it).
/// Changes the players see (health, switching, acting) go out to every peer through RPCInBattle.
/// </summary>
public class LBattlePkm
{
    public int hashId;
    public string pkmName;
    public int playerId;
    public bool teamLeft;
    public int inBagIndex;
    /// <summary>
    /// True while it waits in the bag; false while it stands in the scene.
    /// </summary>
    public bool inBag = true;
    public bool deaded;

    public int lv;
    public HideValue health;
    public HideValue maxHealth;
    public int attack, defence, specificAttack, specificDefence, speed;
    public int attribute, attribute2;

    public List<SkillData> skills = new List<SkillData>();
    /// <summary>
    /// Skill hashId -> the type it has now (set by buffs).
    /// </summary>
    public Dictionary<int, BattleProp> changgeSkillAttr = new Dictionary<int, BattleProp>();
    public List<Dictionary<int, BattleProp>> changeSkillAttrBuffList = new List<Dictionary<int, BattleProp>>();

    public bool actionAble = true;
    public bool switchAble = true;
    public float AtkScale = 1f;
    public float defScale = 1f;
    /// <summary>
    /// Damage multiplier per BattleProp (1 = none).
    /// </summary>
    public float[] appendNum;
    public int hpShield;
    public bool invincibility;
    public bool skillPhyInvincible;
    public bool skilllapse;
    public int SkillCount;
    public int SmallSkillCount;
    public AbnormalState abnormalState = AbnormalState.None;
    public int abnormalRounds;

    private ModifyRanks modifyRanks = new ModifyRanks();

    /// <summary>
    /// Made from a player's creature when the online battle starts (stats as BattlePkm has them).
    /// </summary>
    public LBattlePkm(PokemonData pd, int playerId, bool teamLeft, int bagIndex)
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
        {
            appendNum[i] = 1f;
        }
    }

    /// <summary>
    /// True when it shows on the left of the local player's scene.
    /// </summary>
    public bool sceneLeft
    {
        get { return teamLeft == RoomMgr.left; }
    }

    public float ActionSpeed()
    {
        return speed * BattlePkm.RankScale(modifyRanks.SPE);
    }

    /// <summary>
    /// The element a skill of this creature has now: changed by a buff, or from its data.
    /// </summary>
    public BattleProp GetSkillAttr(int skillId)
    {
        BattleProp p;
        if (changgeSkillAttr.TryGetValue(skillId, out p))
        {
            return p;
        }
        return (BattleProp)SkillDataMgr.Instance.GetData(skillId).attribute;
    }

    public void ChangeHP(int delta)
    {
        if (deaded && delta > 0)
        {
            return;
        }
        SetHealth((int)health + delta);
    }

    /// <summary>
    /// Kept within 0..maxHealth; at 0 the creature is down.
    /// </summary>
    public void SetHealth(int value)
    {
        health = (HideValue)Mathf.Clamp(value, 0, (int)maxHealth);
        if (health <= 0)
        {
            deaded = true;
        }
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(this);
    }

    public void SetSwitchAble(bool able)
    {
        switchAble = able;
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(this);
    }

    public void SetActionAble(bool able)
    {
        actionAble = able;
        MonoSingleton<RPCInBattle>.Instance.SyncPkmState(this);
    }

    /// <summary>
    /// A skill's hit: stopped by invincibility (or physical invincibility against a physical hit),
    /// the shield takes what it can first. Returns the health it took.
    /// </summary>
    public int ApplyDamage(int dmg, DamageType type)
    {
        if (dmg <= 0 || deaded || invincibility || (skillPhyInvincible && type == DamageType.Physical))
        {
            return 0;
        }
        if (hpShield > 0)
        {
            int absorbed = Mathf.Min(hpShield, dmg);
            hpShield -= absorbed;
            dmg -= absorbed;
        }
        dmg = Mathf.Min(dmg, (int)health);
        ChangeHP(-dmg);
        return dmg;
    }

    public bool CanToAbnormalState(AbnormalState state)
    {
        return state != AbnormalState.None && !deaded && abnormalState == AbnormalState.None;
    }

    public void SetAbnormalState(AbnormalState state)
    {
        abnormalState = state;
        abnormalRounds = state == AbnormalState.Afraid ? 1 : BattlePkm.AbnormalRoundNum;
    }

    /// <summary>
    /// Sleep, Frozen, Palsy, Chaos and Afraid keep it from acting (as in BattlePkm).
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
        {
            return;
        }
        if (abnormalState == AbnormalState.Burn || abnormalState == AbnormalState.Poisoning)
        {
            ChangeHP(-Mathf.Max(1, (int)maxHealth / 8));
        }
        if (--abnormalRounds <= 0)
        {
            abnormalState = AbnormalState.None;
        }
    }

    public ModifyRanks GetModifyRanks()
    {
        return modifyRanks;
    }

    /// <summary>
    /// Adds the ranks, leaving out rises while canAddValue is off and drops while canSubValue is off.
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

    private int Allowed(int v)
    {
        if ((v > 0 && !modifyRanks.canAddValue) || (v < 0 && !modifyRanks.canSubValue))
        {
            return 0;
        }
        return v;
    }
}
