// Stands in for the game's account and purchase server: TCP on 127.0.0.1, speaking what the game's TCPHandler
// sends. Keeps accounts, activations, devices and purchases in memory, answers as UserDispatch and
// ItemPurchaseDispatcher read. The codes the real server mails are printed to the console ("[Mail] ...").
// Wire: one line per message, fields URL-escaped and joined by spaces: uuid type area command message...
//   type 0 init  [gameId, platform, language] -> area 1 [uuid, uploadURL, downloadURL, zipCode, version, maintenance]
//   type 1 user  area 0 login [email, psw] -> area 1: 10 [id, email, psw, email, active 1/0, devices, key, value],
//                  3 already logged in, 2 wrong e-mail or password
//                area 2 sign up [email, psw] -> area 3: 4 ok (activation code sent), 5 taken
//                area 6 activate [email, code] -> area 7: 7 ok, 8 failed
//                area 8 new password [email, reset code, psw] -> area 9: 7 ok (its login ends), 8 failed
//                area 10 reset code [email] -> area 11: 7 sent, 8 no such account
//                area 12 bind device [deviceId, model, system, userId] -> area 13: 7 bound, 8 failed (3 devices)
//   type 2 purchase area 0 add [userId, gameId] -> area 1: 1 ok, 2 no such user
//                area 2 select [userId, gameId] -> area 3: 3 [userId, gameId] (that game's, else any), 4 none
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

public class AccountServer : LoopbackServer
{
    class Account
    {
        public string id, email, psw, key, value, activationCode, resetCode, session;
        public bool active;
        public List<string[]> devices = new List<string[]>();
    }

    readonly object gate = new object();
    readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    readonly List<string[]> purchases = new List<string[]>();
    // one seed: the same codes each run (the README's session types them)
    readonly Random random = new Random(15);
    // the 8-character DES key the init answer gives (the game caches the account with it)
    const string zipCode = "Zk73pQ1x";

    /// <summary>An account in the server's store (as if signed up, activated if active); returns its id.</summary>
    public string AddAccount(string email, string psw, bool active, params string[] deviceIds)
    {
        lock (gate)
        {
            Account a = NewAccount(email, psw);
            a.active = active;
            foreach (string d in deviceIds) a.devices.Add(new[] { d, string.Empty, string.Empty });
            return a.id;
        }
    }

    /// <summary>What the activation mail would carry.</summary>
    public string ActivationCode(string email) { lock (gate) return accounts[email].activationCode; }

    /// <summary>What the reset mail would carry.</summary>
    public string ResetCode(string email) { lock (gate) return accounts[email].resetCode; }

    public bool IsActive(string email) { lock (gate) return accounts[email].active; }

    /// <summary>The account's bound devices: [id, model, system] each.</summary>
    public List<string[]> Devices(string email) { lock (gate) return new List<string[]>(accounts[email].devices); }

    public bool HasPurchase(string userId, string gameId)
    {
        lock (gate) return purchases.Exists(p => p[0] == userId && p[1] == gameId);
    }

    Account NewAccount(string email, string psw)
    {
        Account a = new Account { id = (accounts.Count + 1).ToString(), email = email, psw = psw,
            key = Code(8), value = Code(8), activationCode = Code(6) };
        accounts[email] = a;
        return a;
    }

    string Code(int n)
    {
        const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
        char[] c = new char[n];
        for (int i = 0; i < n; i++) c[i] = chars[random.Next(chars.Length)];
        return new string(c);
    }

    protected override void Talk(TcpClient client)
    {
        string session = Guid.NewGuid().ToString("N");
        try
        {
            using (client)
            {
                NetworkStream s = client.GetStream();
                StreamReader reader = new StreamReader(s, Encoding.UTF8);
                StreamWriter writer = new StreamWriter(s, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = Array.ConvertAll(line.Split(' '), Uri.UnescapeDataString);
                    string[] msg = f.Length > 4 ? f[4..] : new string[0];
                    int type = int.Parse(f[1]), area = int.Parse(f[2]);
                    List<string> answer;
                    int command;
                    lock (gate) command = Answer(session, type, area, msg, out answer);
                    answer.InsertRange(0, new[] { session, type.ToString(), (area + 1).ToString(), command.ToString() });
                    writer.WriteLine(string.Join(" ", answer.ConvertAll(Uri.EscapeDataString)));
                }
            }
        }
        catch (Exception) { }
        // the connection is gone: its login ends
        lock (gate)
            foreach (Account a in accounts.Values)
                if (a.session == session) a.session = null;
    }

    int Answer(string session, int type, int area, string[] m, out List<string> answer)
    {
        answer = new List<string>();
        Account a;
        if (type == 0)
        {
            answer.AddRange(new[] { session, "http://127.0.0.1/upload/", "http://127.0.0.1/download/", zipCode, "1", "0" });
            return 0;
        }
        if (type == 2)
        {
            if (area == 0)
            {
                if (Find(m[0]) == null) return 2;
                purchases.Add(new[] { m[0], m[1] });
                return 1;
            }
            string[] p = purchases.Find(x => x[0] == m[0] && m.Length > 1 && x[1] == m[1]) ?? purchases.Find(x => x[0] == m[0]);
            if (p == null) return 4;
            answer.AddRange(p);
            return 3;
        }
        switch (area)
        {
        case 0:
            if (!accounts.TryGetValue(m[0], out a) || a.psw != m[1]) return 2;
            if (a.session != null) return 3;
            if (a.active) a.session = session;
            answer.AddRange(new[] { a.id, a.email, a.psw, a.email, a.active ? "1" : "0", a.devices.Count.ToString(), a.key, a.value });
            return 10;
        case 2:
            if (accounts.ContainsKey(m[0])) return 5;
            Mail(m[0], "activation code " + NewAccount(m[0], m[1]).activationCode);
            return 4;
        case 6:
            if (!accounts.TryGetValue(m[0], out a) || a.active || a.activationCode != m[1]) return 8;
            a.active = true;
            return 7;
        case 8:
            if (!accounts.TryGetValue(m[0], out a) || a.resetCode == null || a.resetCode != m[1]) return 8;
            a.psw = m[2];
            a.resetCode = null;
            a.session = null;
            return 7;
        case 10:
            if (!accounts.TryGetValue(m[0], out a)) return 8;
            a.resetCode = Code(6);
            Mail(a.email, "reset code " + a.resetCode);
            return 7;
        case 12:
            a = Find(m[3]);
            if (a == null) return 8;
            if (!a.devices.Exists(d => d[0] == m[0]))
            {
                if (a.devices.Count >= 3) return 8;
                a.devices.Add(new[] { m[0], m[1], m[2] });
            }
            return 7;
        }
        return 0;
    }

    static void Mail(string to, string text) { Console.WriteLine("[Mail] to " + to + ": " + text); }

    Account Find(string userId)
    {
        foreach (Account a in accounts.Values) if (a.id == userId) return a;
        return null;
    }
}
