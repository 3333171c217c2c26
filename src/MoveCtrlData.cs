/// <summary>
/// One leg of a scripted walk: tiles in a direction (a negative count steps backwards, still
/// facing dir), seconds per tile.
/// </summary>
public class MoveCtrlData
{
    public RoleDir dir;
    public int distance;
    public float speed;

    public MoveCtrlData(RoleDir dir, int distance, float speed)
    {
        this.dir = dir;
        this.distance = distance;
        this.speed = speed;
    }
}
