/*
 * Handover mission. A PokemonTrans param stores the required record, and a bag selection panel
 * then opens. Process accepts only that exact record at level 50 or above. On a match it removes
 * the record from the bag, finishes this mission, sends a bare MissionParam to hashId + 1 and
 * calls Cancel. Any other choice shows a tip and returns without calling Cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_S_28_2 : Mission {

    PokemonData pokemon;

    public override void HandleParam(MissionParam mp)
    {
        PokemonTrans param = mp as PokemonTrans;
        if(param != null)
        {
            pokemon = param.pokemon;
        }else
        {
            Debug.LogWarning(string.Format("Side Mission {0} MissionParam is null", hashId));
        }
        // The field keeps its earlier value, so a later call without a PokemonTrans still opens
        // the panel if a record was stored before.
        if(pokemon != null)
        {
            Step01();
        }
        base.HandleParam(mp);
    }

    void Step01()
    {
        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Backpack_SelectPanel, UICallBack);
    }

    void UICallBack(GameObject go)
    {
        go.GetComponent<Panel_Backpack_SelectPanel>().ShowUI(Process, 1, () => {
            GameUIControl.Instance.AllowControl();
        });
    }

    void Process(List<PokemonData> list, System.Action Cancel)
    {
        // Only the first selected entry is compared. For example, the right hashId at lv 49 goes
        // to the tip branch.
        if (pokemon.hashId == list[0].hashId && list[0].lv >= 50)
        {
            DataManager.I.currData.BagRemovePokemon(list[0]);
            SetState((int)State.Finished);
            MissionManager.Instance.SendParam(new MissionParam { hashId = hashId + 1 });
            if (Cancel != null)
            {
                Cancel();
            }
        }
        else
        {
            GetAwardsManager.Instance.SetMallTips(Localization.Get("k5018"));
            return;
        }
    }

}
