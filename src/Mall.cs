/// <summary>
/// The mall's goods groups (the page Panel_Mall opens at).
/// </summary>
public class Mall
{
    public enum GroupType
    {
        DiamondRecharge,
    }
}
