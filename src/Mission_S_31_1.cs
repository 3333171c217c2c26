/*
 * Accept step plus a save upgrade. HandleParam follows the UnLocked and PickUped pattern for NPC
 * k12005. Step01 clears its sign, keeps k12005 in WI_T1 without battle, and arms k11005 in
 * WI_F1_A1 to battle and send mission 30108 with a FinishM sign. Upgrade_2_8_0S patches saved
 * mission records: if record 1062 is Finished or later, any Locked record 2165 or 3031 is set to
 * UnLocked, a cached UnLocked state is queued for mission 30107 or 30105, and the matching NPC is
 * armed to send that mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_S_31_1 : Mission
{

    NPCBase ShuMai;

    public override void HandleParam(MissionParam mp)
    {
        if (state == (int)State.UnLocked)
        {
            SetState((int)State.PickUped);
            GameUIControl.Instance.NotAllowControl();
            ShuMai = RoleManager.Instance.GetNPCByNameKey("k12005");
            UIDialogMenu.Instance.Open(pickUpDialogId, Step01);
        }
        else if (state == (int)State.PickUped)
        {
            UIDialogMenu.Instance.Open(undoneDialogId, () =>
            {
                GameUIControl.Instance.AllowControl();
            });
        }
    }

    void Step01() 
    {
        UIDialogMenu.Instance.PlayTaskTips(true);
        ShuMai.RemoveTaskSign();

        GameData currData = DataManager.I.currData;
        NPCLoadData nldata = currData.GetTaskNPCLoadData("k12005");
        nldata.areaType = GameAreaType.WI_T1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;

        nldata = currData.GetTaskNPCLoadData("k11005");
        nldata.areaType = GameAreaType.WI_F1_A1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nldata.missionId = 30108;
        nldata.taskSignType = TaskSignType.FinishM;

        GameUIControl.Instance.AllowControl();
    }

    public void Upgrade_2_8_0S()
    {
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, cnt = missions.Count; i < cnt; i++)
        {
            MissionData data = missions[i];
            if (data.hashId == 1062)
            {
                // If record 1062 is below Finished, the upgrade changes nothing.
                if (data.state >= (int)State.Finished)
                {
                    //任务2165
                    for (int j = 0; j < cnt; j++)
                    {
                        MissionData followUp = missions[j];
                        // Scans every record.
                        if (followUp.hashId == 2165)
                        {
                            // Only Locked records are touched, so a repeat run skips them. For
                            // example, a 2165 record that is already UnLocked gets no new cache
                            // entry and no NPC edit.
                            if (followUp.state == (int)State.Locked)
                            {
                                IdPairState idPairState = new IdPairState();
                                // The saved record and a cache entry keyed 30107 are both set to
                                // UnLocked.
                                followUp.state = (int)State.UnLocked;
                                idPairState.id = 30107;
                                idPairState.toState = State.UnLocked;
                                MissionManager.Instance.AddCacheState(idPairState);


                                // Unlike Step01, this arms k12005 to battle and send 30107, with
                                // an AcceptS sign.
                                NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k12005");
                                nldata.missionId = 30107;
                                nldata.areaType = GameAreaType.WI_T1;
                                nldata.loadState = LoadState.LoadAndActive;
                                nldata.battleState = NPCBattleState.BattleAndSendMissionParam;
                                nldata.taskSignType = TaskSignType.AcceptS;
                            }
                        }
                        else if (followUp.hashId == 3031)
                        {
                            // This repeats the 2165 branch for record 3031, using cache id 30105
                            // and NPC k14043 in TH_T1.
                            if (followUp.state == (int)State.Locked)
                            {
                                IdPairState idPairState = new IdPairState();
                                followUp.state = (int)State.UnLocked;
                                idPairState.id = 30105;
                                idPairState.toState = State.UnLocked;
                                MissionManager.Instance.AddCacheState(idPairState);
                                
                                NPCLoadData nldata = DataManager.I.currData.GetTaskNPCLoadData("k14043");
                                nldata.missionId = 30105;
                                nldata.areaType = GameAreaType.TH_T1;
                                nldata.loadState = LoadState.LoadAndActive;
                                nldata.battleState = NPCBattleState.BattleAndSendMissionParam;
                                nldata.taskSignType = TaskSignType.AcceptS;
                            }
                        }
                    }
                }
                // This ends the outer search at the first 1062 record, whether or not it
                // qualified.
                break;
            }
        }
    }

}
