/// <summary>
/// Kind of battle being fought.
/// </summary>
public enum BattleMode
{
    Wild,
    Story,
    CopyBoss,
    GodMonster,
}
