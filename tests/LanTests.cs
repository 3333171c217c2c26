/*
 * Runs TCPManager, UDPSearch and SyncManager against real loopback sockets or simulated network
 * peers, advancing the engine by frames or simulated seconds between steps. Each test starts and
 * ends with Engine.Reset, and logged messages are collected so tests can check what was reported.
 * The TCP test plays the server through a raw NetworkStream: it reads the client's outgoing bytes
 * and writes framed answers built by Msg. The UDP test binds port 8001 itself to receive the
 * client's search and to send an older-format answer. Room gives each simulated peer its own
 * SyncManager instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// LAN play: TCPManager against a TCP peer, UDPSearch's room search, SyncManager over the legacy-network stand-in.
public class LanTests : IDisposable
{
    readonly List<string> log = new List<string>();

    public LanTests()
    {
        Engine.Reset();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        // Resetting again on dispose keeps sockets, servers and scene objects from one test out of
        // the next.
        Engine.Reset();
    }

    void OnLog(string c, string s, LogType t) { log.Add(c); }

    /// <summary>
    /// Takes whatever a single Read returns, up to 64 bytes, so one call may hold several short
    /// messages; with ReadTimeout set it throws instead of waiting forever.
    /// </summary>
    static byte[] Read(NetworkStream s)
    {
        byte[] buf = new byte[64];
        int n = s.Read(buf, 0, buf.Length);
        return new List<byte>(buf).GetRange(0, n).ToArray();
    }

    /// <summary>
    /// Answers are framed the way TCPManager parses them, with a message type and a UTF-8 payload.
    /// </summary>
    static byte[] Msg(string type, string value)
    {
        return ByteTool.CombinData("sb", type, Encoding.UTF8.GetBytes(value));
    }

    static void Answer(NetworkStream s, string type, string value)
    {
        byte[] data = Msg(type, value);
        s.Write(data, 0, data.Length);
    }

    [Fact]
    public void TCPManager_AnswersReachTheirMessages_UnansweredTimesOut_Close()
    {
        // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint for the
        // client.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        TCPManager tcp = new GameObject("TCPManager").AddComponent<TCPManager>();
        tcp.ConnectToServer("127.0.0.1", port);
        // The second connect is expected to be refused with a logged message rather than opening a
        // second socket.
        tcp.ConnectToServer("127.0.0.1", port);
        Assert.Contains("请不要重复创建TCP连接。", log);
        using (TcpClient peer = listener.AcceptTcpClient())
        {
            NetworkStream s = peer.GetStream();
            s.ReadTimeout = 5000;
            // gotC starts non-null, so finding it null later proves its callback ran with null on
            // timeout.
            byte[] gotA = null, gotC = new byte[1];
            object gotB = null;
            // Message B is sent with true instead of a callback, so its answer is expected as an
            // EventManager event named B, with the payload in datas[0].
            EventManager.AddEventListener("B", (sender, e) => gotB = e.datas[0]);
            tcp.SendMsg("A", Encoding.UTF8.GetBytes("ping"), b => gotA = b);
            Engine.Frame();
            // The peer reads the bare payload; only answers coming back are framed.
            Assert.Equal("ping", Encoding.UTF8.GetString(Read(s)));
            tcp.SendMsg("B", Encoding.UTF8.GetBytes("hello"), true);
            tcp.SendMsg("C", Encoding.UTF8.GetBytes("never"), b => gotC = b);
            Engine.Run(0.2f);
            // Drains B's and C's outgoing bytes, which may come in one read.
            Read(s);

            Answer(s, "B", "world");
            Assert.True(Engine.RunUntil(() => gotB != null, 5f));
            Assert.Equal("world", Encoding.UTF8.GetString((byte[])gotB));
            // A was sent before B but is still unanswered, so answers are matched by type, not by
            // arrival order.
            Assert.Null(gotA);
            Answer(s, "A", "pong");
            Assert.True(Engine.RunUntil(() => gotA != null, 5f));
            Assert.Equal("pong", Encoding.UTF8.GetString(gotA));
            Assert.NotNull(gotC);

            Engine.Run(10f);                            // C waits past its 10 s unanswered: callback(null)
            Assert.Null(gotC);

            // two answers in one write, then one answer in two writes: each reaches its message whole
            var got = new Dictionary<string, string>();
            foreach (string t in new[] { "D", "E", "F" })
                tcp.SendMsg(t, new byte[0], b => got[t] = b == null ? null : Encoding.UTF8.GetString(b));
            Engine.Run(0.2f);
            List<byte> two = new List<byte>(Msg("D", "4"));
            two.AddRange(Msg("E", "5"));
            // D's and E's frames go out in one write; the client must split them.
            s.Write(two.ToArray());
            Assert.True(Engine.RunUntil(() => got.Count == 2, 5f));
            byte[] f = Msg("F", new string('6', 200));
            // Only the first 10 bytes of F's frame, whose payload alone is 200 bytes, are sent for
            // now.
            s.Write(f, 0, 10);
            for (int i = 0; i < 5; i++) { System.Threading.Thread.Sleep(20); Engine.Frame(); }
            Assert.Equal(2, got.Count);                 // half an answer waits for the rest
            s.Write(f, 10, f.Length - 10);
            Assert.True(Engine.RunUntil(() => got.Count == 3, 5f));
            Assert.Equal(new[] { "4", "5", new string('6', 200) }, new[] { got["D"], got["E"], got["F"] });

            tcp.CloseClient();
            // A Read returning 0 means the client ended the stream.
            Assert.Equal(0, s.Read(new byte[8], 0, 8));  // the peer sees the connection closed
            Engine.Frame();
        }
        listener.Stop();
    }

    [Fact]
    public void UDPSearch_ServerAnswersWithTheRoom_ClientKeepsEachRoomOnce_CloseClears()
    {
        // The client's search is sent to this address, so it reaches the socket bound below.
        GameSettings.Current.searchAddress = "127.0.0.1";
        using UdpClient old = new UdpClient(new IPEndPoint(IPAddress.Loopback, 8001));   // an old build's room: 8 fields
        old.Client.ReceiveTimeout = 5000;
        ConnectManager room = new GameObject("ConnectManager").AddComponent<ConnectManager>();
        room.roomName = "Viridian";
        room.roomDescribe = "two trainers";
        room.maxPlayerNum = 2;
        // Two servers reporting the same room check that the client lists it once.
        UDPSearch server1 = new GameObject("Search1").AddComponent<UDPSearch>();
        UDPSearch server2 = new GameObject("Search2").AddComponent<UDPSearch>();
        server1.extraMsg = "v2";
        server2.extraMsg = "v2";
        Engine.Frame();                                 // Start: listeners
        // Starting the server counts the host, so currPlayerNum becomes 1.
        Network.InitializeServer(2, 25000, false);      // both answer searches: the same room twice
        Engine.Run(0.2f);
        Assert.Equal(1, room.currPlayerNum);

        UDPSearch client = new GameObject("Client").AddComponent<UDPSearch>();
        Engine.Frame();
        client.SearchOfGame();
        IPEndPoint from = null;
        Assert.Equal("SearchGame", Encoding.UTF8.GetString(old.Receive(ref from)));  // sent to the set address
        // Eight '#'-separated fields with port 25009; the single node checked below has port 25000
        // and extraMsg, so this answer is not listed.
        byte[] shortAnswer = Encoding.UTF8.GetBytes("SearchReturn#127.0.0.1#25009#Old#old#False#2#1");
        old.Send(shortAnswer, shortAnswer.Length, from);
        Assert.True(Engine.RunUntil(() => client.searchNodeArr.Length > 0, 5f));
        // Extra time lets both servers' answers arrive after the first node appears.
        Engine.Run(0.5f);
        Assert.Equal(2, log.FindAll(l => l.StartsWith("[Info] 服務器發送房間信息")).Count);
        SearchNode node = Assert.Single(client.searchNodeArr);
        Assert.Equal("127.0.0.1", node.IP);
        Assert.Equal(25000, node.port);
        Assert.Equal("Viridian", node.roomName);
        Assert.Equal("two trainers", node.roomDescribe);
        Assert.Equal(2, node.maxNum);
        Assert.Equal(1, node.currNum);
        Assert.Equal("v2", node.extraMsg);

        client.CloseSearch();
        Assert.Empty(client.searchNodeArr);
    }

    // a room's SyncManager, as each peer's scene holds it
    static SyncManager Room()
    {
        // Each call makes a separate SyncManager, standing for one peer's copy of the room.
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Lan/SyncManager")).GetComponent<SyncManager>();
    }

    [Fact]
    public void SyncManager_AGuestsObjectIsCreatedOnTheServerAsItsOwn_GoesWhenItLeaves()
    {
        new GameObject("ConnectManager").AddComponent<ConnectManager>();
        SyncManager server = Room();
        List<SyncObject> onServer = new List<SyncObject>();
        // Only events sent by the server's SyncManager count, so onServer lists what the host
        // shows.
        EventManager.AddEventListener(EventType.ObjectReady, (s, e) => { if (s == server) onServer.Add(((ShowObject)e.datas[0]).syncObject); });
        Network.InitializeServer(4, 25000, false);
        // Captured before any guest connects, to compare owners later.
        NetworkPlayer host = Network.player;
        Engine.Frame();                                 // Start
        server.SyncCreate(0, 7, new Vector3(1, 2, 3));

        NetworkPlayer guest = Network.SimulateConnect(); // from here on the guest's side plays
        SyncManager guestRoom = Room();
        Engine.Frame();
        guestRoom.SyncCreate(0, 8, Vector3.zero);
        Assert.Equal(new[] { 7, 8 }, onServer.ConvertAll(o => o.identifer));
        Assert.True(onServer[0].owner == host && onServer[1].owner == guest);
        Assert.Equal(new Vector3(1, 2, 3), onServer[0].showObject.transform.position);

        Network.SimulateDisconnect(guest);
        server.SyncDestroy(0, 7);
        Engine.Frame();
        // The guest's object goes when it disconnects, and the host's object goes after
        // SyncDestroy, both once a frame has run.
        Assert.True(onServer[0] == null && onServer[1] == null);
    }

    [Fact]
    public void SyncManager_AGuestWhoJoinsARoomGetsEachOfItsObjectsOnce()
    {
        new GameObject("ConnectManager").AddComponent<ConnectManager>();
        SyncManager server = Room();
        Network.InitializeServer(4, 25000, false);
        NetworkPlayer host = Network.player;
        Engine.Frame();                                 // Start
        server.SyncCreate(0, 7, new Vector3(1, 2, 3));

        // The out parameter can't be used inside the lambda, so the room is copied into the local
        // r, which the listener compares by reference.
        List<SyncObject> Join(out SyncManager room)     // a guest joins; its lobby loads the room
        {
            Network.SimulateConnect();
            SyncManager r = room = Room();
            var got = new List<SyncObject>();
            EventManager.AddEventListener(EventType.ObjectReady, (s, e) => { if (ReferenceEquals(s, r)) got.Add(((ShowObject)e.datas[0]).syncObject); });
            Engine.Frame();
            return got;
        }
        List<SyncObject> first = Join(out SyncManager firstRoom);
        // The joining guest gets the object created before it joined, with its owner and position.
        Assert.Equal(new[] { 7 }, first.ConvertAll(o => o.identifer));
        Assert.True(first[0].owner == host);
        Assert.Equal(new Vector3(1, 2, 3), first[0].showObject.transform.position);

        firstRoom.SyncCreate(0, 8, Vector3.zero);       // made after the join
        Assert.Equal(new[] { 7, 8 }, first.ConvertAll(o => o.identifer));

        List<SyncObject> second = Join(out _);          // the first guest's room does not answer its join
        Assert.Equal(new[] { 7, 8 }, second.ConvertAll(o => o.identifer));
        // Nothing at all may be logged during the joins.
        Assert.Empty(log);
    }
}
