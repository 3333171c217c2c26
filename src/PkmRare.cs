/// <summary>
/// Rarity of a creature kind.
/// </summary>
public enum PkmRare
{
    Normal,
    Rare,
    UltraRare,
}
