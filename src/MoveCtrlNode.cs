using System.Collections.Generic;

/// <summary>
/// A scripted walk: its legs in order.
/// </summary>
public class MoveCtrlNode
{
    public List<MoveCtrlData> moveDatas = new List<MoveCtrlData>();

    /// <summary>
    /// Turns the walk into the way back: legs in reverse order, each in the opposite direction.
    /// </summary>
    public void Reverse()
    {
        moveDatas.Reverse();
        for (int i = 0; i < moveDatas.Count; i++)
        {
            MoveCtrlData d = moveDatas[i];
            moveDatas[i] = new MoveCtrlData(RoleBase.Opposite(d.dir), d.distance, d.speed);
        }
    }
}
