/*
 * Brings k16004 walking in to the player from the left, plays a dialog, then walks it back along
 * the same path and hides it. Procedure00 builds the approach path from the player's tile and
 * stores it in m_Node, which Procedure02 reverses for the return walk. The last step moves
 * k16004's load data to another area with a fixed position and a battle for the next main mission,
 * marks this mission finished and restores control.
 */
using System;
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//朝盐湖城进发　捡回娜姿
public class Mission_M_92_1 : Mission
{
    NPCBase m_FightMan;
    PlayerControl player;
    MoveCtrlNode m_Node;

    MoveCtrlNode m_PlayerNode;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npcF) => { m_FightMan = npcF; }, "k16004", () => { Procedure00(); });

        base.HandleParam(mp);
    }

    void Procedure00() 
    {
        m_Node = new MoveCtrlNode();

        // For columns 202-207 the NPC is placed at column 193 on the player's row and walks right
        // until it stops one tile left of the player. For example, tX 205 gives 205-193-1 = 11
        // tiles.
        if (player.tX > 201 && player.tX < 208)
        {
            m_FightMan.SetRolePoint(193, player.tY);
            m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.right, player.tX - m_FightMan.tX - 1, 0.1f));
        }
        else if (player.tX > 207 && player.tX <= 209)
        {
            // For columns 208-209 the NPC starts at column 200. Outside both column ranges, or at
            // rows 31-35 in this range, no move is added and the NPC is not repositioned.
            if (player.tY <= 30)
            {
                m_FightMan.SetRolePoint(200, player.tY);
                m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.right, player.tX - m_FightMan.tX - 1, 0.1f));
            }
            else if (player.tY >= 36)
            {
                // Starts one row off the player's row. With tX 209 it walks right 209-200-3 = 6 to
                // column 206, down 1 onto the player's row, then right 2 to column 208, next to
                // the player.
                m_FightMan.SetRolePoint(200, player.tY + 1);
                m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.right, player.tX - m_FightMan.tX - 3, 0.1f));
                m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
                m_Node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 2, 0.1f));
            }
        }
        m_FightMan.StartMove(m_Node, delegate
        {
            Procedure01();
        });
    }

    void Procedure01() 
    {
        // Procedure03 overwrites this data again once the NPC has walked away.
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16004");
        if (data != null)
        {
            data.battleState = NPCBattleState.DoNotBattle;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1_H8_L7;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.FinishM;
        }

        player.TowardToRole(m_FightMan);
        m_FightMan.TowardToRole(player);

        UIDialogMenu.Instance.Open(pickUpDialogId, () => 
        {
            Procedure02();
        });
    }

    void Procedure02() 
    {
        // Reversing the stored approach sends the NPC back out along the path it came in on.
        m_Node.Reverse();
        m_FightMan.StartMove(m_Node, delegate
        {
            Procedure03();
        });
    }

    void Procedure03() 
    {
        m_FightMan.gameObject.SetActive(false);

        //为下一个任务接触战斗设置参数
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16004");
        if (data != null)
        {
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1_H1_L1;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.ContinueM;
            SetState((int)State.Finished);

            // When its area loads, the NPC appears at this fixed tile instead of its default spot.
            data.usePositionSettings = true;
            data.x = 124;
            data.y = 213;
        }
        GameUIControl.Instance.AllowControl();
    }
}
