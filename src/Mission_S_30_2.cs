/*
 * Finish step for NPC k10063, run on any call with no state check. After the pick-up dialog,
 * Step01 finishes the mission, returns control and saves k10063 in WA_T1 with no sign. The save
 * records the NPC's current tile and facing and sets usePositionSettings.
 */
using UnityEngine;

public class Mission_S_30_2 : Mission
{

    private NPCBase YaLi;

    public override void HandleParam(MissionParam mp)
    {
        YaLi = RoleManager.Instance.GetNPCByNameKey("k10063");
        UIDialogMenu.Instance.Open(pickUpDialogId, Step01);
    }
    void Step01()
    {
        SetState((int)State.Finished);

        if (immediately)
        {
            UIDialogMenu.Instance.PlayTaskTips(false);
        }


        GameUIControl.Instance.AllowControl();

        NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k10063");
        nldata.areaType = GameAreaType.WA_T1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;
        nldata.taskSignType = TaskSignType.None;
        // The position is read from the live NPC found in HandleParam, so this captures wherever
        // the NPC stands when the dialog closes.
        nldata.x = YaLi.tX;
        nldata.y = YaLi.tY;
        nldata.dir = YaLi.roleDir;
        nldata.usePositionSettings = true;
    }
}
