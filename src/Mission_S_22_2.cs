/*
 * Collection step paired with Mission_S_22_1. A found PickItem awards one item icon and name and
 * then advances the step, and an unknown hashId only warns. When state is at least Finished, a
 * confirmation box runs Step1, which saves k12029 in FI_T2 as active, non-battling, with an
 * AcceptS sign.
 */
using UnityEngine;

public class Mission_S_22_2 : Mission {

    public override void HandleParam(MissionParam mp)
    {
        PickItem _msg = mp as PickItem;
        if(_msg != null)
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
        // This is reached on every call, so a finished mission shows the box again each time.
        if (state >= (int)State.Finished)
        {
            UIConfirmationBox.Instance.Show(Localization.Get("k130006"), Step1);
        }
    }

    void Step1()
    {
        NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k12029");
        nldata.areaType = GameAreaType.FI_T2;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;
        nldata.taskSignType = TaskSignType.AcceptS;
    }
}
