/*
 * Backpack item that opens the pokemon select panel. After a selection it clears the item's count
 * and passes itself to UseMachine.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;


public class ExpMachine : Item
{
    public float expScale = 2f;

    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectPokemonPanel(EndSelect);
    }

    /// <summary>
    /// The count is zeroed before UseMachine runs. Only UseMachine's returned string goes back to
    /// the select panel.
    /// </summary>
    private string EndSelect(PokemonData pokeData,ICount icount)
    {
        icount.count = 0;

        var useSuccess = false;
        return Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref useSuccess);
    }

}
