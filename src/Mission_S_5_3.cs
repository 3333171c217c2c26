/*
 * Talks with k10033 and finishes the mission when the dialog closes. Then the NPC walks nine tiles
 * left, is hidden and is kept from loading or battling again. When the immediately flag is set,
 * awards are applied at once and the state moves on to Awarded.
 */
using Torbedex.Util;
using Framework.Cinemachine;

/// <summary>
/// k5013
/// 前往卡塞尔对话
/// </summary>
public class Mission_S_5_3 : Mission
{
    NPCBase kardsan;
    PlayerControl player;
    RoleDir dir;
    /// <summary>
    /// TextAsset-Key : 1-5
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
            SetState((int)State.Finished);
            kardsan.RemoveTaskSign();

            if (immediately)
            {
                ApplyAwards();
                SetState((int)State.Awarded);
            }

            GameUIControl.Instance.NotAllowControl();
            MoveCtrlNode node = new MoveCtrlNode();
            // A left-facing NPC first steps down one row before the walk left.
            if (dir == RoleDir.left)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1, 0.1f));
            }
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 9, 0.1f));
            kardsan.StartMove(node, delegate
            {
                kardsan.gameObject.SetActive(false);

                NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10033");
                data.loadState = LoadState.DoNotLoad;
                data.battleState = NPCBattleState.DoNotBattle;
                // Control is locked from the dialog's close until the NPC has left.
                GameUIControl.Instance.AllowControl();
            });
        });
    }
}
