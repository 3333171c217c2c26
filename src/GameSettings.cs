using UnityEngine;

/// <summary>
/// The build's settings asset (Resources "GameSettings"): the servers the game talks to and which
/// build this is.
/// </summary>
public class GameSettings : ScriptableObject
{
    private static GameSettings current;

    // Loaded once from Resources; tests and hosts may set its fields.
    public static GameSettings Current
    {
        get
        {
            if (current == null)
            {
                current = Resources.Load<GameSettings>("GameSettings");
            }
            return current;
        }
    }

    public string serverHost;       // account server (TCPHandler)
    public int serverPort;
    public string timeUrl;          // world-time server (DateTimeHelper)
    public string searchAddress;    // LAN room search (UDPSearch; the code's broadcast address by default)
    public bool version2;           // InstanceHolder.IsVersion2
}
