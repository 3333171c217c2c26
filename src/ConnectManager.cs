using UnityEngine;

/// <summary>
/// The LAN room this game hosts (UDPSearch answers searches with it) and the bridge from the legacy
/// network's messages to the game's events (ServerInited, PlayerConnected, PlayerDisconnected).
/// </summary>
public class ConnectManager : MonoBehaviour
{
	public string roomName = string.Empty;
	public string roomDescribe = string.Empty;
	public bool bUsePW;
	public int maxPlayerNum = 2;
	public int currPlayerNum;

	public static ConnectManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void OnServerInitialized()
	{
		currPlayerNum = 1;
		EventManager.TriggerEvent (EventType.ServerInited, this, null);
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
		currPlayerNum++;
		EventManager.TriggerEvent (EventType.PlayerConnected, this, player);
	}

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		currPlayerNum--;
		EventManager.TriggerEvent (EventType.PlayerDisconnected, this, player);
	}
}
