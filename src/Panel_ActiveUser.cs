/// <summary>
/// The account panel UserDispatch opens and closes (GameUIType.Panel_ActiveUser); its answers come through UserDispatch.
/// </summary>
public class Panel_ActiveUser : UISingleton<Panel_ActiveUser>
{
}
