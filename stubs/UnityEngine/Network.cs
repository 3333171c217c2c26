// Stand-in for Unity's legacy networking (Network, NetworkPlayer, NetworkView, NetworkViewID, RPCMode).
// One process plays the server and every peer, each as itself: an object is the peer's that made it, and
// Network.player / isServer answer for the peer whose script runs (a message or an RPC runs as
// its object's peer). An RPC calls the [RPC] method on the components of the NetworkViews that share the
// view's ID: every peer's (All), the server's (Server) or that player's; one sent to a peer that has no
// view with that ID yet waits, as Unity holds a peer's messages while its level loads, and goes in the
// first frame after that view's Start. Tests and the host simulate peers
// joining and leaving with Network.SimulateConnect / SimulateDisconnect (the server's scripts get the usual
// OnPlayerConnected / OnPlayerDisconnected).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server, All }

    [Serializable]
    public partial struct NetworkPlayer
    {
        internal int m_Index;
        internal NetworkPlayer(int index) { m_Index = index; }

        public string ipAddress { get { return "127.0.0.1"; } }
        public int port { get { return Network.s_Port + m_Index; } }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.m_Index == b.m_Index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.m_Index != b.m_Index; }
        public override bool Equals(object o) { return o is NetworkPlayer p && p.m_Index == m_Index; }
        public override int GetHashCode() { return m_Index; }
        public override string ToString() { return m_Index.ToString(); }
    }

    [Serializable]
    public partial struct NetworkViewID
    {
        internal int m_Id;
        internal NetworkViewID(int id) { m_Id = id; }

        public static NetworkViewID unassigned { get { return new NetworkViewID(0); } }

        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.m_Id == b.m_Id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.m_Id != b.m_Id; }
        public override bool Equals(object o) { return o is NetworkViewID v && v.m_Id == m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return "ViewID " + m_Id; }
    }

    public static partial class Network
    {
        internal static int s_Port = 25000;
        static int s_NextViewId;
        static int s_NextPlayer;
        internal static int s_Peer;             // the peer whose script runs, else the one the host plays
        internal static int s_Server = -1;

        public static bool isServer { get { return s_Server == s_Peer; } }

        /// <summary>The running peer's player (the host's first peer is 0).</summary>
        public static NetworkPlayer player { get { return new NetworkPlayer(s_Peer); } }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID(++s_NextViewId); }

        /// <summary>The running peer becomes the server; its scripts get OnServerInitialized.</summary>
        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            s_Port = listenPort;
            s_Server = s_Peer;
            Engine.Broadcast("OnServerInitialized", null);
        }

        /// <summary>Host/test side: a new peer joins (OnPlayerConnected(player) to the server's scripts); from
        /// then the host plays it: the objects the host makes and the calls it makes are that peer's.</summary>
        public static NetworkPlayer SimulateConnect()
        {
            var p = new NetworkPlayer(++s_NextPlayer);
            Engine.Broadcast("OnPlayerConnected", p);
            s_Peer = p.m_Index;
            return p;
        }

        /// <summary>Host/test side: the peer leaves; OnPlayerDisconnected(player) goes to the server's scripts.</summary>
        public static void SimulateDisconnect(NetworkPlayer p)
        {
            Engine.Broadcast("OnPlayerDisconnected", p);
        }

        internal static void ResetState()
        {
            s_Peer = 0;
            s_Server = -1;
            s_NextViewId = 0;
            s_NextPlayer = 0;
            NetworkView.s_Held.Clear();
        }
    }

    public partial class NetworkView : Behaviour
    {
        public NetworkViewID viewID;
        internal static readonly List<(NetworkView view, string name, object[] args, int peer)> s_Held = new List<(NetworkView, string, object[], int)>();

        /// <summary>The frame, after Start: held RPCs go to the views that have appeared (the rest wait).</summary>
        internal static void DeliverHeld()
        {
            var held = s_Held.ToArray();
            s_Held.Clear();
            foreach (var h in held) h.view.Deliver(h.name, h.args, h.peer);
        }

        /// <summary>All: every peer's view with this ID; Server: the server's.</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Deliver(name, args, mode == RPCMode.All ? -1 : Network.s_Server);
        }

        /// <summary>To one player: that player's view with this ID.</summary>
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            Deliver(name, args, target.m_Index);
        }

        static MethodInfo FindRpc(Type t, string name, int argCount)
        {
            for (Type k = t; k != null && k != typeof(Component); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.IsDefined(typeof(RPC), true) && m.GetParameters().Length == argCount) return m;
            return null;
        }

        // peer -1: every peer; each view's method runs as its peer.
        void Deliver(string name, object[] args, int peer)
        {
            // Unity sends these argument types only.
            foreach (object a in args)
                if (!(a is int || a is float || a is string || a is NetworkPlayer || a is NetworkViewID || a is Vector3 || a is Quaternion))
                {
                    Debug.LogError("RPC call failed because the argument type " + (a == null ? "null" : a.GetType().FullName) + " of '" + name + "' is not supported");
                    return;
                }
            var views = new List<NetworkView>();
            foreach (NetworkView v in Object.FindObjectsOfType<NetworkView>())
                if (v.viewID == viewID && (peer < 0 || v.m_GameObject.m_Peer == peer)) views.Add(v);
            if (views.Count == 0 && peer >= 0) { s_Held.Add((this, name, args, peer)); return; }
            bool found = false;
            int was = Network.s_Peer;
            foreach (NetworkView v in views)
                foreach (Component c in v.GetComponents<Component>())
                {
                    MethodInfo m = FindRpc(c.GetType(), name, args.Length);
                    if (m == null) continue;
                    found = true;
                    Network.s_Peer = v.m_GameObject.m_Peer;
                    try { m.Invoke(c, args); }
                    catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
                    finally { Network.s_Peer = was; }
                }
            if (!found && views.Count > 0) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + this.name + "'");
        }
    }
}
