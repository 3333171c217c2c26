// Stands in for the game's world-time server: an HTTP server that answers any GET with the time stamp
// DateTimeHelper's callers read (two characters, then the milliseconds since 1970 UTC), on 127.0.0.1.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class TimeServer
{
    readonly Func<DateTime> clock;
    TcpListener listener;

    public int Port { get; private set; }

    /// <summary>clock gives the time to answer (UTC or local); the machine's clock if null.</summary>
    public TimeServer(Func<DateTime> clock = null)
    {
        this.clock = clock ?? (() => DateTime.UtcNow);
    }

    /// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
    public int Start(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Serve) { IsBackground = true }.Start();
        return Port;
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
            using (client)
            {
                try
                {
                    NetworkStream s = client.GetStream();
                    // Read the request head up to its blank line; the path does not matter.
                    byte[] buf = new byte[4096];
                    string head = string.Empty;
                    while (!head.Contains("\r\n\r\n"))
                    {
                        int n = s.Read(buf, 0, buf.Length);
                        if (n <= 0) break;
                        head += Encoding.ASCII.GetString(buf, 0, n);
                    }
                    long ms = (long)(clock().ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;
                    byte[] body = Encoding.ASCII.GetBytes("OK" + ms);
                    byte[] resp = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n");
                    s.Write(resp, 0, resp.Length);
                    s.Write(body, 0, body.Length);
                }
                catch (Exception) { }
            }
        }
    }
}
