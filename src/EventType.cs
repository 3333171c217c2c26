/// <summary>
/// The game events EventManager carries (also triggered by name: TCPManager uses its message types).
/// </summary>
public enum EventType
{
	ServerInited,
	PlayerConnected,
	PlayerDisconnected,
	ObjectReady
}
