/// <summary>
/// Holds nine element name constants and matching static ID properties. Each ID property for Water,
/// Wind, Fire, Wood, Machine, Thunder, Soil and Wrestle returns one of two numbers, depending on
/// what InstanceHolder.IsVersion2() reports at the moment of the call. The result is not cached, so
/// a change in that check changes later reads. TimeSpaceId returns a single number with no check.
/// The trailing comments give each element's name, and the property values are literal numbers used
/// as they stand.
/// </summary>
public class CeleMonCahllange {

    public const string Fire = "Fire";
    public const string Water = "Water";
    public const string Wood = "Wood";
    public const string Wind = "Wind";
    public const string Machine = "Machine";
    public const string Thunder = "Thunder";
    public const string Soil = "Soil";
    public const string Wrestle = "Wrestle";
    public const string TimeSpace = "TimeSpace";

    #region 基础属性

    public static int WaterId
    {
        get
        {
            if (InstanceHolder.IsVersion2())
                return 10156;
            else
                return 10070;
        }
    } // 水

    public static int WindId
    {
        get
        {
            if (InstanceHolder.IsVersion2())
                return 10153;
            else
                return 10071;
        }
    } // 风

    public static int FireId
    {
        get
        {
            if (InstanceHolder.IsVersion2())
                return 10159;
            else
                return 10072;
        }
    } // 火

    public static int WoodId
    {
        get
        {
            if (InstanceHolder.IsVersion2())
                return 10155;
            else
                return 10073;
        }
    } // 木

    public static int MachineId
    {
        get
        {
            if (InstanceHolder.IsVersion2())
                return 10154;
            else
                return 10089;
        }
    } // 机械

    public static int ThunderId
    {
        get
        {
            if(InstanceHolder.IsVersion2())
                return 10158;
            else
                return 10108;
        }
    } // 电

    public static int SoilId
    {
        get
        {
            if(InstanceHolder.IsVersion2())
                return 10157;
            else
                return 10127;
        }
    } // 土

    public static int WrestleId
    {
        get {
            if(InstanceHolder.IsVersion2())
                return 10178;
            else
                return 10178;
        }
    } // 格斗

    public static int TimeSpaceId
    {
        get { return 10128; }
    } //时空裂缝

    #endregion

}
