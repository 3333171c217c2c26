/// <summary>
/// A rare creature's immunity; RandomState picks one of the settings' list.
/// </summary>
public enum RareElfImmuneState
{
    None,
    ImmuneSleep,
    ImmuneBound,
    ImmunePoisoning,
    ImmuneBurn,
    ImmunePalsy,
    ImmuneFrozen,
    ImmuneChaos,
    ImmuneAfraid,
    RandomState,
}
