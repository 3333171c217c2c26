/*
 * Static save patch. It finds the first mission record with hashId 1091. If that record's state is
 * 3 or higher, it hides k12136 in PS_F4_A1, queues cached PickUped states for missions 2185 and
 * 1092, and arms k16111 in PS_F4_A1 of TM_Pasai to battle and send 2185 with a ContinueM sign.
 */
using UnityEngine;
using System.Collections.Generic;

public class Upgrade_V2_2_0 : Mission
{

    void Start()
    {
   
    }

    public static void UpgradeHandler() 
    {
        List<MissionData> missions = DataManager.I.currData.missions;
        for (int i = 0, iMax = missions.Count; i < iMax; i++)
        {
            MissionData p1 = missions[i];
            if (p1.hashId == 1091)
            {
                Debug.Log("p1.state=" + p1.state + " p1.step=" + p1.step);
                // This compares against the raw number 3 rather than a State member; lower states
                // only log.
                if (p1.state >= 3)
                {
                    GameData data = DataManager.I.currData;
                    //绿原的加载状态修改
                    NPCLoadData loadD = data.GetNPCLoadData("k12136", GameAreaType.PS_F4_A1);
                    // This step is skipped when no k12136 entry exists for PS_F4_A1.
                    if(loadD != null)
                    {
                        loadD.areaType = GameAreaType.PS_F4_A1;
                        loadD.loadState = LoadState.DoNotLoad;
                        loadD.battleState = NPCBattleState.DoNotBattle;
                    }
                    //（p1）增加 任务状态缓存
                    IdPairState idPairState = new IdPairState();
                    idPairState.id = 2185;
                    idPairState.toState = State.PickUped;
                    MissionManager.Instance.AddCacheState(idPairState);

                    idPairState = new IdPairState();
                    idPairState.id = 1092;
                    idPairState.toState = State.PickUped;
                    MissionManager.Instance.AddCacheState(idPairState);

                    //苔丽的加载状态修改
                    loadD = data.GetTaskNPCLoadData("k16111");
                    loadD.battleState = NPCBattleState.BattleAndSendMissionParam;
                    loadD.missionId = 2185;

                    //npc任务加载状态（苔丽)
                    loadD.loadState = LoadState.LoadAndActive;
                    loadD.areaType = GameAreaType.PS_F4_A1;
                    loadD.mapType = MapAreaType.TM_Pasai;
                    loadD.taskSignType = TaskSignType.ContinueM;
                    Debug.Log("Done");
                }
                else { Debug.Log("Nothing"); }
                // The search stops at the first 1091 record, whether or not it qualified.
                break;
            }
        }
    }

}
