/// <summary>
/// Creature element numbers as BattleProp counts them (Fighting is Wrestle).
/// </summary>
public enum BattleSkillAttribute
{
    Fighting = (int)BattleProp.Wrestle,
}
