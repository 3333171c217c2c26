/*
 * Collection step paired with Mission_S_11_1. A PickItem whose item is found shows a one-item
 * award and advances the step. Once state reaches Finished, a confirmation box runs Step1, which
 * saves NPC k10040 as active in WI_T1 with DoNotBattle and an AcceptS sign.
 */
using UnityEngine;

public class Mission_S_11_2 : Mission {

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
        // This is evaluated on every call, including calls with no PickItem, and also after an
        // unknown item has only logged a warning.
        if (state >= (int)State.Finished)
        {
            UIConfirmationBox.Instance.Show(Localization.Get("k130003"), Step1);
        }
    }

    void Step1()
    {
        NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k10040");
        nldata.areaType = GameAreaType.WI_T1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;
        nldata.taskSignType = TaskSignType.AcceptS;
    }
}
