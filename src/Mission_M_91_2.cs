/*
 * Runs a scripted scene. Once five NPCs in the current area have been looked up, the player walks
 * up to k16005, they talk, and a story battle starts. Afterwards that NPC walks off and is swapped
 * for k16004. Each Procedure step starts the next one from a movement, dialog or battle callback,
 * so the order is fixed by those callbacks, and player control stays locked until Procedure04
 * gives it back. The last step rewrites the k16005 load data so the next main mission starts with
 * a battle against it, and marks this mission finished.
 */
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//逃离废墟幸存者
public class Mission_M_91_2 : Mission
{
    NPCBase m_FightMan;
    NPCBase m_RegimenDoctor;

    NPCBase m_K16107;
    NPCBase m_K16108;
    NPCBase m_K16109;

    PlayerControl player;
    /// <summary>
    /// Shared by Procedure01 and Procedure03. Each assigns a fresh node before moving, so the
    /// earlier path is dropped.
    /// </summary>
    MoveCtrlNode m_Node;

    MoveCtrlNode m_PlayerNode;

    public override void HandleParam(MissionParam mp)
    {
        Debug.Log("HandleParam 2180");

        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // Each lookup is nested inside the previous lookup's completion callback, so Procedure00
        // starts only after all five lookups have run, in this order.
        FindNPCInCurrArea((npc) => { m_RegimenDoctor = npc; }, "k16005", () => {
            FindNPCInCurrArea((npcF) => { m_FightMan = npcF; }, "k16004", () => {
                FindNPCInCurrArea((npc7) => { m_K16107 = npc7; }, "k16107", () => {
                    FindNPCInCurrArea((npc8) => { m_K16108 = npc8; }, "k16108", () => {
                        FindNPCInCurrArea((npc9) => { m_K16109 = npc9; }, "k16109", () => {
                             Procedure00();
                        });
                    });
                });
            });
        });
        m_K16107.gameObject.SetActive(true);
        m_K16108.gameObject.SetActive(true);
        m_K16109.gameObject.SetActive(true);
        // And they load again when the area reloads, until 2181 beats them (DoNotLoad).
        foreach (NPCBase n in new[] { m_K16107, m_K16108, m_K16109 }) n.loadData.loadState = LoadState.LoadAndActive;

        base.HandleParam(mp);
    }

    void Procedure00()
    {
        m_RegimenDoctor.RemoveTaskSign();
        Procedure01();
    }

    void Procedure01()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(m_RegimenDoctor);
        m_Node = new MoveCtrlNode();
        // Walks right by the column difference, then up to one row short of the NPC. For example,
        // a player at (10,5) and an NPC at (14,9) gives right 4 and up 14-5-1 = 3, ending at
        // (14,8).
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.right, m_RegimenDoctor.tX - player.tX, 0.1f));
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.up, m_RegimenDoctor.tY - player.tY - 1, 0.1f));
        
        player.StartMove(m_Node, delegate
        {
            Procedure02();
        });
    }

    void Procedure02()
    {
        player.TowardToRole(m_RegimenDoctor);
        m_RegimenDoctor.TowardToRole(player);
        UIDialogMenu.Instance.Open(pickUpDialogId, () =>
        {
            ProcedureFight();
        });
    }

    void ProcedureFight()
    {
        // Load data is captured before the battle so the second callback can still put the
        // ContinueM sign on it when the NPC reference compares as null afterwards.
        NPCLoadData ld = m_RegimenDoctor.loadData;
        StartStroyBattle(delegate
        {
            Procedure03();
        }, delegate 
        {
            if (m_RegimenDoctor != null)
            {
                m_RegimenDoctor.AddTaskSign(TaskSignType.ContinueM);
            }
            else
            {
                ld.taskSignType = TaskSignType.ContinueM;
            }
        }, true);
    }

    void Procedure03()
    {
        m_Node = new MoveCtrlNode();
        // A fixed path of left 6, down 1 and left 2, counted from the NPC's own tile and not from
        // the player's position.
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 6, 0.1f));
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2, 0.1f));
        m_RegimenDoctor.StartMove(m_Node, delegate
        {
            Procedure04();
        });
    }

    void Procedure04()
    {
        m_RegimenDoctor.gameObject.SetActive(false);
        m_FightMan.gameObject.SetActive(true);
        m_FightMan.SetRolePoint(0, 0);

        //为下一个任务接触战斗设置参数
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16005");
        // Without this data entry nothing is reconfigured and the mission is not marked finished,
        // but control is still restored below.
        if (data != null)
        {
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId ();
            data.loadState = LoadState.DoNotLoad;
            data.areaType = GameAreaType.FT_T1_H8_L7;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.ContinueM;

            SetState((int)State.Finished);
        }
        GameUIControl.Instance.AllowControl();
    }
}
