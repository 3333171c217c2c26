/*
 * Has k16006 walk from a fixed tile up to the player and talk. It then walks back along the
 * reversed path, is hidden and is kept from loading again. Procedure02 opens the dialog and then
 * calls Procedure03 at once, so the battle data for k16111 and k15048 is set when the dialog
 * opens, apart from the walk back that the dialog's callback starts. Control is locked from
 * HandleParam until the NPC has finished walking away.
 */
using System;
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//逃离废墟　朝盐湖城进发　获取上德水
public class Mission_M_93_1 : Mission
{
    NPCBase m_LeagueChampion;
    NPCBase m_FightMan;

    PlayerControl player;
    MoveCtrlNode m_Node;

    MoveCtrlNode m_PlayerNode;

    int m_DisX;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { m_LeagueChampion = npc; }, "k16006", () => { Procedure00(); });

        base.HandleParam(mp);
    }

    void Procedure00()
    {
        m_LeagueChampion.RemoveTaskSign();
        Procedure01();
    }

    void Procedure01()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(m_LeagueChampion);
        m_Node = new MoveCtrlNode();
        m_LeagueChampion.SetRolePoint(126, 120);
        // From (126,120) it walks left to the player's column, then up to one row below the
        // player. For example, a player at (120,125) gives left 6 and up 125-120-1 = 4, ending at
        // (120,124).
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.left, m_LeagueChampion.tX - player.tX, 0.1f));
        m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.up, player.tY - m_LeagueChampion.tY - 1, 0.1f));
        
        m_LeagueChampion.StartMove(m_Node, delegate
        {
            Procedure02();
        });
    }

    void Procedure02()
    {
        m_LeagueChampion.TowardToRole(player);
        player.TowardToRole(m_LeagueChampion);
        UIDialogMenu.Instance.Open(pickUpDialogId, () => 
        {
            // The same node walks the NPC back to (126,120), and the node is cleared once the walk
            // ends.
            m_Node.Reverse();
            m_LeagueChampion.StartMove(m_Node, delegate
            {
                NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16006");
                if (data != null)
                {
                    data.battleState = NPCBattleState.DoNotBattle;
                    data.loadState = LoadState.DoNotLoad;

                    data.areaType = GameAreaType.FT_T1;
                    data.mapType = MapAreaType.TM_Fighting;
                    SetState((int)State.Finished);
                }
                m_LeagueChampion.gameObject.SetActive(false);
                m_Node = null;

                GameUIControl.Instance.AllowControl();
            });
        });
        // Runs right after Open returns, not from the dialog callback.
        Procedure03();
    }

    void Procedure03()
    {
        GameData gameData = DataManager.I.currData;
        //设置下一个任务所能遭遇的战斗的参数
        NPCLoadData data = gameData.GetTaskNPCLoadData("k16111");
        if (data != null)
        {
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.PS_F4_A1;
            data.mapType = MapAreaType.TM_Pasai;
            data.taskSignType = TaskSignType.ContinueM;
        }

        // k15048 is expected to have load data: its fields are set directly, without the null
        // check used for k16111.
        data = gameData.GetTaskNPCLoadData("k15048");
        data.areaType = GameAreaType.Road_119_HOUSE_1;
        data.loadState = LoadState.LoadAndActive;
        //这个是以捕捉并且送达迪欧戴的任务id为任务id进行战斗
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = 30109;
        data.taskSignType = TaskSignType.AcceptS;
    }
}
