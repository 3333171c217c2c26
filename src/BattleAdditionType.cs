/// <summary>
/// Kinds of per-element damage additions (BattleDataMgr.GetBADS).
/// </summary>
public enum BattleAdditionType
{
    EDC,
}
