/// <summary>
/// Mask texture of an area transition.
/// </summary>
public enum TranTexType
{
    Fighting,
}
