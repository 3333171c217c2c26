/*
 * Stages a meeting with k16111. After an alert mark over the player, the player steps next to the
 * NPC and two dialogs play, with a small back-and-forth move and a second alert between them. Then
 * the NPC walks off and is hidden. Each Procedure starts from the previous one's movement, mark or
 * dialog callback, so they run in a fixed chain and control stays locked until Procedure04. The
 * final step retires k16111, arms a battle on k10003 for the next main mission, and sets up k15048
 * with its fixed mission id.
 */
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public class Mission_M_94_1 : Mission
{
    NPCBase EliteWater;

    PlayerControl player;
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { EliteWater = npc; }, "k16111", () => { Procedure00(); });

        base.HandleParam(mp);
    }

    void Procedure00() 
    {
        EliteWater.TowardToRole(player);
        MapManager.Instance.GetExcalmatoryMark().Play(player, delegate
        {
            Procedure01();
        });
    }

    void Procedure01()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // Rows are lined up first, with one step down or up only when the rows differ, then two
        // steps right. For example, player tY 12 and NPC tY 11 gives down 1, then right 2.
        if (player.tY > EliteWater.tY)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
        }
        else if (player.tY < EliteWater.tY)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        }
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 2, 0.1f));
        player.StartMove(node, delegate
        {
            Procedure02();
        });
    }

    void Procedure02() 
    {
        EliteWater.RemoveTaskSign();
        // pickUpDialogIds must hold at least two entries: index 0 is used here and index 1 in
        // Procedure03Plus4.
        UIDialogMenu.Instance.Open(pickUpDialogIds[0], delegate
        {
            Procedure03Plus1();
        });
    }

    void Procedure03Plus1() 
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // Steps right one tile here and back left one tile in Procedure03Plus3, so the NPC is on
        // its starting tile again for the second dialog.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1, 0.1f));
        EliteWater.StartMove(node, delegate
        {
            Procedure03Plus2();
        });
    }

    void Procedure03Plus2() 
    {
        MapManager.Instance.GetExcalmatoryMark().Play(EliteWater, delegate
        {
            Procedure03Plus3();
        });
    }

    void Procedure03Plus3() 
    {
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        EliteWater.StartMove(node, delegate
        {
            Procedure03Plus4();
        });
    }

    void Procedure03Plus4() 
    {
        UIDialogMenu.Instance.Open(pickUpDialogIds[1], delegate
        {
            Procedure03();
        });
    }

    void Procedure03()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // The exit path is fixed relative to the NPC's tile.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 3, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 3, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 4, 0.1f));
        EliteWater.StartMove(node, delegate
        {
            Procedure04();
        });
    }

    void Procedure04() 
    {
        EliteWater.gameObject.SetActive(false);

        GameData gameData = DataManager.I.currData;
        // k16111, k10003 and k15048 must all have load data here, since none of the three is
        // null-checked.
        NPCLoadData data = gameData.GetTaskNPCLoadData("k16111");
        data.battleState = NPCBattleState.DoNotBattle;
        data.loadState = LoadState.DoNotLoad;

        data.areaType = GameAreaType.PS_F4_A1;
        data.mapType = MapAreaType.TM_Pasai;
        data.taskSignType = TaskSignType.None;

        data = gameData.GetTaskNPCLoadData("k10003");
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();
        data.loadState = LoadState.LoadAndActive;

        data.areaType = GameAreaType.Road_119_CAVE_1;
        data.mapType = MapAreaType.TM_Sanjay;
        data.taskSignType = TaskSignType.ContinueM;

        // Repeats the k15048 setup done in Mission_M_93_1.Procedure03, with the same area, states
        // and mission id.
        data = gameData.GetTaskNPCLoadData("k15048");
        data.areaType = GameAreaType.Road_119_HOUSE_1;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = 30109;
        data.taskSignType = TaskSignType.AcceptS;

        SetState((int)State.Finished);
        GameUIControl.Instance.AllowControl();
    }
}
