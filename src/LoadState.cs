/// <summary>
/// Whether an NPC is made when its area loads, and shown.
/// </summary>
public enum LoadState
{
    DoNotLoad,
    LoadAndActive,
    LoadAndInactive
}
