using System;
using UnityEngine;

[Serializable]
public class SkillData
{
    public int hashId;
    public int times;

    /// <summary>
    /// Cached upper limit, loaded from the database entry on first use of MaxTimes; Clone leaves it
    /// unset, so a copy loads it again.
    /// </summary>
    private int maxTimes;

    public SkillData() { }

    public SkillDataInDB GetDatabase()
    {
        return SkillDataMgr.Instance.GetData(this.hashId);
    }

    public void ResetTimes()
    {
        this.times = MaxTimes();
    }

    /// <summary>
    /// 是否已经到达极限(不能再升级)
    /// </summary>
    public bool IsMaxTimes()
    {
        return times == MaxTimes();
    }

    public int Times()
    {
        return times;
    }

    public int MaxTimes()
    {
        // A stored limit of zero or less counts as not loaded, so the database is asked again on
        // every call.
        if (maxTimes <= 0)
        {
            maxTimes = GetDatabase().times;
        }
        return maxTimes;
    }
    /// <summary>
    /// 添加等级
    /// </summary>
    /// <param name="amount">加多少级 可以为正负</param>
    public int ChangTimes(int amount)
    {
        if (amount != 0)
        {
            // The result is clamped to 0..MaxTimes(): with times 3 and a limit of 5, adding 4
            // gives 5 and adding -10 gives 0.
            this.times = (Mathf.Clamp(this.times + amount, 0, MaxTimes()));
        }
        return times;
    }

    /// <summary>
    /// 从当前等级切换成另一个等级
    /// </summary>
    /// <param name="toTimes">要转换成的级数</param>
    public int SetTimes(int toTimes)
    {
        // Out-of-range levels are clamped, not rejected.
        this.times = Mathf.Clamp(toTimes, 0, MaxTimes());
        return this.times;
    }

    public SkillData Clone()
    {
        return new SkillData
        {
            hashId = this.hashId,
            times = this.times
        };
    }

    public override string ToString()
    {
        return $"{Times()}/{MaxTimes()}";
    }
}
