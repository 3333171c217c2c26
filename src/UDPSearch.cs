/*
 * Finds games on the local network over UDP and answers such searches when this instance hosts. A
 * search sends the text SearchGame to stPort and the following maxServerNum - 1 ports at the
 * configured search address, and a background thread collects SearchReturn replies into
 * searchNodeList. Hosting binds the first free port in the same range, and a background thread
 * answers each SearchGame with room details from ConnectManager. Creating either socket closes the
 * other, and closing a socket makes its blocking Receive throw, which ends its thread.
 * searchNodeList is shared with those threads and is accessed only under its own lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class SearchNode
{
    public string IP;
    public int port;

    public string roomName;
    public string roomDescribe;

    public bool bUsePW;

    public int maxNum;
    public int currNum;

    public string extraMsg;
}


/// <summary>
/// UDP搜索管理类，用于搜索局域网游戏。
/// 
/// 继承自MonoBehaviour
/// </summary>
public class UDPSearch : MonoBehaviour
{
    List<SearchNode> searchNodeList;

    Thread recThread;
    UdpClient cliClient;
    UdpClient serClient;

    int stPort;
    int maxServerNum;
    int contPort;
    string contIP;
    IPAddress searchIPAddress;


    // 获取搜索到的节点
    public SearchNode[] searchNodeArr
    {
        // Returns a copy, so callers and ReceiveMsgCheck can iterate while the receive thread
        // keeps adding.
        get{ lock (searchNodeList) return searchNodeList.ToArray(); }
    }

    /// <summary>
    /// Readable only inside the class; the host appends it as the last field of each search reply.
    /// </summary>
    public string extraMsg
    {
        private get;
        set;
    }

    public static UDPSearch Instance { get; private set; }


    #region Init
    private void Awake()
    {
        Instance = this;

        // With these values the search and the host both use ports 8001 to 8003.
        stPort = 8001;
        maxServerNum = 3;
        extraMsg = string.Empty;

        searchNodeList = new List<SearchNode>();
    }


    void Start()
    {
        EventManager.AddEventListener(EventType.ServerInited, HandleServerInited);

        // IPAddress.Parse throws FormatException on an invalid setting, which would stop Start at
        // this line.
        searchIPAddress = IPAddress.Parse(GameSettings.Current.searchAddress);
    }

    void OnDestroy()
    {
        Instance = null;

        ClearUDPClient();
    }
    #endregion

    #region Search
    public void SearchOfGame()
    {
        lock (searchNodeList) searchNodeList.Clear();
        StartCoroutine(HandleSearch("SearchGame"));
    }


    /// <summary>
    /// Yielding on CreateCliClient makes sure cliClient exists before the first Send; then one
    /// datagram is sent per port, one port per frame.
    /// </summary>
    private IEnumerator HandleSearch(string msg)
    {
        if (cliClient == null)
        {
            yield return StartCoroutine(CreateCliClient());
        }

        int port = stPort;
        byte[] sendByte = UTF8Encoding.UTF8.GetBytes(msg);

        for (int a = 0; a < maxServerNum; a++)
        {
            IPEndPoint endPoint = new IPEndPoint(searchIPAddress, port);
            cliClient.Send(sendByte, sendByte.Length, endPoint);

            port++;
            yield return null;
        }
    }
    #endregion


    void HandleServerInited(object sender, InfoEventArgs info)
    {
        // These are the game's own address and port, sent in search replies so clients connect to
        // the game, not to this UDP socket.
        contIP = Network.player.ipAddress;
        contPort = Network.player.port;

        if (serClient == null)
        {
            StartCoroutine(CreateSerClient());
        }
    }


    void CreateThread(ThreadStart tStart)
    {
        recThread = new Thread(tStart);
        // A background thread does not keep the process alive, so a thread blocked in Receive does
        // not prevent shutdown.
        recThread.IsBackground = true;
        recThread.Start();
    }


    #region Client
    IEnumerator CreateCliClient()
    {
        // 关闭服务器端的UDP
        if (serClient != null)
        {
            ClearUDPClient();
            yield return new WaitForSeconds(0.1f);
        }

        // Port 0 lets the system choose a free local port, to which replies come back; broadcast
        // is enabled so the search address may be a broadcast address.
        cliClient = new UdpClient(0);
        cliClient.EnableBroadcast = true;

        CreateThread(new ThreadStart(ClientReceiveData));
    }


    void ClientReceiveData()
    {
        while (true)
        {
            try
            {
                IPEndPoint serverPoint = null;

                byte[] rcData = cliClient.Receive(ref serverPoint);
                string rcStr = Encoding.UTF8.GetString(rcData, 0, rcData.Length);
                string[] splits = rcStr.Split('#');

                //    0          1             2            3          4             5      6         7         8
                // SearchReturn  serverIP  serverPort  roomName  roomDescribe  usePW  maxNum     currNum  extraMsg
                if (splits.Length >= 9 && splits[0] == "SearchReturn")
                {
                    string tIP = splits[1];
                    int tPort = Convert.ToInt32(splits[2]);

                    // Skips servers already listed, matched by game IP and port, so replies to
                    // repeated searches add no duplicates.
                    if (ReceiveMsgCheck(tIP, tPort))
                    {
                        SearchNode node = new SearchNode();

                        node.IP = tIP;
                        node.port = tPort;
                        node.roomName = splits[3];
                        node.roomDescribe = splits[4];
                        // Matches bool.ToString on the host, which writes True or False.
                        node.bUsePW = (splits[5] == "True") ? (true) : (false);
                        node.maxNum = Convert.ToInt32(splits[6]);
                        node.currNum = Convert.ToInt32(splits[7]);
                        node.extraMsg = splits[8];
                        if (string.IsNullOrEmpty(node.extraMsg))
                        {
                            Debug.LogWarning("[Error] 客戶端接收房間信息失敗, extraMsg == string.Empty");
                        }
                        else
                        {
                            Debug.LogWarning("[Info] 客戶端接收到房間信息, extraMsg:[" + node.extraMsg + "]");
                        }

                        lock (searchNodeList) searchNodeList.Add(node);
                    }
                }
            }
            catch (FormatException)
            {
                // 端口或人数不是数字：丢弃此数据，继续接收
            }
            catch (OverflowException)
            {
            }
            catch
            {
                // Any other exception, such as the one thrown when cliClient is closed during
                // Receive, ends the thread.
                break;
            }
        }
    }


    bool ReceiveMsgCheck(string ip, int port)
    {
        foreach(SearchNode node in searchNodeArr)
        {
            if(node.IP == ip && node.port == port)
            {
                return (false);
            }
        }

        return (true);
    }
    #endregion


    #region Server
    IEnumerator CreateSerClient()
    {
        if (cliClient != null)
        {
            ClearUDPClient();
            yield return new WaitForSeconds(0.1f);
        }


        if (HandleCreateSerClient())
        {
            CreateThread(new ThreadStart(ServerReceiveData));
        }
        else
        {
            Debug.LogWarning("UdpClient对象创建失败，游戏不可能被搜索到。");
        }
    }


    /// <summary>
    /// Tries each port in the range and keeps the first that binds; example: with 8001 busy, the
    /// host listens on 8002. Returns false when all of them are taken.
    /// </summary>
    bool HandleCreateSerClient()
    {
        int port = stPort;

        for (int a = 0; a < maxServerNum; a++)
        {
            // 尝试创建UDP
            try
            {
                serClient = new UdpClient(port);
            }
            catch
            {
                serClient = null;
                Debug.LogWarning("端口" + port + "已被使用。");
            }

            // 另开一个UDP
            port++;

            if (serClient != null)
            {
                serClient.Ttl = 50;
                return (true);
            }
        }

        return (false);
    }


    void ServerReceiveData()
    {
        while (true)
        {
            try
            {
                IPEndPoint cliPoint = null;

                byte[] rcData = serClient.Receive(ref cliPoint);

                string rcStr = Encoding.UTF8.GetString(rcData, 0, rcData.Length);

                // Any other datagram is ignored; the reply goes to the sender's endpoint, the
                // searching client's system-chosen port.
                if (rcStr == "SearchGame")
                {
                    ConnectManager connMan = ConnectManager.Instance;

                    StringBuilder sb = new StringBuilder();

                    // The client splits on '#' and reads fields by position, so the order here
                    // must match its layout, and no field may contain '#'.
                    sb.AppendFormat("SearchReturn#{0}#{1}#{2}#{3}#{4}#{5}#{6}#{7}", contIP, contPort,
                        connMan.roomName, connMan.roomDescribe, connMan.bUsePW, connMan.maxPlayerNum,
                        connMan.currPlayerNum, extraMsg);
                    Debug.LogWarning("[Info] 服務器發送房間信息, extraMsg:[" + this.extraMsg + "]");
                    byte[] sdData = Encoding.UTF8.GetBytes(sb.ToString());

                    serClient.Send(sdData, sdData.Length, cliPoint);
                }
            }
            catch
            {
                break;
            }
        }
    }
    #endregion


    #region Public Method
    /// <summary>
    /// Closes both sockets, which also ends whichever receive thread is blocked on them, and nulls
    /// them so the Create coroutines build new ones.
    /// </summary>
    void ClearUDPClient()
    {
        if (cliClient != null)
        {
            cliClient.Close();
            cliClient = null;
        }

        if (serClient != null)
        {
            serClient.Close();
            serClient = null;
        }
    }


    public void CloseSearch()
    {
        ClearUDPClient();

        lock (searchNodeList) searchNodeList.Clear();
        // Stopping coroutines halts a search that is still sending to the remaining ports.
        StopAllCoroutines();
    }
    #endregion
}
