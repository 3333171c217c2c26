/// <summary>
/// 训练大会挑战数据（FightClubScriptMgr的列表元素）。
/// </summary>
[System.Serializable]
public class FightClubData
{
}
