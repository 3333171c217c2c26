/*
 * Scripted opening scene. On the first call while UnLocked, the mission marks PickUped, locks
 * input, turns NPC k10063 to the player and opens the pick-up dialog. Step01 walks the NPC away.
 * One second later, Step02 walks the player along a path chosen from the player's facing. When
 * that move ends, Step03 turns the two toward each other, advances the step, sends a param to
 * hashId + 1, arms k14025 to battle and send mission 30106, finishes the mission and returns
 * control.
 */
using UnityEngine;

public class Mission_S_30_1 : Mission 
{
    private NPCBase YaLi;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        if (state == (int)State.UnLocked)
        {
            // The state is set before the dialog opens, so a repeat call during the scene no
            // longer matches UnLocked and does nothing.
            SetState((int)State.PickUped);

            YaLi = RoleManager.Instance.GetNPCByNameKey("k10063");
            Debug.Log("YaLi.nameKey =" + YaLi.nameKey );
            player = PlayerControl.Instance;
            GameUIControl.Instance.NotAllowControl();
            YaLi.TowardToRole(player);
            UIDialogMenu.Instance.Open(pickUpDialogId, Step01);
            
            
        }
        
    }
    void Step01() {
        MoveCtrlNode moveCtrl = new MoveCtrlNode();
        // The branch depends on the NPC's current facing. Either way the counts sum to 18: 2+16
        // when not facing left, or 1+2+15 when facing left.
        if (YaLi.roleDir != RoleDir.left)
        {
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2, 0.1f));
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 16, 0.1f));
        }
        else {
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2, 0.1f));
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 15, 0.1f));
        }


        YaLi.StartMove(moveCtrl);
        // This is timed rather than chained to the NPC's move, so Step02 starts after 1.0 s even
        // if the NPC is still walking.
        LogicHelper.WaitForSeconds(Step02, 1.0f);
        
    }

    void Step02() {
        MoveCtrlNode moveCtrl = new MoveCtrlNode();

        // The path depends on the player's facing. Down and left total 18 (1+17 and 2+16), while
        // up and any other facing total 15 and 16.
        if (player.roleDir == RoleDir.down)
        {
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 17, 0.1f));
        }
        else if (player.roleDir == RoleDir.left)
        {
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.left, 2, 0.1f));
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 16, 0.1f));
        }
        else if (player.roleDir == RoleDir.up)
        {
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 15, 0.1f));
        }
        else
        {
            moveCtrl.moveDatas.Add(new MoveCtrlData(RoleDir.down, 16, 0.1f));
        }
        Panel_Control.Instance.ResetBicycleBtn(false);
        Panel_Control.Instance.ResetRunBtn(false);
        player.ChangePlayState(PlayState.idle);
        // Step03 is passed as the completion callback, so it runs only once the player's path
        // ends.
        player.StartMove(moveCtrl, Step03);
        
    }
    void Step03()
    {
        YaLi.TowardToRole(player);
        player.TowardToRole(YaLi);
        AddStep();
        MissionManager.Instance.SendParam(new MissionParam { hashId = hashId + 1 });

        GameData currData = DataManager.I.currData;

        NPCLoadData nldata = currData.GetTaskNPCLoadData("k14025");
        nldata.areaType = GameAreaType.TH_T1_H1_L1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.BattleAndSendMissionParam;
        nldata.missionId = 30106;
        nldata.taskSignType = TaskSignType.FinishM;

        SetState((int)State.Finished);

        GameUIControl.Instance.AllowControl();
    }
}
