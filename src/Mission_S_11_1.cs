/*
 * Accept step for NPC k10040. A call while UnLocked opens the pick-up dialog, and Step1 then marks
 * the mission PickUped, removes the NPC's sign, activates a wind-area map object and returns
 * control. A call while PickUped only shows the undone dialog.
 */
using UnityEngine;

public class Mission_S_11_1 : Mission {

    NPCBase teddy;

    public override void HandleParam(MissionParam mp)
    {
        teddy = RoleManager.Instance.GetNPCByNameKey("k10040");
        if (state == (int)State.UnLocked) {
            UIDialogMenu.Instance.Open(pickUpDialogId, Step1);
        } else if(state == (int)State.PickUped) {
            UIDialogMenu.Instance.Open(undoneDialogId, () => {
                GameUIControl.Instance.AllowControl();
            });
        }
    }


    void Step1 () {
        SetState((int)State.PickUped);
        UIDialogMenu.Instance.PlayTaskTips(true);
        teddy.RemoveTaskSign();
        // This reads the first whenPickUped entry, so that list needs at least one element.
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Wind, GameAreaType.WI_T1, whenPickUped[0].id);
        GameUIControl.Instance.AllowControl();
    }

}
