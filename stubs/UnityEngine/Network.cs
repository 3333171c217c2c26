// Stand-in for Unity's legacy networking (Network, NetworkPlayer, NetworkView, NetworkViewID, RPCMode).
// One process plays the server and every peer: an RPC calls the [RPC] method on the components of the
// NetworkViews that share the view's ID. Tests and the host simulate peers joining and leaving with
// Network.SimulateConnect / SimulateDisconnect (the usual OnPlayerConnected / OnPlayerDisconnected).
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

        public static bool isServer { get; private set; }

        /// <summary>This process's player: index 0 (the server).</summary>
        public static NetworkPlayer player { get { return new NetworkPlayer(0); } }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID(++s_NextViewId); }

        /// <summary>Starts the (one-process) server and sends OnServerInitialized.</summary>
        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            s_Port = listenPort;
            isServer = true;
            Engine.Broadcast("OnServerInitialized", null);
        }

        /// <summary>Host/test side: a new peer joins; OnPlayerConnected(player) goes to every script.</summary>
        public static NetworkPlayer SimulateConnect()
        {
            var p = new NetworkPlayer(++s_NextPlayer);
            Engine.Broadcast("OnPlayerConnected", p);
            return p;
        }

        /// <summary>Host/test side: the peer leaves; OnPlayerDisconnected(player) goes to every script.</summary>
        public static void SimulateDisconnect(NetworkPlayer p)
        {
            Engine.Broadcast("OnPlayerDisconnected", p);
        }

        internal static void ResetState()
        {
            isServer = false;
            s_NextViewId = 0;
            s_NextPlayer = 0;
        }
    }

    public partial class NetworkView : Behaviour
    {
        public NetworkViewID viewID;

        /// <summary>All: every view with this ID; Server: this one on the server, the others on a client.</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool toServerHere = mode == RPCMode.Server && Network.isServer;
            Deliver(name, args, mode == RPCMode.All || toServerHere, !toServerHere);
        }

        /// <summary>To one player: this view when it is this process's player, else the other views.</summary>
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            bool self = target == Network.player;
            Deliver(name, args, self, !self);
        }

        static MethodInfo FindRpc(Type t, string name, int argCount)
        {
            for (Type k = t; k != null && k != typeof(Component); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.IsDefined(typeof(RPC), true) && m.GetParameters().Length == argCount) return m;
            return null;
        }

        void Deliver(string name, object[] args, bool self, bool others)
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
                if (v.viewID == viewID && ((v == this) ? self : others)) views.Add(v);
            if (self && !views.Contains(this)) views.Insert(0, this);
            bool found = false;
            foreach (NetworkView v in views)
                foreach (Component c in v.GetComponents<Component>())
                {
                    MethodInfo m = FindRpc(c.GetType(), name, args.Length);
                    if (m == null) continue;
                    found = true;
                    try { m.Invoke(c, args); }
                    catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
                }
            if (!found && views.Count > 0) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + this.name + "'");
        }
    }
}
