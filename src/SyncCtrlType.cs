/// <summary>
/// Who controls a networked object SyncManager creates: the server, or the player who asked for it.
/// </summary>
public enum SyncCtrlType
{
	CtrlByServer,
	CtrlByOwner
}
