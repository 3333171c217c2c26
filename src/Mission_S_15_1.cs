/*
 * Accept step for NPC k10044. While UnLocked, the pick-up dialog leads to Step1, which marks the
 * mission PickUped, clears the sign, activates the map object from whenPickUped[0] in WI_T2 and
 * returns control. While PickUped, the undone dialog only returns control.
 */
using UnityEngine;

public class Mission_S_15_1 : Mission {
    NPCBase lili;
    public override void HandleParam(MissionParam mp)
    {
        lili = RoleManager.Instance.GetNPCByNameKey("k10044");
        if (state == (int)State.UnLocked)
        {
            UIDialogMenu.Instance.Open(pickUpDialogId, Step1);
        }
        else if (state == (int)State.PickUped)
        {
            UIDialogMenu.Instance.Open(undoneDialogId, () => {
                GameUIControl.Instance.AllowControl();
            });
        }
    }
    void Step1()
    {
        Debug.Log("可以设置莉莉的状态");
        SetState((int)State.PickUped);
        UIDialogMenu.Instance.PlayTaskTips(true);
        lili.RemoveTaskSign();
        // This requires whenPickUped to have at least one entry.
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Wind, GameAreaType.WI_T2, whenPickUped[0].id);
        GameUIControl.Instance.AllowControl();
    }
}
