/*
 * Starts a side mission from k10020's dialog and, once it is picked up, enables a mission object
 * in the water map. Talking again while picked up only replays the undone dialog. StepInfo is a
 * serializable record of one NPC's load settings.
 */
using System;
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class StepInfo
{
    public string npcKey;
    public GameAreaType area;
    public LoadState loadState;
    public NPCBattleState state;
    public int missionId;
}

//圣女璐娜任务
//米杜尔任务
public class Mission_S_8_1 : Mission
{
    NPCBase duoer;

    static Action cjn;

    public override void HandleParam(MissionParam mp)
    {
        duoer = RoleManager.Instance.GetNPCByNameKey("k10020");
        // States other than UnLocked and PickUped open no dialog.
        if (state == (int)State.UnLocked)
        {
            UIDialogMenu.Instance.Open(pickUpDialogId, Step1);
        }
        else if (state == (int)State.PickUped)
        {
            UIDialogMenu.Instance.Open(undoneDialogId, () => 
            {
                GameUIControl.Instance.AllowControl();
            });
        }
    }

    void Step1() 
    {
        SetState((int)State.PickUped);
        UIDialogMenu.Instance.PlayTaskTips(true);
        duoer.RemoveTaskSign();

        // Activates the task object tied to the first whenPickUped entry.
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Water, GameAreaType.WA_T1, whenPickUped[0].id);
        GameUIControl.Instance.AllowControl();
    }
}
