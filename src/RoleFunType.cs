/// <summary>
/// What an NPC does: talk, or fight the player.
/// </summary>
public enum RoleFunType
{
    Normal,
    Fight
}
