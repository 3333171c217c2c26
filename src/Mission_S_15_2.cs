/*
 * Collection step paired with Mission_S_15_1. Each found PickItem shows a one-item award and calls
 * AddStep, and an unfound item only logs a warning. When state is Finished or later, a
 * confirmation box runs Step1, which saves k10044 as active in WI_T2_H5_L1, not battling, with an
 * AcceptS sign.
 */
using UnityEngine;

public class Mission_S_15_2 : Mission {
    public override void HandleParam(MissionParam mp)
    {
        PickItem _msg = mp as PickItem;
        if (_msg != null)
        {
            Item item = ItemMgr.Instance.GetItem(_msg.item_hashId);
            if (item != null)
            {
                GetAwardsManager.Instance.SetAwardsItem(1, item.database.icon, item.GetName());
                AddStep();
            }
            else
            {
                Debug.LogWarning("参数有误");
            }
        }
        // This runs whether or not this call carried a PickItem.
        if (state >= (int)State.Finished)
        {
            UIConfirmationBox.Instance.Show(Localization.Get("k130004"), Step1);
        }
    }

    void Step1()
    {
        NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k10044");
        nldata.areaType = GameAreaType.WI_T2_H5_L1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;
        nldata.taskSignType = TaskSignType.AcceptS;
    }
}
