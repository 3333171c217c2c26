/*
 * Buff_RanksModifier adds a stored set of stat rank changes to its target. ModifyRanks holds seven
 * integer ranks (ATK, DEF, SATK, SDEF, SPE, CRI, DEX) and two permission flags. Affect adds the
 * ranks in the local battle and LAffect in the online battle, both through the target's
 * ModifyRanksAddValue, and a missing target sets lifeTime to 0. ModifyRanks can also turn its
 * ranks into sign arrays for animation and icon names for display, and it can zero one rank by
 * index.
 */
using System.Collections.Generic;

/// <summary>
/// Buff Action 修改属性等级
/// </summary>
public class Buff_RanksModifier : BattleBuff
{
    /// <summary>
    /// Starts as an empty set of ranks, so a buff without Init still holds a non-null value.
    /// </summary>
    public ModifyRanks modifyRanks = new ModifyRanks();

    public Buff_RanksModifier() { }

    public override BattleBuff Create()
    {
        return new Buff_RanksModifier();
    }

    public void Init(ModifyRanks modifyRanks)
    {
        // Stores the given object itself, not a copy. OnCopyFrom is where a clone is taken, so a
        // copied buff does not share its ModifyRanks instance with its source.
        this.modifyRanks = modifyRanks;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        this.modifyRanks = (rawBuff as Buff_RanksModifier).modifyRanks.Clone();
    }

    public override void Affect(System.Action callback)
    {
        BattlePkm target = Target();
        if (target == null)
        {
            lifeTime = 0;
        }
        else
        {
            // In the local battle only, a target with immuneRankDown equal to 1 has canSubValue
            // cleared on its own ranks before the change is added.
            if (target.immuneRankDown == 1)
            {
                target.GetModifyRanks().canSubValue = false;//免疫属性下降
            }

            target.ModifyRanksAddValue(this.modifyRanks);
        }
        base.Affect(callback);
    }

    public override void LAffect()
    {
        LBattlePkm target = LTarget();
        if (target == null)
        {
            lifeTime = 0;
        }
        else
        {
            target.ModifyRanksAddValue(this.modifyRanks);
        }
    }
}

/// <summary>
/// 属性等级
/// </summary>
[System.Serializable]
public class ModifyRanks
{
    public int ATK;
    public int DEF;
    public int SATK;
    public int SDEF;
    public int SPE;
    public int CRI;
    public int DEX;

    /// <summary>
    /// These flags are hidden from the Unity inspector. Clone copies them, but AddValue and
    /// SubValue leave them alone.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool canSubValue = true;
    [UnityEngine.HideInInspector]
    public bool canAddValue = true;

    public ModifyRanks()
    {
    }

    /// <summary>
    /// Copies field by field, including both flags, so edits to the clone do not reach the
    /// original.
    /// </summary>
    public ModifyRanks Clone()
    {
        return new ModifyRanks()
        {
            ATK = ATK,
            DEF = DEF,
            SATK = SATK,
            SDEF = SDEF,
            SPE = SPE,
            CRI = CRI,
            DEX = DEX,

            canSubValue = canSubValue,
            canAddValue = canAddValue
        };
    }

    /// <summary>
    /// Adds each of the seven ranks of other without bounds checks. For example ATK 1 plus ATK 2
    /// gives 3, and SubValue reverses it.
    /// </summary>
    public void AddValue(ModifyRanks other)
    {
        this.ATK += other.ATK;
        this.DEF += other.DEF;
        this.SATK += other.SATK;
        this.SDEF += other.SDEF;
        this.SPE += other.SPE;
        this.DEX += other.DEX;
        this.CRI += other.CRI;
    }

    public void SubValue(ModifyRanks other)
    {
        this.ATK -= other.ATK;
        this.DEF -= other.DEF;
        this.SATK -= other.SATK;
        this.SDEF -= other.SDEF;
        this.SPE -= other.SPE;
        this.DEX -= other.DEX;
        this.CRI -= other.CRI;
    }

