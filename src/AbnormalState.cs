/// <summary>
/// A creature's ailment in battle; None is no ailment.
/// </summary>
public enum AbnormalState
{
    None,
    Burn,
    Poisoning,
    Palsy,
    Sleep,
    Frozen,
    Chaos,
    Afraid,
}
