/// <summary>
/// Who chooses a side's actions: the player, a wild creature (AI) or a trainer (NPC).
/// </summary>
public enum PlayerMode
{
    Player,
    AI,
    NPC,
}
