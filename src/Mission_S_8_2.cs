/*
 * Handles an item pickup for the mission. A found item is shown as a one-count award and counted
 * as a step. Once the mission is finished, a confirmation box leads to placing k10020 in
 * WA_T1_H4_L1 with a FinishS sign.
 */
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//圣女璐娜任务
//米杜尔任务
public class Mission_S_8_2 : Mission
{
    public override void HandleParam(MissionParam mp)
    {
        PickItem pick = mp as PickItem;
        if (pick != null)
        {
            Item item = MonoSingleton<ItemMgr>.Instance.GetItem(pick.item_hashId);
            if (item != null)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(1, item.database.icon,
                    item.GetName());
                AddStep();
            }
            else
            {
                Debug.LogWarning("参数有误");
            }
        }

        // Checked after the pickup branch, whatever type the parameter has.
        if (state >= (int)State.Finished)
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k130002"), Step1);
        }
    }

    void Step1() 
    {
        NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k10020");
        nldata.areaType = GameAreaType.WA_T1_H4_L1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;
        nldata.taskSignType = TaskSignType.FinishS;
    }
    
}
