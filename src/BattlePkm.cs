using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A creature in the single-player battle (the shown side). Made from the player's or the
/// enemy's PokemonData when the battle starts; its view is a BattlePkmControl.
/// </summary>
public class BattlePkm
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
    public BattlePlayer player;
    public PokemonData data;

    public float atkscale = 1f;
    public float defscale = 1f;
    /// <summary>Damage scale of this creature's skills per element (BattleProp number).</summary>
    public float[] appendNum;
    /// <summary>Damage the shield takes before health; never below 0.</summary>
    public int hpShield
    {
        get { return shield; }
        set { shield = Mathf.Max(0, value); }
    }
    int shield;
    public int immuneRankDown;
    public bool invincibility;
    public bool skillPhyInvincible;
    /// <summary>Set when its skill of this action failed (missed).</summary>
    public bool skilllapse;
    public int SkillCount;
    public int SmallSkillCount;

    public AbnormalState abnormalState = AbnormalState.None;
    public int abnormalRounds;
    public List<AbnormalState> immuneStates = new List<AbnormalState>();

    public List<BattleBuff> buffs = new List<BattleBuff>();

    ModifyRanks modifyRanks = new ModifyRanks();
    BattlePkmControl control;

    /// <summary>Rounds an ailment lasts.</summary>
    public const int AbnormalRoundNum = 3;

    public BattlePkm(PokemonData pd, BattlePlayer owner, int bagIndex)
    {
        data = pd;
        PokemonDataInDB db = pd.GetDatabase();
        hashId = pd.hashId;
        pkmName = db.GetName();
        lv = pd.lv;
        player = owner;
        playerId = owner.playerId;
        teamLeft = owner.teamLeft;
        inBagIndex = bagIndex;
        attribute = db.attribute;
        attribute2 = db.attribute2;
        immuneRankDown = db.immuneRankDown;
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
    /// Health stays within 0..maxHealth; at 0 the creature is knocked out.
    /// </summary>
    public void ChangeHealth(int delta)
    {
        if (deaded && delta > 0)
            return;
        int h = Mathf.Clamp((int)health + delta, 0, (int)maxHealth);
        health = (HideValue)h;
        if (h == 0)
            deaded = true;
    }

    /// <summary>
    /// Invincibility (or physical invincibility against a physical hit) stops it; the shield takes
    /// what it can first.
    /// </summary>
    public void ApplyDamage(DmgInfo info)
    {
        info.dealt = 0;
        if (info.dmg <= 0 || deaded)
            return;
        if (invincibility || (skillPhyInvincible && info.damageType == DamageType.Physical))
        {
            BattleMsg.Log(teamLeft, pkmName + " 0");
            return;
        }
        int dmg = info.dmg;
        if (hpShield > 0)
        {
            int absorbed = Mathf.Min(hpShield, dmg);
            hpShield -= absorbed;
            dmg -= absorbed;
        }
        dmg = Mathf.Min(dmg, (int)health);
        ChangeHealth(-dmg);
        info.dealt = dmg;
        BattleMsg.Log(teamLeft, pkmName + " -" + dmg);
    }

    public bool CanToAbnormalState(AbnormalState state)
    {
        return state != AbnormalState.None && !deaded && abnormalState == AbnormalState.None && !immuneStates.Contains(state);
    }

    public void SetAbnormalState(AbnormalState state)
    {
        abnormalState = state;
        abnormalRounds = state == AbnormalState.Afraid ? 1 : AbnormalRoundNum;
        BattleMsg.Log(teamLeft, pkmName + " " + state);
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
            ChangeHealth(-dmg);
            BattleMsg.Log(teamLeft, pkmName + " " + abnormalState + " -" + dmg);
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

    public BattlePkmControl GetControl()
    {
        if (control == null)
        {
            control = new GameObject(pkmName).AddComponent<BattlePkmControl>();
            control.pkm = this;
        }
        return control;
    }

    public void DestroyControl()
    {
        if (control != null)
            Object.Destroy(control.gameObject);
    }

    /// <summary>
    /// The creature of that player's side at that bag slot, or null.
    /// </summary>
    public static BattlePkm GetPkmInTeam(int playerId, bool teamLeft, int inBagIndex)
    {
        BattlePlayer p = MonoSingleton<BattleMgr>.Instance.GetPlayer(teamLeft, playerId);
        if (p == null)
            return null;
        List<BattlePkm> owned = p.GetOwned();
        for (int i = 0; i < owned.Count; i++)
        {
            if (owned[i].inBagIndex == inBagIndex)
                return owned[i];
        }
        return null;
    }

    /// <summary>
    /// The side's creatures on the field (knocked out ones too, until they are replaced).
    /// </summary>
    public static List<BattlePkm> GetAllPkms(bool teamLeft)
    {
        List<BattlePkm> list = new List<BattlePkm>();
        foreach (BattlePlayer p in MonoSingleton<BattleMgr>.Instance.GetPlayers(teamLeft))
        {
            foreach (BattlePkm pkm in p.GetOwned())
            {
                if (!pkm.inBag)
                    list.Add(pkm);
            }
        }
        return list;
    }

    public static BattlePkm GetPkmInSceneNotDeadedRandom(bool teamLeft)
    {
        List<BattlePkm> list = GetAllPkms(teamLeft).FindAll(p => !p.deaded);
        if (list.Count == 0)
            return null;
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Every creature of the list gets the average of their health (dropped fractions).
    /// </summary>
    public static void AverageHealth(List<BattlePkm> list)
    {
        if (list.Count == 0)
            return;
        int sum = 0;
        foreach (BattlePkm p in list)
            sum += (int)p.health;
        int avg = sum / list.Count;
        foreach (BattlePkm p in list)
            p.ChangeHealth(avg - (int)p.health);
    }

    /// <summary>
    /// How many of the player's (left) creatures are still standing.
    /// </summary>
    public static int GetPkmSize()
    {
        int n = 0;
        foreach (BattlePlayer p in MonoSingleton<BattleMgr>.Instance.GetPlayers(true))
            n += p.GetOwned().FindAll(x => !x.deaded).Count;
        return n;
    }
}
