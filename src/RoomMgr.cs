/// <summary>
/// The online room: which side the local player sits on.
/// </summary>
public static class RoomMgr
{
    /// <summary>
    /// True when the local player's creatures stand on the left (team) side.
    /// </summary>
    public static bool left = true;
}
