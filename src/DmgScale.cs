/// <summary>
/// Per-side damage scale of each element (Buff_AddPower); 1 until set, cleared when a battle starts.
/// </summary>
public static class DmgScale
{
    static float[,] scales = New();

    static float[,] New()
    {
        int n = System.Enum.GetValues(typeof(BattleProp)).Length;
        float[,] s = new float[2, n];
        for (int i = 0; i < n; i++)
        {
            s[0, i] = 1f;
            s[1, i] = 1f;
        }
        return s;
    }

    public static void Set(int prop, float power, bool teamLeft)
    {
        scales[teamLeft ? 0 : 1, prop] = power;
    }

    public static float Get(int prop, bool teamLeft)
    {
        return scales[teamLeft ? 0 : 1, prop];
    }

    public static void Clear()
    {
        scales = New();
    }
}
