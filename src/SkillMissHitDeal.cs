using UnityEngine;

/// <summary>
/// Decides whether a skill lands; counts the uses of skills that move creatures around.
/// </summary>
public class SkillMissHitDeal
{
    static SkillMissHitDeal _instance;
    public static SkillMissHitDeal Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SkillMissHitDeal();
            return _instance;
        }
    }

    public int skillUseNum;

    /// <summary>
    /// A skill misses when the roll goes over its hit odds, raised or lowered by the user's DEX rank.
    /// </summary>
    public bool IsMiss(BattlePkmBase user, SkillDataInDB data)
    {
        float odds = data.hitOdds * BattlePkmBase.RankScale(user.GetModifyRanks().DEX);
        return Random.value > odds;
    }

    public void Clear()
    {
        skillUseNum = 0;
    }
}
