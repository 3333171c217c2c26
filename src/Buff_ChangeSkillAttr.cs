/*
 * Reassigns the attribute of the target's skills. Each skill whose database attribute equals
 * orginalSkillAttr is mapped to afterSkillAttr in changgeSkillAttr, keyed by the skill's hashId.
 * Every entry of every saved map in changeSkillAttrBuffList is also overwritten with
 * afterSkillAttr. The L path does the same and sends each change through RPCInBattle. This class
 * defines no End, so nothing here restores the earlier values.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Buff_ChangeSkillAttr : BattleBuff
{
    public BattleProp orginalSkillAttr;
    public BattleProp afterSkillAttr;

    public void Init(BattleProp rawProp, BattleProp toProp)
    {
        this.orginalSkillAttr = rawProp;
        this.afterSkillAttr = toProp;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_ChangeSkillAttr buff = rawBuff as Buff_ChangeSkillAttr;

        orginalSkillAttr = buff.orginalSkillAttr;
        afterSkillAttr = buff.afterSkillAttr;
    }

    public override BattleBuff Create()
    {
        return new Buff_ChangeSkillAttr();
    }

    public override void Affect(Action callback)
    {
        BattlePkm pkm = Target();
        for (int i = 0; i < pkm.skills.Count; i++)
        {
            // Matching uses the database attribute, not any current override, so a skill already
            // remapped is still matched by its base value.
            if (pkm.skills[i].GetDatabase().attribute == (int)this.orginalSkillAttr)
            {
                int id = pkm.skills[i].GetDatabase().hashId;
                pkm.changgeSkillAttr[id] = this.afterSkillAttr;
            }
        }

        // These are the restore maps pushed by the round-limited attribute buff. Rewriting them
        // means that when such a buff ends, it restores afterSkillAttr instead of the skill's
        // original attribute.
        List<Dictionary<int, BattleProp>> savedAttrMaps = pkm.changeSkillAttrBuffList;
        for (int i = 0; i < savedAttrMaps.Count; i++)
        {
            Dictionary<int, BattleProp> savedAttrs = savedAttrMaps[i];
            // Keys are copied into a list first, because setting values through the indexer while
            // enumerating Keys can invalidate the enumerator and throw.
            List<int> keyList = new List<int>();
            foreach (int key in savedAttrs.Keys)
            {
                keyList.Add(key);
            }
            for (int j = 0; j < keyList.Count; j++)
            {
                int key = keyList[j];
                savedAttrs[key] = this.afterSkillAttr;
            }
        }

        base.Affect(callback);
    }

    public override void LAffect()
    {
        LBattlePkm pkm = LTarget();
        for (int i = 0; i < pkm.skills.Count; i++)
        {

            if (pkm.skills[i].GetDatabase().attribute == (int)orginalSkillAttr)
            {
                pkm.changgeSkillAttr[pkm.skills[i].GetDatabase().hashId] = this.afterSkillAttr;
                // Sends the skill's hashId and the new attribute as an int, for this buff's
                // playerId and inBagIndex.
                RPCInBattle.Instance.SyncPkmChangeSkill(playerId, inBagIndex, pkm.skills[i].GetDatabase().hashId, (int)this.afterSkillAttr);
            }
        }

        List<Dictionary<int, BattleProp>> savedAttrMaps = pkm.changeSkillAttrBuffList;
        for (int i = 0; i < savedAttrMaps.Count; i++)
        {
            Dictionary<int, BattleProp> savedAttrs = savedAttrMaps[i];
            List<int> keyList = new List<int>();
            foreach (int key in savedAttrs.Keys)
            {
                keyList.Add(key);
            }
            for (int j = 0; j < keyList.Count; j++)
            {
                int key = keyList[j];
                savedAttrs[key] = this.afterSkillAttr;
                // The sync carries the map's position i in the list, as well as the key, so the
                // same saved map is updated on the receiving side.
                RPCInBattle.Instance.SyncPkmChangeSkillBuff(playerId, inBagIndex, i, key, (int)this.afterSkillAttr);
            }
        }
    }
}
