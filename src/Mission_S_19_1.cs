/*
 * Accept step for NPC k10047 in the fire area. A call while UnLocked opens the pick-up dialog,
 * whose callback Step1 sets PickUped, clears the NPC's sign, activates the FI_T1 map object and
 * returns control. A call while PickUped replays the undone dialog.
 */
using UnityEngine;

public class Mission_S_19_1 : Mission {
    NPCBase bella;

    public override void HandleParam(MissionParam mp)
    {
        bella = RoleManager.Instance.GetNPCByNameKey("k10047");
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
        bella.RemoveTaskSign();
        // The object id comes from the first whenPickUped entry, so that entry must exist.
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Fire, GameAreaType.FI_T1, whenPickUped[0].id);
        GameUIControl.Instance.AllowControl();
    }

}
