using UnityEngine;

/// <summary>
/// The build's settings asset (Resources "GameSettings"): the servers the game talks to and which
/// build this is.
/// </summary>
public class GameSettings : ScriptableObject
{
    private static GameSettings current;

    // Loaded once from Resources; tests and hosts may set it or its fields.
    public static GameSettings Current
    {
        get
        {
            if (current == null)
            {
                current = Resources.Load<GameSettings>("GameSettings");
                if (current == null)
                {
                    current = ScriptableObject.CreateInstance<GameSettings>();
                }
            }
            return current;
        }
        set { current = value; }
    }

    public string serverHost = "127.0.0.1";     // account server (TCPHandler)
    public int serverPort = 8600;
    public string timeUrl = "http://127.0.0.1:8601/";   // world-time server (DateTimeHelper)
    public string searchAddress = "255.255.255.255";    // LAN room search (UDPSearch)
    public bool version2 = false;                // InstanceHolder.IsVersion2
}
