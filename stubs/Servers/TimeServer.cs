// Stands in for the game's world-time server: an HTTP server that answers any GET with the time stamp
// DateTimeHelper's callers read (two characters, then the milliseconds since 1970 UTC), on 127.0.0.1.
using System;
using System.Net.Sockets;
using System.Text;

public class TimeServer : LoopbackServer
{
    readonly Func<DateTime> clock;

    /// <summary>clock gives the time to answer (UTC or local); the machine's clock if null.</summary>
    public TimeServer(Func<DateTime> clock = null)
    {
        this.clock = clock ?? (() => DateTime.UtcNow);
    }

    protected override void Talk(TcpClient client)
    {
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
