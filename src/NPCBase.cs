using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC on the map: its key, its saved load data, its fixed dialogs and its quest mark.
/// RoleManager knows every NPC of the current area. The player meets it by tapping it.
/// </summary>
public class NPCBase : RoleBase
{
    public string nameKey;
    public NPCLoadData loadData;
    public NPCFixedData fixedData = new NPCFixedData();
    // The quest mark shown over the NPC.
    public TaskSignType taskSign;

    void Awake()
    {
        RoleManager.Instance.Add(this);
    }

    /// <summary>
    /// Shows a quest mark; the NPC's load data keeps it.
    /// </summary>
    public void AddTaskSign(TaskSignType type)
    {
        taskSign = type;
        if (loadData != null)
        {
            loadData.taskSignType = type;
        }
    }

    public void RemoveTaskSign()
    {
        AddTaskSign(TaskSignType.None);
    }

    // Meeting the NPC: its load data's battle state says what it does (NPCBattleState).
    void OnClick()
    {
        NPCBattleState s = loadData.battleState;
        // Its team and awards are in the NPC config.
        List<NPCCData> cs = RoleManager.Instance.GetNPCCData(loadData.mapType, loadData.areaType);
        NPCCData c = cs != null ? cs.Find(n => n.nameKey == nameKey) : null;
        // Only a mission not yet finished is played; after it the NPC talks.
        Mission m = MissionManager.Instance.GetMission(loadData.missionId);
        bool open = m != null && m.state < (int)Mission.State.Finished;
        if (s == NPCBattleState.BattleAndSendMissionParam && open && c != null && c.battlePkmIds.Count > 0)
        {
            // Its own team first, the param on a win.
            MonoSingleton<BattleMgr>.Instance.Fight(c.battlePkmIds, c.battlePkmLvs, won =>
            {
                if (won)
                {
                    SendMissionParam();
                }
            });
        }
        else if (s == NPCBattleState.BattleAndGetAwards)
        {
            // A daily fighter: beaten, it waits for the next refresh (NamiCaveDailyBattle).
            MonoSingleton<BattleMgr>.Instance.Fight(c.battlePkmIds, c.battlePkmLvs, won =>
            {
                if (won)
                {
                    c.awards.ForEach(DataManager.I.currData.AddItem);
                    loadData.battleState = NPCBattleState.Battling;
                }
            });
        }
        else if (s != NPCBattleState.Battling && open)
        {
            // No team: the mission's script fights where it does.
            SendMissionParam();
        }
        else
        {
            fixedData.PlayDialog(NPCDialogType.Default, null);
        }
    }

    void SendMissionParam()
    {
        MissionManager.Instance.SendParam(new MissionParam { hashId = loadData.missionId });
    }
}

/// <summary>
/// An NPC's fixed data: its dialogs.
/// </summary>
[Serializable]
public class NPCFixedData
{
    public int defaultDialogId;

    public void PlayDialog(NPCDialogType type, Action finished)
    {
        MonoSingleton<UIDialogMenu>.Instance.Open(defaultDialogId, finished);
    }
}

public enum NPCDialogType
{
    Default
}
