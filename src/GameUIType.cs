/// <summary>
/// The panels GameUIControl loads; each name is its prefab's name under Resources "UI/".
/// </summary>
public enum GameUIType
{
    Panel_Login2,
    Panel_Signup,
    Panel_ResetPsw,
    Panel_ActiveUser,
    Panel_DataOpt,
    Panel_Fighting,
    Panel_GetCeleMonsterData,
    panel_Mall,
    Backpack_SelectPanel,
    Panel_CopyBoss,
    pnl_activities,         // the gift panel (GiftScript; OpenIABHandler finds it by this name)
}
