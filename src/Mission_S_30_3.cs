/*
 * Accept step for NPC k14043. While UnLocked, the mission marks PickUped, locks input and opens
 * the pick-up dialog. Step01 clears the sign, keeps k14043 loaded in TH_T1 without battle, arms
 * k14025 to battle and send mission 30106 with a FinishM sign, and returns control. While
 * PickUped, the undone dialog only returns control.
 */
using UnityEngine;

public class Mission_S_30_3 : Mission 
{
    NPCBase Gloria;

    public override void HandleParam(MissionParam mp) 
    {

        if (state == (int)State.UnLocked)
        {
            SetState((int)State.PickUped);
            GameUIControl.Instance.NotAllowControl();
            Gloria = RoleManager.Instance.GetNPCByNameKey("k14043");
            UIDialogMenu.Instance.Open(pickUpDialogId, Step01);
        }
        else if (state == (int)State.PickUped)
        {
            UIDialogMenu.Instance.Open(undoneDialogId, () =>
            {
                GameUIControl.Instance.AllowControl();
            });
        }
    }

    void Step01() 
    {
        UIDialogMenu.Instance.PlayTaskTips(true);
        Gloria.RemoveTaskSign();
        GameData currData = DataManager.I.currData;
        NPCLoadData nldata = currData.GetTaskNPCLoadData("k14043");
        nldata.areaType = GameAreaType.TH_T1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;

        // nldata is reused for a second NPC. The k14025 values match those written by
        // Mission_S_30_1.Step03.
        nldata = currData.GetTaskNPCLoadData("k14025");
        nldata.areaType = GameAreaType.TH_T1_H1_L1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nldata.missionId = 30106;
        nldata.taskSignType = TaskSignType.FinishM;
        GameUIControl.Instance.AllowControl();
    }

}
