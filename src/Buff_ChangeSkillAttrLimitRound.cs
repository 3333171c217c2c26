/*
 * For the buff's lifetime, maps every skill of the target to afterProp and records each skill's
 * database attribute in beforeChanggeSkillAttr. That map object is also pushed onto the target's
 * changeSkillAttrBuffList, where Buff_ChangeSkillAttr may rewrite it. End writes the recorded
 * values back, removes the map from the list, and sets the field to null. Affect must run before
 * End on the same instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Buff_ChangeSkillAttrLimitRound : BattleBuff
{

    public BattleProp afterProp;

    /// <summary>
    /// Keyed by skill hashId, holding the attribute to restore. OnCopyFrom does not copy it, so
    /// each copy starts with its own empty map.
    /// </summary>
    Dictionary<int, BattleProp> beforeChanggeSkillAttr = new Dictionary<int, BattleProp>();

    public void Init(BattleProp afterProp)
    {
        this.afterProp = afterProp;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_ChangeSkillAttrLimitRound buff = rawBuff as Buff_ChangeSkillAttrLimitRound;
        afterProp = buff.afterProp;
    }

    public override BattleBuff Create()
    {
        return new Buff_ChangeSkillAttrLimitRound();
    }

    public override void Affect(Action callback)
    {
        BattlePkm pkm = Target();
        for (int i = 0; i < pkm.skills.Count; i++)
        {
            BattleProp rawAttr = (BattleProp)pkm.skills[i].GetDatabase().attribute;
            int id = pkm.skills[i].GetDatabase().hashId;
            // Add throws on a repeated key, so two skills sharing a hashId make this step fail.
            beforeChanggeSkillAttr.Add(id, rawAttr);
            pkm.changgeSkillAttr[pkm.skills[i].GetDatabase().hashId] = afterProp;
        }
        // The map itself is pushed, not a copy, so End can find it with Contains and Remove.
        pkm.changeSkillAttrBuffList.Add(beforeChanggeSkillAttr);
        base.Affect(callback);
    }

    public override void End(Action callback)
    {
        BattlePkm pkm = Target();
        foreach (KeyValuePair<int, BattleProp> kvp in beforeChanggeSkillAttr)
        {
            // Restores whatever the map holds now, which may be afterSkillAttr if
            // Buff_ChangeSkillAttr rewrote it meanwhile.
            pkm.changgeSkillAttr[kvp.Key] = kvp.Value;
        }
        if (pkm.changeSkillAttrBuffList.Contains(beforeChanggeSkillAttr))
        {
            pkm.changeSkillAttrBuffList.Remove(beforeChanggeSkillAttr);
        }
        
        this.beforeChanggeSkillAttr = null;
        base.End(callback);
    }

    public override void LAffect()
    {
        LBattlePkm pkm = LTarget();
        for (int i = 0; i < pkm.skills.Count; i++)
        {
            BattleProp rawAttr = (BattleProp)pkm.skills[i].GetDatabase().attribute;
            int id = pkm.skills[i].GetDatabase().hashId;
            beforeChanggeSkillAttr.Add(id, rawAttr);
            pkm.changgeSkillAttr[pkm.skills[i].GetDatabase().hashId] = afterProp;
        }
        pkm.changeSkillAttrBuffList.Add(beforeChanggeSkillAttr);

    }

    public override void LEnd()
    {
        LBattlePkm pkm = LTarget();
        foreach (KeyValuePair<int, BattleProp> kvp in beforeChanggeSkillAttr)
        {
            pkm.changgeSkillAttr[kvp.Key] = kvp.Value;
        }
        if (pkm.changeSkillAttrBuffList.Contains(beforeChanggeSkillAttr))
        {
            pkm.changeSkillAttrBuffList.Remove(beforeChanggeSkillAttr);
        }
        
        this.beforeChanggeSkillAttr = null;
    }
}
