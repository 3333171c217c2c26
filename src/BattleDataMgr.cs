using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle numbers: the damage formula and the per-element additions.
/// </summary>
public class BattleDataMgr
{
    static BattleDataMgr _instance;
    public static BattleDataMgr Instance
    {
        get
        {
            if (_instance == null)
                _instance = new BattleDataMgr();
            return _instance;
        }
    }

    /// <summary>
    /// Set when a buff did something at round end that the battle waits a moment for.
    /// </summary>
    public bool sjWait;

    /// <summary>
    /// Additions by kind and element; an element without one counts 1.
    /// </summary>
    public Dictionary<BattleAdditionType, Dictionary<int, float>> additions = new Dictionary<BattleAdditionType, Dictionary<int, float>>();

    public float GetBADS(BattleAdditionType type, int attribute)
    {
        Dictionary<int, float> d;
        float v;
        if (additions.TryGetValue(type, out d) && d.TryGetValue(attribute, out v))
            return v;
        return 1f;
    }

    public static DmgInfo CaculateDamage(BattlePkm user, SkillDataInDB data, BattlePkm target)
    {
        return new DmgInfo { damageType = data.damageType, dmg = Damage(user, data, target, user.atkscale, target.defscale) };
    }

    /// <summary>
    /// (lv * 2 / 5 + 2) * power * atk / def / 50 + 2, then scaled by the side's element scale,
    /// the user's appendNum and attack scale, the target's defence scale and the user's element
    /// additions. The power is the skill's plus what the user's buffs of that skill add; status
    /// skills deal nothing. Both battles (shown and online) count with it.
    /// </summary>
    public static int Damage(BattlePkmBase user, SkillDataInDB data, BattlePkmBase target, float atkscale, float defscale)
    {
        int power = data.power;
        for (int i = 0; i < user.buffs.Count; i++)
        {
            if (user.buffs[i].hashId == data.hashId)
                power += user.buffs[i].GetPower();
        }
        if (data.damageType == DamageType.Status || power <= 0)
            return 0;
        bool phy = data.damageType == DamageType.Physical;
        ModifyRanks ur = user.GetModifyRanks();
        ModifyRanks tr = target.GetModifyRanks();
        float atk = phy ? user.attack * BattlePkmBase.RankScale(ur.ATK) : user.specificAttack * BattlePkmBase.RankScale(ur.SATK);
        float def = phy ? target.defence * BattlePkmBase.RankScale(tr.DEF) : target.specificDefence * BattlePkmBase.RankScale(tr.SDEF);
        int prop = (int)user.GetSkillAttr(data.hashId);
        float dmg = (user.lv * 2 / 5 + 2) * power * atk / Mathf.Max(1f, def) / 50f + 2f;
        dmg *= DmgScale.Get(prop, user.teamLeft) * user.appendNum[prop] * atkscale / defscale;
        dmg *= Instance.GetBADS(BattleAdditionType.EDC, user.attribute) * Instance.GetBADS(BattleAdditionType.EDC, user.attribute2);
        return Mathf.FloorToInt(dmg);
    }
}
