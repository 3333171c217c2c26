/*
 * Walks the player up to k10003 after an alert mark, then plays two dialogs with a half-second
 * pause and an alert over the NPC between them. Afterwards the NPC walks away and is retired. The
 * steps are chained through movement, mark, coroutine and dialog callbacks, with control locked
 * from HandleParam to Procedure04. The end state keeps k10003 from loading and marks the mission
 * finished.
 */
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Mission_M_95_1 : Mission
{
    NPCBase Assistant;

    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea((npc) => { Assistant = npc; }, "k10003", () => { Procedure00(); });

        base.HandleParam(mp);
    }

    void Procedure00()
    {
        player.TowardToRole(Assistant);
        MapManager.Instance.GetExcalmatoryMark().Play(player, delegate
        {
            Procedure01();
        });
    }

    void Procedure01()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        // Up one, one tile sideways toward the NPC's column only if the columns differ, then up
        // one more. For example, player tX 8 and NPC tX 7 gives up, left, up.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        if (player.tX > Assistant.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        }
        else if (player.tX < Assistant.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1, 0.1f));
        }
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        player.StartMove(node, delegate
        {
            Procedure02();
        });
    }

    void Procedure02()
    {
        Assistant.RemoveTaskSign();
        UIDialogMenu.Instance.Open(pickUpDialogIds[0], delegate
        {
            Procedure03Plus1();
        });
    }

    void Procedure03Plus1()
    {
        // The coroutine is started on MapManager.Instance, so the delay runs on that object.
        MapManager.Instance.StartCoroutine(Procedure03Plus2());//0.5秒后去看出现在右边的！
    }

    IEnumerator Procedure03Plus2()
    {
        yield return new WaitForSeconds(0.5f);
        MapManager.Instance.GetExcalmatoryMark().Play(Assistant, delegate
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
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        // The exit path is fixed relative to the NPC's tile.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 7, 0.1f));
        Assistant.StartMove(node, delegate
        {
            Procedure04();
        });
    }

    void Procedure04()
    {
        Assistant.gameObject.SetActive(false);

        // k10003 must have load data here, because it is used without a null check.
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10003");
        data.battleState = NPCBattleState.DoNotBattle;
        data.loadState = LoadState.DoNotLoad;

        data.areaType = GameAreaType.Road_119_CAVE_1;
        data.mapType = MapAreaType.TM_Sanjay;
        data.taskSignType = TaskSignType.None;

        SetState((int)State.Finished);
        GameUIControl.Instance.AllowControl();
    }
}
