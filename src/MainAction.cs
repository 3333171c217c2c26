/// <summary>
/// What a side does in a round.
/// </summary>
public enum MainAction
{
    UseSkill,
    Switch,
    Escape,
}
