/*
 * Runs a daily refresh of the fight NPCs in the four Nami cave floors, plus a one-time walk-in
 * scene for NPC k10098. Init registers HasEvent and CheckEvent with AreaEventMgr, so CheckEvent
 * runs when the player enters the first floor from outside the cave. CheckEvent asks
 * DateTimeHelper for a server timestamp. NeedRefreshNPCBattle compares that timestamp with the one
 * saved in nami_cd and, when a refresh is due, saves the new one. RefreshNPCBattle then resets the
 * saved NPC battle states. Finally the scene runs, or is skipped, and the area-change callback is
 * passed on.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 奈美洞穴NPC每日战斗
/// </summary>
public class NamiCaveDailyBattle
{
    /// <summary>
    /// Built lazily on first use and shared by HasEvent and by the RefreshNPCBattle call in
    /// CheckEvent.
    /// </summary>
    private static List<int> _areaIds;
    private static List<int> areaIds
    {
        get
        {
            if (_areaIds == null)
            {
                _areaIds = new List<int>()
                {
                    (int)GameAreaType.NM_F1_A1,//奈美洞穴第一层地图
                    (int)GameAreaType.NM_F2_A1,//奈美洞穴第二层地图
                    (int)GameAreaType.NM_F3_A1,//奈美洞穴第三层地图
                    (int)GameAreaType.NM_F4_A1//奈美洞穴第四层地图
                };
            }
            return _areaIds;
        }
    }

    /// <summary>
    /// Two three-integer entries, handed unchanged to DateTimeHelper.Cross when deciding whether a
    /// refresh is due.
    /// </summary>
    private static List<int[]> _resetTimes;
    private static List<int[]> resetTimes
    {
        get
        {
            if (_resetTimes == null)
            {
                _resetTimes = new List<int[]>();
                _resetTimes.Add(new[] { 8, 0, 0 });
                _resetTimes.Add(new[] { 18, 0, 0 });
            }
            return _resetTimes;
        }
    }

    /// <summary>
    /// Call once only: Dictionary.Add rejects a second delegate for the same static method as a
    /// duplicate key and throws.
    /// </summary>
    public static void Init()
    {
        AreaEventMgr.Add(HasEvent, CheckEvent);
    }

    static void CheckEvent(Action callback)
    {
        // Captured by both lambdas below; set when the timestamp request returns nothing, so that
        // checkEvent can show message k6162.
        bool failed = false;

        // Either skips straight to the callback (scene already done, or NPC not found) or starts
        // the scene. In the second case the callback is invoked right after StartMove, not when
        // the walk finishes.
        Action checkEvent = () =>
        {
            if (DataManager.I.currData.event_k10098)
            {
                if (failed && UISingleton<UIConfirmationBox>.Instance != null)
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k6162"), null);
                }
                LogicHelper.ExcuteCB(callback);
                return;
            }

            NPCBase npc = RoleManager.Instance.GetNPCByNameKey("k10098");
            if (npc == null)
            {
                LogicHelper.ExcuteCB(callback);
                return;
            }

            // Runs when the walk ends. It writes the final tile and the left-facing direction into
            // loadData, so later loads place the NPC there. The done flag is set only inside that
            // branch, so a null loadData leaves the scene to replay on the next entry. The
            // dialog's close callback gives control back to the player.
            Action finishFunc = () =>
            {
                npc.SetDirection(RoleDir.left);
                if (npc.loadData != null)
                {
                    npc.loadData.loadState = LoadState.LoadAndActive;
                    npc.loadData.dir = RoleDir.left;
                    npc.loadData.usePositionSettings = true;
                    npc.loadData.x = npc.tX;
                    npc.loadData.y = npc.tY;
                    DataManager.I.currData.event_k10098 = true;
                }

                MonoSingleton<UIDialogMenu>.Instance.Open(40418, GameUIControl.Instance.AllowControl);

            };

            // Player input stays blocked from here until the dialog opened by finishFunc calls
            // AllowControl.
            GameUIControl.Instance.NotAllowControl();
            npc.SetRolePoint(98, 24);
            npc.SetDirection(RoleDir.down);


            MoveCtrlNode node = new MoveCtrlNode();
            // Walks 8 steps down and then 1 step left from tile (98, 24).
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 8, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));

            npc.gameObject.SetActive(true);
            npc.StartMove(node, finishFunc);


            LogicHelper.ExcuteCB(callback);
        };

        Action<string> cb = (answer) =>
        {
            // A null or empty answer counts as a failed request: the battle refresh is skipped,
            // but the scene check still runs.
            if (string.IsNullOrEmpty(answer))
            {
                failed = true;
                checkEvent();
                return;
            }

            string timeStamp = string.Empty;

            // The first two characters of the answer are dropped. An answer of two characters or
            // fewer leaves the timestamp empty, which NeedRefreshNPCBattle rejects.
            if (answer.Length > 2)
            {
                timeStamp = answer.Substring(2);
            }


            if (!NeedRefreshNPCBattle(timeStamp))
            {
                checkEvent();
                return;
            }
            Debug.LogWarning("[Info] 更新奈美洞穴NPC战斗状态成功！！来自奈美洞穴每日战斗检测");
            RefreshNPCBattle(areaIds);
            checkEvent();
        };
        // The whole flow continues inside cb; CheckEvent itself returns without calling callback.
        DateTimeHelper.GetTimeStamp(cb);
    }

    /// <summary>
    /// 是否发生了奈美洞穴每日NPC战斗事件
    /// </summary>
    static bool HasEvent(int from, int to)
    {
        // Only entering NM_F1_A1 qualifies. Moving between the four cave floors never triggers,
        // because the source must be outside areaIds.
        switch (to)
        {
            case (int)GameAreaType.NM_F1_A1:
                break;
            default:
                return false;
        }

        if (areaIds.Contains(from)) //来自能进入奈美洞穴的地图
        {
            return false;
        }

        if (!areaIds.Contains(to)) //目标地图不属于奈美洞穴相关地图
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 刷新NPC战斗状态
    /// </summary>
    static void RefreshNPCBattle(List<int> areaIds)
    {
        // keyList and areaList are filled in step, so index i in each refers to the same fight
        // NPC.
        List<string> keyList = new List<string>();
        List<GameAreaType> areaList = new List<GameAreaType>();
        for (int i = 0, iMax = areaIds.Count; i < iMax; i++)
        {
            GameAreaType areaType = (GameAreaType)areaIds[i];
            List<NPCCData> list = RoleManager.Instance.GetNPCCData(MapAreaType.TM_naimei, areaType);
            if (list == null)
            {
                // An area with no NPC data is skipped rather than treated as an error.
                continue;
            }

            for (int j = 0, jMax = list.Count; j < jMax; j++)
            {
                NPCCData data = list[j];
                if (data.roleFunType == RoleFunType.Fight)
                {
                    keyList.Add(data.nameKey);
                    areaList.Add(areaType);
                }
            }
        }

        GameData gameData = DataManager.I.currData;
        for (int i = 0, iMax = keyList.Count; i < iMax; i++)
        {
            NPCLoadData load = gameData.GetNPCLoadData(keyList[i], areaList[i]);
            if (load == null)
            {
                continue;
            }

            // Only NPCs currently in the Battling state move to BattleAndGetAwards; every other
            // saved state is left unchanged.
            if (load.battleState != NPCBattleState.Battling)
            {
                continue;
            }
            load.battleState = NPCBattleState.BattleAndGetAwards;

        }

        // The refresh also resets ignoreBlock for these three first-floor NPCs.
        NPCLoadData npcLoad = DataManager.I.currData.GetNPCLoadData("k10099", GameAreaType.NM_F1_A1);
        if (npcLoad != null)
        {
            npcLoad.ignoreBlock = false;
        }

        npcLoad = DataManager.I.currData.GetNPCLoadData("k10100", GameAreaType.NM_F1_A1);
        if (npcLoad != null)
        {
            npcLoad.ignoreBlock = false;
        }

        npcLoad = DataManager.I.currData.GetNPCLoadData("k10101", GameAreaType.NM_F1_A1);
        if (npcLoad != null)
        {
            npcLoad.ignoreBlock = false;
        }

    }

    /// <summary>
    /// 检测是否需要刷新NPC战斗状态
    /// </summary>
    static bool NeedRefreshNPCBattle(string timeStamp)
    {
        // An empty timestamp means no refresh, and nami_cd keeps its old value.
        if (string.IsNullOrEmpty(timeStamp))
        {
            Debug.LogWarning("[Error] 获取到的时间戳失败！！来自http请求");
            return false;
        }

        DateTime worldDate = DateTimeHelper.GetWorldDate(timeStamp);
        DateTime savedDate = GetGameDataTime();
        bool refresh = false;

        // An empty nami_cd, as on a new save or after Upgrade_2_4_6, forces a refresh. Otherwise a
        // refresh happens when Cross returns false for the world and saved times against
        // resetTimes.
        if (string.IsNullOrEmpty(DataManager.I.currData.nami_cd))
        {
            refresh = true;
        }
        else if (!DateTimeHelper.Cross(worldDate, savedDate, resetTimes))
        {
            refresh = true;
        }

        if (!refresh)
        {
            Debug.LogWarning("[Info] 世界时间[" + worldDate.ToString() + "], 存档时间[" + savedDate.ToString() + "]");
        }
        else
        {
            // The new timestamp becomes the baseline for the next comparison, and is stored only
            // when a refresh is due.
            DataManager.I.currData.nami_cd = timeStamp;
        }

        return refresh;
    }

    public static DateTime GetGameDataTime()
    {
        // Parses whatever is stored in nami_cd; NeedRefreshNPCBattle compares this value with the
        // server time.
        return DateTimeHelper.GetWorldDate(DataManager.I.currData.nami_cd);
    }

    /// <summary>
    /// 2.4.6版本更新
    /// </summary>
    public static void Upgrade_2_4_6()
    {
        #region 更新时间
        // Turns a null field into an empty string, so the first refresh check forces a refresh. A
        // non-null value is kept.
        if (DataManager.I.currData.nami_cd == null)
        {
            DataManager.I.currData.nami_cd = string.Empty;
        }

        #endregion

        #region 修复奈美洞穴门口卡顿BUG
        NPCLoadData load = DataManager.I.currData.GetNPCLoadData("k10098", GameAreaType.NM_F1_A1);
        if (load != null)
        {
            // The saved state of NPC k10098 on the first floor is set to LoadAndInactive.
            load.loadState = LoadState.LoadAndInactive;
        }
        #endregion

    }
}
