/// <summary>
/// Physical uses attack/defence, Special the specific ones, Status deals no damage.
/// </summary>
public enum DamageType
{
    Physical,
    Special,
    Status,
}
