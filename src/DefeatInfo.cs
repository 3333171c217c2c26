/// <summary>
/// Plain data pair of the winning and losing BattlePkm in one defeat.
/// </summary>
public class DefeatInfo
{
    public BattlePkm winner;
    public BattlePkm loser;
}
