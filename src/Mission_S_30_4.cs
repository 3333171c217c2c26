/*
 * Finish step for NPC k14025, run on any call without a state check. Input is locked for the
 * dialog. Step01 then sets isCanClickTiaoheJiqi, finishes the mission, sets k14025 back to
 * DoNotBattle in TH_T1_H1_L1 and returns control.
 */
using UnityEngine;

public class Mission_S_30_4 : Mission 
{

    public override void HandleParam(MissionParam mp)
    {
        GameUIControl.Instance.NotAllowControl();
        UIDialogMenu.Instance.Open(pickUpDialogId, Step01); 
    }
    void Step01()
    {
        DataManager.I.currData.isCanClickTiaoheJiqi = true;
        SetState((int)State.Finished);

        if (immediately)
        {
            UIDialogMenu.Instance.PlayTaskTips(false);
        }

        GameData currData = DataManager.I.currData;
        NPCLoadData nldata = currData.GetTaskNPCLoadData("k14025");
        nldata.areaType = GameAreaType.TH_T1_H1_L1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;

        GameUIControl.Instance.AllowControl();
    }
    
}
