/*
 * Plays an alert mark and a dialog for k16004, then starts a story battle with it, keeping control
 * locked for the whole scene. After the battle's first callback, k16006 is set up in another area
 * to start the next main mission with a battle, k16004 is left loaded without a battle, and the
 * mission is marked finished.
 */
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//朝盐湖城进发　击杀娜姿
public class Mission_M_92_2 : Mission
{
    NPCBase m_FightMan;
    NPCBase m_LeagueChampion;

    MoveCtrlNode m_Node;

    MoveCtrlNode m_PlayerNode;
    public override void HandleParam(MissionParam mp)
    {
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npcF) => { m_FightMan = npcF; }, "k16004", () => { Procedure00(); });

        base.HandleParam(mp);
    }

    void Procedure00() 
    {
        m_FightMan.RemoveTaskSign();
        MapManager.Instance.GetExcalmatoryMark().Play(m_FightMan);
        Procedure01();
    }

    void Procedure01()
    {
        UIDialogMenu.Instance.Open(pickUpDialogId, () =>
        {
            ProcedureFight();
        });
    }

    void ProcedureFight()
    {
        // Captured before the battle so the other callback can put the ContinueM sign on the saved
        // data when the NPC reference compares as null.
        NPCLoadData ld = m_FightMan.loadData;
        StartStroyBattle(delegate
        {
            Procedure02();
        }, delegate
        {
            if (m_FightMan != null)
            {
                m_FightMan.AddTaskSign(TaskSignType.ContinueM);
            }
            else
            {
                ld.taskSignType = TaskSignType.ContinueM;
            }
        }, true);
    }

    void Procedure02()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16006");
        if (data != null)
        {
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.ContinueM;
            // A fixed tile overrides the NPC's default spawn point.
            data.x = 134;
            data.y = 214;
            data.usePositionSettings = true;
        }
        data = DataManager.I.currData.GetTaskNPCLoadData("k16004");
        if (data != null)
        {
            data.battleState = NPCBattleState.DoNotBattle;
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1_H1_L1;
        }

        // Finished is set whether or not either data entry was found.
        SetState((int)State.Finished);
        GameUIControl.Instance.AllowControl();
    }
}
