/// <summary>
/// The stat boost a used fruit item gives (RoleBfx); Reset is no boost.
/// </summary>
public enum RankTypeCount
{
    Reset,
    SmallAtkSatk,
    BigAtkSatk,
    SmallDefSdef,
    BigDefSdef,
    SmallExp,
    BigExp,
}
