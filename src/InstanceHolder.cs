/// <summary>
/// Which build this is.
/// </summary>
public static class InstanceHolder
{
    public static bool IsVersion2()
    {
        return GameSettings.Current.version2;
    }
}