    /// <summary>
    /// 返回能力动画数组
    /// </summary>
    public int[] GetAbnAnims()
    {
        // Index order is ATK, DEF, SATK, SDEF, SPE, DEX, CRI, with each value reduced to -1, 0 or
        // 1. ATK 3 and SPE -2 give [1,0,0,0,-1,0,0]. This puts DEX at 5 and CRI at 6, the reverse
        // of ResetModifyRanks.
        int[] anims = new int[7];
        anims[0] = this.ATK == 0 ? 0 : this.ATK > 0 ? 1 : -1;
        anims[1] = this.DEF == 0 ? 0 : this.DEF > 0 ? 1 : -1;
        anims[2] = this.SATK == 0 ? 0 : this.SATK > 0 ? 1 : -1;
        anims[3] = this.SDEF == 0 ? 0 : this.SDEF > 0 ? 1 : -1;
        anims[4] = this.SPE == 0 ? 0 : this.SPE > 0 ? 1 : -1;
        anims[5] = this.DEX == 0 ? 0 : this.DEX > 0 ? 1 : -1;
        anims[6] = this.CRI == 0 ? 0 : this.CRI > 0 ? 1 : -1;
        return anims;
    }

    /// <summary>
    /// 依照正负决定箭头播放数
    /// </summary>
    public List<string> GetIcons()
    {
        // Each rank adds at most one name: the up name when positive, the down name when negative.
        // Names go in the order ATK, DEF, SPE, SATK, SDEF, so ATK 2 with DEF -1 yields atk_up then
        // def_down.
        List<string> returnList = new List<string>();
        if (this.ATK > 0)//攻击上升图标
        {
            if (!string.IsNullOrEmpty("atk_up") && !returnList.Contains("atk_up"))
            {
                returnList.Add("atk_up");
            }
        }
        else if (this.ATK < 0)//攻击下降图标
        {
            if (!string.IsNullOrEmpty("atk_down") && !returnList.Contains("atk_down"))
            {
                returnList.Add("atk_down");
            }
        }
        if (this.DEF > 0)//防御上升图标
        {
            if (!string.IsNullOrEmpty("def_up") && !returnList.Contains("def_up"))
            {
                returnList.Add("def_up");
            }
        }
        else if (this.DEF < 0)
        {
            if (!string.IsNullOrEmpty("def_down") && !returnList.Contains("def_down"))
            {
                returnList.Add("def_down");
            }
        }
        if (this.SPE > 0)
        {
            if (!string.IsNullOrEmpty("spe_up") && !returnList.Contains("spe_up"))
            {
                returnList.Add("spe_up");
            }
        }
        else if (this.SPE < 0)
        {
            if (!string.IsNullOrEmpty("spe_down") && !returnList.Contains("spe_down"))
            {
                returnList.Add("spe_down");
            }
        }

        if (this.SATK > 0)
        {
            if (!string.IsNullOrEmpty("specialAtk_up") && !returnList.Contains("specialAtk_up"))
            {
                returnList.Add("specialAtk_up");
            }
        }
        else if (this.SATK < 0)
        {
            if (!string.IsNullOrEmpty("specialAtk_down") && !returnList.Contains("specialAtk_down"))
            {
                returnList.Add("specialAtk_down");
            }
        }
        if (this.SDEF > 0)
        {
            if (!string.IsNullOrEmpty("specialDef_up") && !returnList.Contains("specialDef_up"))
            {
                returnList.Add("specialDef_up");
            }
        }
        else if (this.SDEF < 0)
        {
            if (!string.IsNullOrEmpty("specialDef_down") && !returnList.Contains("specialDef_down"))
            {
                returnList.Add("specialDef_down");
            }
        }

        if (this.DEX > 0)
        {
            if (!string.IsNullOrEmpty("dexterity_up") && !returnList.Contains("dexterity_up"))
            {
            }
        }
        else if (this.DEX < 0)
        {
            if (!string.IsNullOrEmpty("dexterity_down") && !returnList.Contains("dexterity_down"))
            {

            }
        }

        if (this.CRI > 0)
        {
            if (!string.IsNullOrEmpty("critical_up") && !returnList.Contains("critical_up"))
            {
            }
        }
        else if (this.CRI < 0)
        {
            if (!string.IsNullOrEmpty("critical_down") && !returnList.Contains("critical_down"))
            {

            }
        }

        return returnList;
    }

    /// <summary>
    /// 改变清除ModifyRanks
    /// </summary>
    public static void ResetModifyRanks(ModifyRanks mr, int rankIndex)
    {
        // Indexes 0 to 6 map to ATK, DEF, SATK, SDEF, SPE, CRI, DEX; any other index leaves mr
        // unchanged.
        switch (rankIndex)
        {
            case 0:
                mr.ATK = 0;
                break;
            case 1:
                mr.DEF = 0;
                break;
            case 2:
                mr.SATK = 0;
                break;
            case 3:
                mr.SDEF = 0;
                break;
            case 4:
                mr.SPE = 0;
                break;
            case 5:
                mr.CRI = 0;
                break;
            case 6:
                mr.DEX = 0;
                break;
            default:
                break;
        }
    }
}
