/*
 * Runs when the player reaches one of three wild NPCs: the one on the player's current row is
 * hidden and kept from loading again. HandleParam adds a step and then branches on the mission
 * state. Once the mission is finished, a confirmation box leads to Procedure11, which also reveals
 * k16004 and rewrites the load data of k16005 and k16004 so the next main mission is started by a
 * battle with k16004. Below the finished state, control is handed back and only the matching NPC
 * is removed.
 */
using System;
using Torbedex.Util;
using Framework.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

//逃离废墟　对战左中右野生小精灵
public class Mission_M_91_3 : Mission
{
    NPCBase m_FightMan;
    NPCBase m_RegimenDoctor;

    PlayerControl player;

    int m_Index;
    /// <summary>
    /// Parallel arrays: m_KeyY[i] is the row on which the NPC m_PokemonKey[i] is met.
    /// </summary>
    string[] m_PokemonKey = new string[] { "k16107", "k16108", "k16109" };
    int[] m_KeyY = new int[] { 34, 37, 30 };

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;

        FindNPCInCurrArea((npc) => { m_FightMan = npc; }, "k16004");

        // The state check below reads the state after this step has been added.
        AddStep();
        if (state >= (int)State.Finished)
        {
            GameUIControl.Instance.NotAllowControl();
            // Control stays locked until the box is confirmed and Procedure11 hands it back.
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k151016"), delegate
            {
                Procedure11();
            });
        }
        else
        {
            GameUIControl.Instance.AllowControl();

            Procedure00();
        }
    }

    void Procedure11()
    {
        Procedure00();

        m_FightMan.gameObject.SetActive(true);
        GameUIControl.Instance.AllowControl();

        //为下一个任务接触战斗设置参数
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16005");
        if (data != null)
        {
            // k16005 gets no battle and a FinishM sign, while k16004 below gets the battle that
            // carries the next mission id.
            data.battleState = NPCBattleState.DoNotBattle;
            data.missionId = GetNextMainMissionId();

            data.areaType = GameAreaType.FT_T1_H8_L7;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.FinishM;

            SetState((int)State.Finished);
        }

        data = DataManager.I.currData.GetTaskNPCLoadData("k16004");
        if (data != null)
        {
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1_H8_L7;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.ContinueM;

            SetState((int)State.Finished);
        }
        // The dialog is opened on the k16004 NPC itself, after its data has been updated.
        UIDialogMenu.Instance.Open(m_FightMan);
    }

    void Procedure00()
    {
        // Keeps the last index whose row equals the player's row. For example, tY 37 gives index 1
        // and removes k16108. If no row matches, m_Index keeps its previous value, which is 0 on
        // the first call.
        for (int i = 0; i < m_KeyY.Length; i++)
        {
            if (player.tY.Equals(m_KeyY[i]))
            {
                m_Index = i;
            }
        }
        // Both the saved load state and the live object are changed, so the NPC is gone now and
        // stays gone when the area reloads.
        DataManager.I.currData.GetTaskNPCLoadData(m_PokemonKey[m_Index]).loadState = LoadState.DoNotLoad;
        RoleManager.Instance.GetNPCByNameKey(m_PokemonKey[m_Index]).gameObject.SetActive(false);
    }

    void Procedure01()
    {
        Debug.Log("Procedure01");
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16004");
        if (data != null)
        {
            data.battleState = NPCBattleState.BattleAndSendMissionParam;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1_H8_L7;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.ContinueM;

            SetState((int)State.Finished);
        }

        UIDialogMenu.Instance.Open(m_FightMan);
        GameUIControl.Instance.AllowControl();
    }

    void Procedure00X()
    {
        Debug.Log("Procedure00X");
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k16004");
        if (data != null)
        {
            data.battleState = NPCBattleState.DoNotBattle;
            data.missionId = GetNextMainMissionId();
            data.loadState = LoadState.LoadAndActive;

            data.areaType = GameAreaType.FT_T1_H8_L7;
            data.mapType = MapAreaType.TM_Fighting;
            data.taskSignType = TaskSignType.ContinueM;

            SetState((int)State.PickUped);
        }
        UIDialogMenu.Instance.Open(m_FightMan);
        GameUIControl.Instance.AllowControl();
    }
}
