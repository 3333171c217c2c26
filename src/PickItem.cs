/// <summary>
/// A quest item was picked up.
/// </summary>
public class PickItem : MissionParam
{
    public int item_hashId;
}
