/// <summary>
/// The six stats, in PokemonAbility's field order (its int index is cast to this enum).
/// </summary>
public enum Abilities
{
    Health,
    Attack,
    Defence,
    SpecificAttack,
    SpecificDefence,
    Speed,
}
