/*
 * Talks with k10033, fights it in a story battle, then walks it to a new tile that is saved in its
 * load data. The facing taken when it turns to the player chooses the path. The end of the walk
 * marks the mission finished and points the NPC's data at the follow-up mission with a FinishS
 * sign.
 */
using Torbedex.Util;
using Framework.Cinemachine;

/// <summary>
/// k5012
/// 前往卡塞尔对话
/// </summary>
public class Mission_S_5_2 : Mission
{
    NPCBase kardsan;
    RoleDir dir;
    /// <summary>
    /// TextAsset-Key : 1-6
    /// </summary>
    public override void HandleParam(MissionParam mp)
    {
        kardsan = RoleManager.Instance.GetNPCByNameKey("k10033");
        Step01(mp);
    }

    void Step01(MissionParam mp) 
    {
        UIDialogMenu.Instance.Open(pickUpDialogId, Step02);
        // dir is set as soon as Open returns, before the dialog callback leads through the battle
        // to Step, which reads it.
        dir = kardsan.TowardToRole(PlayerControl.Instance);
    }

    void Step02() 
    {
        // Captured so the other battle callback can restore the ContinueS sign on the saved data.
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10033");
        kardsan.RemoveTaskSign();
        GameUIControl.Instance.NotAllowControl();
        StartStroyBattle(Step, delegate 
        {
            ld.taskSignType = TaskSignType.ContinueS;
        }, true);
    }

    void Step()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        int left = 6;
        // Facing down adds one step right first and one more step left at the end, so both paths
        // end 6 rows down and 6 columns left.
        if (dir == RoleDir.down)
        {
            left++;
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1, 0.1f));
        }
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 6, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, left, 0.1f));
        kardsan.StartMove(node, delegate
        {
            SetState((int)State.Finished);
            NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10033");
            data.missionId = whenFinished[0].id;
            data.loadState = LoadState.LoadAndActive;
            GameUIControl.Instance.AllowControl();
            kardsan.AddTaskSign(TaskSignType.FinishS);

            data.x = kardsan.tX;
            data.y = kardsan.tY;
            data.dir = kardsan.roleDir;
            data.usePositionSettings = true;
        });
    }
}
