/// <summary>
/// 精灵战斗高度：mId 精灵id，heightF 战斗场景中的高度。
/// </summary>
[System.Serializable]
public class ElvesHightData
{
    public int mId;
    public int heightF;
}
