/// <summary>
/// How many more creatures the picker takes after a pick: the pick's handler sets it to 0 when it is done.
/// </summary>
public class ICount
{
    public int count;
}
