/// <summary>
/// The account panel UserDispatch opens and closes (GameUIType.Panel_ResetPsw); its answers come through UserDispatch.
/// </summary>
public class Panel_ResetPsw : UISingleton<Panel_ResetPsw>
{
}
