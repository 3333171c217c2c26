/*
 * Only caches the player instance when the mission is handled; it starts no dialog and changes no
 * state.
 */
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第一舰队挑战　末尾的终章（所用的）任务对话
/// </summary>
public class Mission_M_End : Mission
{
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
    }
}
