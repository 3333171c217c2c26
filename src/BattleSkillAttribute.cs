/// <summary>
/// Creature element numbers as BattleProp counts them (Fighting is Wrestle).
/// </summary>
public enum BattleSkillAttribute
{
    None,
    Wood,
    Water,
    Wind,
    Fire,
    Soil,
    Machinery,
    Thunder,
    Fighting,
}
