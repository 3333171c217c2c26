/*
 * Turn-in step for NPC k15048, entered with input locked. If any record from GetPokemons has a
 * database hashId of at least 11000, the pick-up dialog leads to Step02. Step02 finishes the
 * mission, saves k15048 in Road_119_HOUSE_1 as DoNotBattle and returns control. Otherwise the
 * undone dialog only returns control.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_S_32_2 : Mission 
{

    NPCBase AndyGrandpa;

    public override void HandleParam(MissionParam mp)
    {
        Debug.Log("sss");
        GameUIControl.Instance.NotAllowControl();
        AndyGrandpa = RoleManager.Instance.GetNPCByNameKey("k15048");
        // There is no state check, so each call re-evaluates the condition from scratch.
        Step01();
    }

    void Step01()
    {
        if (IsHavePokemon())
        {
            UIDialogMenu.Instance.Open(pickUpDialogId, Step02);
        }
        else 
        {
            UIDialogMenu.Instance.Open(undoneDialogId, () =>
            {
                GameUIControl.Instance.AllowControl();
            });
        }
    }

    void Step02()
    {
        SetState((int)State.Finished);

        if (immediately)
        {
            UIDialogMenu.Instance.PlayTaskTips(false);
        }


        GameData currData = DataManager.I.currData;

        NPCLoadData nldata = currData.GetTaskNPCLoadData("k15048");
        nldata.areaType = GameAreaType.Road_119_HOUSE_1;
        nldata.loadState = LoadState.LoadAndActive;
        nldata.battleState = NPCBattleState.DoNotBattle;
        
        GameUIControl.Instance.AllowControl();
    }

    //检测是否有神兽
    bool IsHavePokemon()
    {
        int count = 0;
        List<PokemonData> list = DataManager.I.currData.GetPokemons();
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            // For example, database ids 152 and 11003 give a count of 1 and a result of true,
            // while an empty list gives 0 and false.
            if (list[i].GetDatabase().hashId >= 11000)
            {
                count++;
            }
        }
        if (count >= 1)
        {
            return true;
        }
        return false;
    }
}
