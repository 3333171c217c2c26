/*
 * Accept step for NPC k15048. While UnLocked, the mission marks PickUped, locks input and opens
 * the pick-up dialog. Step01 adds a ContinueS sign, returns control and finishes this mission at
 * once. Procedure03 then arms k15048 in Road_119_HOUSE_1 to battle and send mission 30110, and
 * finally the NPC's own dialog opens.
 */
using UnityEngine;

public class Mission_S_32_1 : Mission
{

    NPCBase AndyGrandpa;

    public override void HandleParam(MissionParam mp)
    {
        Debug.Log("xxx");
        // Calls in any other state are ignored.
        if (state == (int)State.UnLocked)
        {
            SetState((int)State.PickUped);
            GameUIControl.Instance.NotAllowControl();
            AndyGrandpa = RoleManager.Instance.GetNPCByNameKey("k15048");
            UIDialogMenu.Instance.Open(pickUpDialogId, Step01);
        }
    }

    void Step01()
    {
        UIDialogMenu.Instance.PlayTaskTips(true);
        AndyGrandpa.AddTaskSign(TaskSignType.ContinueS);
        GameUIControl.Instance.AllowControl();
        SetState((int)State.Finished);
        Procedure03();
        UIDialogMenu.Instance.Open(AndyGrandpa, (isDef)=> {});
    }

    void Procedure03() 
    {
        GameData currData = DataManager.I.currData;

        NPCLoadData nldata = currData.GetTaskNPCLoadData("k15048");
        nldata.areaType = GameAreaType.Road_119_HOUSE_1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nldata.missionId = 30110;
        nldata.taskSignType = TaskSignType.ContinueS;
    }
}
