// Part of the stand-in servers (AccountServer, TimeServer): a TCP listener on 127.0.0.1 that talks to each
// client on a thread of its own.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public abstract class LoopbackServer
{
    TcpListener listener;

    /// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
    public int Start(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop()
    {
        if (listener != null) listener.Stop();
        listener = null;
    }

    void Serve()
    {
        TcpListener l = listener;
        while (true)
        {
            TcpClient client;
            try { client = l.AcceptTcpClient(); }
            catch (Exception) { return; }
            new Thread(() => Talk(client)) { IsBackground = true }.Start();
        }
    }

    /// <summary>Talks to one client until it is done, and closes it.</summary>
    protected abstract void Talk(TcpClient client);
}
