/// <summary>
/// A role's facing on the tile map: up is +y, right is +x.
/// </summary>
public enum RoleDir
{
    down,
    left,
    right,
    up
}
