/// <summary>
/// The account panel UserDispatch opens and closes (GameUIType.Panel_Signup); its answers come through UserDispatch.
/// </summary>
public class Panel_Signup : UISingleton<Panel_Signup>
{
}
