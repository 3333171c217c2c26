using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quest. MissionManager makes one from the mission data file and hands it each MissionParam
/// (a talk, a picked item, a handed-over creature, a floor, a beaten monster); the Mission_*
/// scripts run their story from HandleParam. Its state and step are kept in GameData.missions.
/// </summary>
public class Mission : ScriptableObject
{
    public enum State
    {
        Locked,     // 0
        UnLocked,   // 1: can be accepted
        PickUped,   // 2: accepted, under way
        Finished,   // 3: done, awards not taken yet
        Awarded     // 4
    }

    public int hashId;
    public int state;
    public int step;
    // Steps to finish: AddStep finishes the mission on the last one.
    public int stepCount = 1;
    // Finishing gives the awards at once (no return to the NPC).
    public bool immediately;
    public int pickUpDialogId;
    public int[] pickUpDialogIds;
    public int undoneDialogId;
    // The missions this one moves on when picked up / finished.
    public List<IdPairState> whenPickUped = new List<IdPairState>();
    public List<IdPairState> whenFinished = new List<IdPairState>();
    public List<ItemData> awards = new List<ItemData>();
    // The opponent team of the mission's story battle (creature ids and levels).
    public List<int> battlePkmIds = new List<int>();
    public List<int> battlePkmLvs = new List<int>();

    /// <summary>
    /// A plain talk accepts an unlocked mission.
    /// </summary>
    public virtual void HandleParam(MissionParam mp)
    {
        if (state == (int)State.UnLocked)
        {
            SetState((int)State.PickUped);
        }
    }

    /// <summary>
    /// Sets the state and saves it; moving up to picked up / finished moves the follow-ups on.
    /// </summary>
    public void SetState(int s)
    {
        int old = state;
        state = s;
        MissionManager.Instance.Save(this);
        if (old < (int)State.PickUped && s >= (int)State.PickUped)
        {
            MoveOn(whenPickUped);
        }
        if (old < (int)State.Finished && s >= (int)State.Finished)
        {
            MoveOn(whenFinished);
        }
    }

    /// <summary>
    /// One step done; the last step finishes the mission.
    /// </summary>
    public void AddStep()
    {
        step++;
        MissionManager.Instance.Save(this);
        if (step >= stepCount && state < (int)State.Finished)
        {
            SetState((int)State.Finished);
        }
    }

    void MoveOn(List<IdPairState> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            MissionManager.Instance.MoveOn(list[i]);
        }
    }

    public void ApplyAwards()
    {
        GameData data = DataManager.I.currData;
        for (int i = 0; i < awards.Count; i++)
        {
            data.AddItem(new ItemData { hashId = awards[i].hashId, amount = awards[i].amount });
        }
    }

    /// <summary>
    /// Finds the NPC of the current area with that key, hands it to found, then runs finished.
    /// </summary>
    public void FindNPCInCurrArea(Action<NPCBase> found, string nameKey, Action finished = null)
    {
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey(nameKey);
        if (npc == null)
        {
            Debug.LogWarning("Mission " + hashId + ": no NPC " + nameKey + " in the current area");
            return;
        }
        found(npc);
        if (finished != null)
        {
            finished();
        }
    }

    /// <summary>
    /// Starts the mission's story battle against its team; win or lose runs when it ends. With
    /// recover the player's team is restored afterwards. A loss hands the control back (the
    /// player may try again); after a win the script goes on.
    /// </summary>
    public void StartStroyBattle(Action win, Action lose, bool recover)
    {
        MonoSingleton<BattleMgr>.Instance.Fight(battlePkmIds, battlePkmLvs, won =>
        {
            if (recover)
            {
                MonoSingleton<AutoHPPPTool>.Instance.Process();
            }
            if (!won)
            {
                GameUIControl.Instance.AllowControl();
            }
            Action cb = won ? win : lose;
            if (cb != null)
            {
                cb();
            }
        });
    }

    public int GetNextMainMissionId()
    {
        return MissionManager.Instance.GetNextMainMissionId(hashId);
    }
}
