/// <summary>
/// How Buff_ForCountHp works out the health change.
/// </summary>
public enum BuffWay
{
    Same,
    ReduceToSame,
    GetSelfHalfHp,
    GetSelfHpForTenTurn,
    AttackAndGetHp,
    PerishTogether,
}
