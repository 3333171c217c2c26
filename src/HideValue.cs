/// <summary>
/// A creature's health number. Reads as a float; made from a number with an explicit cast
/// (fractions are dropped).
/// </summary>
[System.Serializable]
public struct HideValue
{
    private int value;

    public HideValue(int v)
    {
        value = v;
    }

    public static implicit operator float(HideValue h)
    {
        return h.value;
    }

    public static explicit operator HideValue(float f)
    {
        return new HideValue((int)f);
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
