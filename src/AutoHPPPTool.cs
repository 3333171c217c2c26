/// <summary>
/// Restores the player's team after a fight: full health and every skill's uses.
/// </summary>
public class AutoHPPPTool : MonoSingleton<AutoHPPPTool>
{
    public void Process()
    {
        foreach (PokemonData p in DataManager.I.currData.GetPokemons())
        {
            p.health = p.MaxHealth();
            foreach (SkillData s in p.skills)
                s.ResetTimes();
        }
    }
}
