/// <summary>
/// What the world hands a mission (MissionManager.SendParam): a plain talk; subclasses carry more.
/// </summary>
public class MissionParam
{
    public int hashId;
}
