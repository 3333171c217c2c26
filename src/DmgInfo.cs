/// <summary>
/// One damage of a skill: the amount worked out and what actually came off the health.
/// </summary>
public class DmgInfo
{
    public int dmg;
    public DamageType damageType;
    public int dealt;
}
