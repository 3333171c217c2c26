/*
 * Talks with k10033, then walks it to a new spot and saves that tile so it reappears there later.
 * The facing returned when the NPC turns to the player chooses the path. The arrival callback
 * marks the mission finished and sets the NPC to load in WO_F4_A1 with a battle for the follow-up
 * mission.
 */
using Torbedex.Util;
using Framework.Cinemachine;

/// <summary>
/// k5011
/// 前往卡塞尔对话
/// </summary>
public class Mission_S_5_1 : Mission
{
    NPCBase kardsan;
    PlayerControl player;
    RoleDir dir;

    /// <summary>
    /// Upward distance of the final move. It is decremented before use when a one-tile up step is
    /// added first.
    /// </summary>
    int up = 6;
    /// <summary>
    /// TextAsset-Key : 1-6
    /// </summary>
    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        kardsan = RoleManager.Instance.GetNPCByNameKey("k10033");
        Step01(mp);
    }

    void Step01(MissionParam mp) 
    {
        dir = kardsan.TowardToRole(player);
        Step02(mp);
    }

    void Step02(MissionParam mp) 
    {
        UIDialogMenu.Instance.Open(pickUpDialogId, () =>
        {
            kardsan.RemoveTaskSign();
            GameUIControl.Instance.NotAllowControl();
            MoveCtrlNode node = new MoveCtrlNode();
            // When the NPC faced right, one step up comes first and the final climb drops to 5, so
            // both paths rise 6 rows in total.
            if (dir == RoleDir.right)
            {
                up--;
                node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
            }
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 6, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, up, 0.1f));
            kardsan.StartMove(node, delegate
            {
                SetState((int)State.Finished);
                NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10033");
                data.missionId = whenFinished[0].id;
                data.areaType = GameAreaType.WO_F4_A1;
                data.loadState = LoadState.LoadAndActive;
                data.battleState = NPCBattleState.BattleAndSendMissionParam;
                kardsan.AddTaskSign(TaskSignType.ContinueS);
                GameUIControl.Instance.AllowControl();

                // Position and facing are read after the walk, so the NPC reloads where it
                // stopped.
                data.x = kardsan.tX;
                data.y = kardsan.tY;
                data.dir = kardsan.roleDir;
                data.usePositionSettings = true;
            });
        });
    }
}
