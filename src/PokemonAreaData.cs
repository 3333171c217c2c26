/*
 * Holds per-area encounter settings and save-data records used by Unity serialization. In
 * PokemonAreaSettings, aiSettings, areaTypes and aiSettingsWeight are parallel lists indexed
 * together. Their last dateCount entries are kept out of the regular pick and read separately by
 * the rare-entry getters. Encounters are chosen either uniformly or by weight within one area
 * type. Other members work out a per-turn runaway probability, an immunity list and a weekday
 * taken from a server timestamp. The remaining classes are plain serialized records and
 * ScriptableObject containers that return their serialized lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class PokemonAreaSettings
{
    public int areaId = 0; //区域ID
    public float odds = 0; //能触发的几率
    public List<int> aiSettings = new List<int>();
    public List<int> dateOfEmergence;
    public List<int> areaTypes = new List<int>();
    public List<int> aiSettingsWeight = new List<int>();
    [Range(0, 1)]    
    public List<float> runawayProbability;
    public List<RareElfImmuneState> elveCharacteristic;
    public List<AbnormalState> abnormalStateList = new List<AbnormalState>();

    /// <summary>
    /// Cached result of the last ElvesRunWayRate call.
    /// </summary>
    private float m_Probability = 0; //被击中概率
    private int m_GetWeek = 0;
    private GameData m_GameDate = null;

    /// <summary>
    /// 精灵信息数量
    /// </summary>
    public int dateCount
    {
        get
        {
            // The number of dateOfEmergence entries sets how many trailing entries of the parallel
            // lists are held back from GetPokemonAIId.
            return dateOfEmergence.Count;
        }
    }

    public int GetRareElvPkmId(int areaType = -100)
    {
        // Reads areaTypes at the index of aiSettings' last entry. The result is the last
        // aiSettings id if its area type matches, otherwise -1.
        int type = areaTypes[aiSettings.Count - 1];
        if (type == areaType)
        {
            return aiSettings[aiSettings.Count - 1];
        }

        return -1;
    }

    /// <summary>
    /// 触发场景类型
    /// </summary>
    public int GetFightSceneType()
    {
        // Returns the last areaTypes entry.
        return areaTypes[areaTypes.Count - 1];
        
    }

    /// <summary>
    /// 獲取稀有精灵出现概率
    /// </summary>
    public float GetRareElvesAppearProbability()
    {
        if (dateCount > 0)
            return aiSettingsWeight[aiSettingsWeight.Count - dateCount];
        return 0;
    }

    /// <summary>
    /// 获取保存的重制日期
    /// </summary>
    public int GetAssetsWeek()
    {
        // Returns the first dateOfEmergence entry, or 0 when the list is empty.
        if (dateOfEmergence.Count > 0)
            return dateOfEmergence[0];
        return 0;
    }

    /// <summary>
    /// 增加每日刷新机制无视返回存档时间
    /// </summary>
    public void GetStampTime(string worldTime)
    {        
        if(worldTime != string.Empty)
        {
            // Drops the first two characters, as CheckEvent does with its answer. The weekday (0 =
            // Sunday) is also pushed to MapManager.Instance.date.
            string timeStamp = (worldTime).Substring(2);      
            m_GetWeek = TimeToChange(ToChangeType.Week,timeStamp);
            MapManager.Instance.date = m_GetWeek;
        }
    }

    /// <summary>
    /// 时间转换
    /// </summary>
    private int TimeToChange(ToChangeType type ,string time)
    {
        int week = 0;
        switch (type)
        {
            case ToChangeType.Week:
                {
                    // Formats the date as yyyy/MM/dd, then splits the year into its century and
                    // two-digit year for Zeller's congruence.
                    string[] dateParts = StampToDateTime(time).ToString("yyyy/MM/dd").Split('/');

                    int century = Convert.ToInt32(dateParts[0].Substring(0, 2));
                    int year = Convert.ToInt32(dateParts[0].Substring(2, 2));
                    int month = Convert.ToInt32(dateParts[1]);
                    int day = Convert.ToInt32(dateParts[2]);

                    //判断月份及年:如果月份小于3则月份加12，且年减1
                    if (month >= 3 && month <= 14)
                    {

                    }
                    else
                    {
                        // January and February count as months 13 and 14 of the previous year.
                        // Example: 2000-01-01 becomes century 19, year 99, month 13.
                        year--;
                        month += 12;
                        if (year < 0)   //1、2月且年份为整百年时，退到上一世纪的99年
                        {
                            year = 99;
                            century--;
                        }
                    }
                    //计算：
                    //y为年的后两位，c为年的前两位数；
                    //m月，d日；
                    //[c/4]表示c整除以4以后的整数部分；
                    //[y/4]表示y整除以4以后的整数部分；
                    //[26(m+1)/10]表示26(m+1)除以10以后后的整数部分；
                    //日期+年+年/4+世纪/4-2倍世纪+26*（月份+1）/10+日期-1
                    week = year + year / 4 + century / 4 - 2 * century + 26 * (month + 1) / 10 + day - 1;
                    if (week < 0)
                        return (week % 7 + 7) % 7;
                   
                    return week % 7;//判断最终算出的余数为几（0位星期天，1位星期一）
                }
        }
        return week;
    }

    /// <summary>
    /// 时间戳转换为日期
    /// </summary>
    private DateTime StampToDateTime(string timeStamp)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        //三位为14个0 两位则为16个0
        long lTime = long.Parse(timeStamp+ "0000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }

    /// <summary>
    /// 被击中几率檯
    /// </summary>
    /// <param name="truns">檯準</param>
    public float ElvesRunWayRate(int truns)
    {
        // Starts from the first entry, or 0 if the list is empty. The second entry is added once
        // for every turn after the first.
        m_Probability = runawayProbability.Count > 0 ? runawayProbability[0] : 0;
        if ((m_Probability < 1) && (runawayProbability.Count > 1))
        {
            // Rounded to two decimals through a string round-trip. Example: [0.2, 0.1] at turn 3
            // gives 0.2 + 0.1 × 2 = 0.4. The cap at 1 below applies only when the first entry is
            // already 1 or more.
            m_Probability = float.Parse((m_Probability + runawayProbability[1] * (truns - 1)).ToString("f2"));
        }
        else if (m_Probability >= 1)
        {
            m_Probability = 1;
        }
        return m_Probability;
    }

    public RareElfImmuneState GetElvesCharacteristic(RareElfImmuneState state)
    {
        switch (state)
        {
            case RareElfImmuneState.None:
            case RareElfImmuneState.ImmuneSleep:
            case RareElfImmuneState.ImmuneBound:
            case RareElfImmuneState.ImmunePoisoning:
            case RareElfImmuneState.ImmuneBurn:
            case RareElfImmuneState.ImmunePalsy:
            case RareElfImmuneState.ImmuneFrozen:
            case RareElfImmuneState.ImmuneChaos:
            case RareElfImmuneState.ImmuneAfraid:
                // Concrete states pass through unchanged.
                return state;
            case RareElfImmuneState.RandomState:
                // Random.Range with ints excludes the upper bound, so the pick spans index 1 to
                // Count-1 and never returns entry 0.
                return elveCharacteristic[UnityEngine.Random.Range(1, elveCharacteristic.Count)];
            default:
                break;
        }
        return RareElfImmuneState.None;
    }

    private List<AbnormalState> AddToList(AbnormalState state)
    {
        // Adds the state only if absent, so repeated immunities appear once in abnormalStateList.
        if (!abnormalStateList.Contains(state))
            abnormalStateList.Add(state);
        return abnormalStateList;
    }

    /// <summary>
    /// 获取变化的免疫效果枚举
    /// </summary>
    private List<AbnormalState> GetAbnEnmuList()
    {
        List<AbnormalState> abn = new List<AbnormalState>();
        // Replaces the shared abnormalStateList with a fresh list, so each call rebuilds the
        // immunities from scratch.
        abnormalStateList = abn;
        for (int i = 0; i < elveCharacteristic.Count; i++)
        {
            RareElfImmuneState Immune = GetElvesCharacteristic(elveCharacteristic[i]);
            // A single None entry, even one produced by RandomState, abandons the whole list and
            // returns null.
            if (Immune == RareElfImmuneState.None)
                return null;
            switch (Immune)
            {
                case RareElfImmuneState.ImmuneSleep:
                    abn = AddToList(AbnormalState.Sleep);
                    break;
                case RareElfImmuneState.ImmuneBound:
                    // ImmuneBound adds AbnormalState.None.
                    abn = AddToList(AbnormalState.None);
                    break;
                case RareElfImmuneState.ImmunePoisoning:
                    abn = AddToList(AbnormalState.Poisoning);
                    break;
                case RareElfImmuneState.ImmuneBurn:
                    abn = AddToList(AbnormalState.Burn);
                    break;
                case RareElfImmuneState.ImmunePalsy:
                    abn = AddToList(AbnormalState.Palsy);
                    break;
                case RareElfImmuneState.ImmuneFrozen:
                    abn = AddToList(AbnormalState.Frozen);
                    break;
                case RareElfImmuneState.ImmuneChaos:
                    abn = AddToList(AbnormalState.Chaos);
                    break;
                case RareElfImmuneState.ImmuneAfraid:
                    abn = AddToList(AbnormalState.Afraid);
                    break;
                default:
                    break;
            }
        }
        return abn;
    }

    /// <summary>
    /// 设置免疫效果
    /// </summary>
    public List<AbnormalState> SetImmune()
    {
        // Returns GetAbnEnmuList's result: null when any characteristic resolves to None,
        // otherwise the rebuilt abnormalStateList.
        return GetAbnEnmuList();
    }

    /// <summary>
    /// 发生概率
    /// </summary>
    public float GetOddsInArea()
    {
        return odds;
    }

    /// <summary>
    /// 根据目标对象   随机  场景等级 返回ID 更改天气概率
    /// </summary>
    public int GetPokemonAIId(int areaType = -100)
    {
        // Only the leading entries are eligible; the trailing dateCount entries are left for
        // GetRareElvPkmId. Example: 6 ids with dateCount 1 leaves 5.
        int aiCount = aiSettings.Count - dateCount;
        if (aiCount <= 0)
        {
            return -1;
        }

        if (areaType == -100)
        {
            // -100 is the default meaning no area filter: picks uniformly among the eligible ids.
            return aiSettings[UnityEngine.Random.Range(0, aiCount)];
        }

        aiCount = aiSettings.Count - dateCount;
        List<int> aiSis = new List<int>();
        List<int> aiSiWeight = new List<int>();
        // Keeps the ids whose area type matches, together with their weights, and returns -1 when
        // none match.
        for (int i = 0; i < aiCount; i++)
        {
            int type = areaTypes[i];
            if (type == areaType)
            {
                aiSis.Add(aiSettings[i]);
                aiSiWeight.Add(aiSettingsWeight[i]);
            }
        }

        aiCount = aiSis.Count;
        if (aiCount == 0)
        {
            return -1;
        }

        return WeightPM(aiSis, aiSiWeight);


    }

    public int GetMaxLvInArea()
    {
        // Takes the highest GetMaxLv over every aiSettings id, the held-back entries included. The
        // result is 0 when no settings are found.
        int lv = 0;
        PokemonMgr pkmMgr = PokemonMgr.Instance;
        for (int i = 0, iMax = aiSettings.Count; i < iMax; i++)
        {
            PokemonAISettings ai = pkmMgr.GetPokemonAISettings(aiSettings[i]);
            if (ai != null)
            {
                int lvTemp = ai.GetMaxLv();
                if (lv < lvTemp)
                {
                    lv = lvTemp;
                }
            }
        }

        return lv;
    }

    int WeightPM(List<int> aiSi, List<int> aiSiWeight)
    {
        int totalWeight = 0;                     //权值总和
        for (int i = 0; i < aiSiWeight.Count; i++)
        {
            totalWeight += aiSiWeight[i];        //计算权值总和                    
        }
        // Random.value lies in [0, 1], so curWeight lies between 0 and the total weight.
        int curWeight = Mathf.CeilToInt(UnityEngine.Random.value * totalWeight);  //当前概率数
        int suId = 0;                       //没有随机精灵设0
        // Walks backwards, removing each weight from the running total. Index i wins when the
        // weights before i sum to less than curWeight. Example: weights [10, 30, 60] with
        // curWeight 35: at i = 2 the remainder is 40, which is not below 35; at i = 1 it is 10, so
        // index 1 is chosen. A curWeight of 0 falls through to index 0.
        for (int i = aiSiWeight.Count - 1; i >= 0; i--)
        {
            totalWeight -= aiSiWeight[i];
            if (totalWeight < curWeight)
            {
                suId = i;
                break;
            }
        }
        return aiSi[suId];
    }
}

#region 副本锁定类
/// <summary>
/// 副本挑战结构
/// </summary>
[System.Serializable]
public class FCLvdata
{
    public List<NPCLoadData> npcList = new List<NPCLoadData>(); //npc列表
    public int inLV = 0;                                        //当前通过的层级
    public int reviveTimes = 0;                                 //复活次数
    /// <summary>
    /// Progress record for one locked challenge, serialized with the save data.
    /// </summary>
    public int lockState;                                       //副本状态 1是成功 0是失败 -1是未挑战
    public bool InFight = false;
    public bool fightSucces = false;                             //是否通关
    public int maxLayer = 1;
    /// <summary>
    /// Battle states kept as a list alongside npcList.
    /// </summary>
    public List<NPCBattleState> npcBattleState = new List<NPCBattleState>();  //是否战斗
}
#endregion

#region NPC连接数据存储
/// <summary>
/// NPC链接初始化列表
/// </summary>
[System.Serializable]
public class NPCLoadData
{
    /// <summary>
    /// Saved per-NPC state, looked up by name key and area through GetNPCLoadData.
    /// </summary>
    public string key;             //npc名字的id
    public bool presentedsBool = false;    //是否初始化
    public MapAreaType mapType = 0;        //地图类型
    public GameAreaType areaType = 0;      //场景类型
    public TaskSignType taskSignType = 0;  //任务标记类型
    public int missionId = 0;              //任务ID
    /// <summary>
    /// NamiCaveDailyBattle sets this flag together with x, y and dir when it stores an NPC's final
    /// tile.
    /// </summary>
    public bool usePositionSettings = false;    //使用自定义的位置坐标
    public int x = 0;                           //x坐标
    public int y = 0;                           //y坐标
    public RoleDir dir = 0;                     //位置朝向
    public bool inDefaultAnim = false;          //是否默认动画
    public LoadState loadState = 0;             //加载状态
    public NPCBattleState battleState = 0;                      //战斗状态
    public bool isEscaped = false;              //是否放跑了
    /// <summary>
    /// NamiCaveDailyBattle's refresh sets this back to false for three first-floor NPCs.
    /// </summary>
    public bool ignoreBlock = false;         //是否忽略阻挡
}
#endregion

#region 训练大会挑战结构
/// <summary>
/// 挑战精灵挑战结构
/// </summary>
public class FightClubScriptMgr:ScriptableObject                       
{
	FightClubScriptMgr mgr = null;	
	/// <summary>
	/// The list is private but serialized, so it is filled from the asset in the Inspector. GetData
	/// returns that same list instance.
	/// </summary>
	[SerializeField]	
	List<FightClubData> datalist = null;
	public List<FightClubData> GetData()
	{                
		return datalist;
	}
}
#endregion

#region 兑换所-- 预备沟通代码逻辑
/// <summary>
/// Serialized so that instances can be stored inside ExchangeScript's datalist.
/// </summary>
[System.Serializable]
public class Exchangedata
{
    public int ver = 0;                      // 版本
    public int id = 1;                       // 互换点Id
    public int exchangeItemId = 2; // 兑换材料id
    public int NeedItemID = 3;               // 需要的道具
    public int NeedItemNum = 4;     //需要的道具数量
    public int exchangeItemNum = 5; //兑换后的精灵数量
}

/// <summary>
/// 互换点数据
/// </summary>
public class ExchangeScript : ScriptableObject
{
    ExchangeScript mgr = null;

    /// <summary>
    /// Filled from the asset in the Inspector. GetData returns the list instance itself, so changes
    /// made by callers affect the loaded asset data.
    /// </summary>
    [SerializeField]
    List<Exchangedata> datalist = null;

    public List<Exchangedata> GetData()
    {
        return datalist;
    }
}
#endregion
