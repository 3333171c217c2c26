/// <summary>
/// Declares no members of its own; everything comes from MonoSingleton&lt;GameCenterHandler&gt;.
/// </summary>
public class GameCenterHandler:MonoSingleton<GameCenterHandler> 
{
	
}
