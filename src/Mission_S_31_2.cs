/*
 * Turn-in step for NPC k11005, run on any call. After the pick-up dialog, Step01 faces the NPC
 * down and finishes the mission. It then saves k11005 in WI_F1_A1 as DoNotBattle, replacing the
 * battle setting written by Mission_S_31_1.Step01, and returns control.
 */
using UnityEngine;

public class Mission_S_31_2 : Mission 
{

    NPCBase Farmer;

    public override void HandleParam(MissionParam mp) 
    {
        GameUIControl.Instance.NotAllowControl();
        Farmer = RoleManager.Instance.GetNPCByNameKey("k11005");
        UIDialogMenu.Instance.Open(pickUpDialogId, Step01);
    }

    void Step01() 
    {
        Farmer.SetDirection(RoleDir.down);
        SetState((int)State.Finished);

        if (immediately)
        {
            UIDialogMenu.Instance.PlayTaskTips(false);
        }


         GameData currData = DataManager.I.currData;

         NPCLoadData nldata = currData.GetTaskNPCLoadData("k11005");
         nldata.areaType = GameAreaType.WI_F1_A1;
         nldata.loadState = LoadState.LoadAndActive;
         nldata.battleState = NPCBattleState.DoNotBattle;

        GameUIControl.Instance.AllowControl();
    }
}
