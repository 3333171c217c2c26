// The host: plays Unity's part and no more. It loads the game's "Main" scene the way the editor would
// (the managers, the player and the UI root with the panels the game keeps loaded), starts the stand-in
// servers on loopback, runs the player loop and passes the player's input, one line each, from stdin:
//   click PATH | select PATH true|false | type PATH TEXT | show PATH | open PANEL | go AREA | walk DIR TILES | wait SECONDS | quit
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        // The game's servers, on this machine; the settings point the game at them.
        AccountServer accounts = new AccountServer();
        accounts.AddAccount("player@example.com", "abc123", true);
        TimeServer time = new TimeServer();
        GameSettings.Current.serverHost = "127.0.0.1";
        GameSettings.Current.serverPort = accounts.Start(0);
        GameSettings.Current.timeUrl = "http://127.0.0.1:" + time.Start(0) + "/";
        GameSettings.Current.searchAddress = "127.0.0.1";

        // The scene.
        MainScene.Load();
        Engine.Run(0.5f);
        Debug.Log("[Host] scene Main loaded; area " + TransferManager.Instance.currGameArea);

        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            try
            {
                Do(w);
            }
            catch (Exception e)
            {
                Console.WriteLine("[Host] " + e.Message);
            }
            Engine.Run(0.5f);
        }
        accounts.Stop();
        time.Stop();
    }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "click":
                UICamera.Notify(Find(w[1]), "OnClick", null);
                break;
            case "select":
                UICamera.Notify(Find(w[1]), "OnSelect", bool.Parse(w[2]));
                break;
            case "type":
                Find(w[1]).GetComponent<UIInput>().value = w.Length > 2 ? w[2] : "";
                break;
            case "show":
                Console.WriteLine("[Host] " + w[1] + " = " + Find(w[1]).GetComponent<UIInput>().value);
                break;
            case "open":
                GameUIControl.Instance.LoadUINP(Enum.Parse<GameUIType>(w[1]),
                    go => { Debug.Log("[Host] opened " + go.name); go.SendMessage("OnOpen"); });   // the panel's OnOpen, if any
                break;
            case "go":
                bool arrived = false;
                TransferManager.Instance.Transfer(Enum.Parse<GameAreaType>(w[1]), () => arrived = true);
                // The area's events may ask the time server: wait for the arrival in real time.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (!arrived && clock.Elapsed.TotalSeconds < 10) Engine.Run(Engine.Step);
                Debug.Log("[Host] in " + TransferManager.Instance.currGameArea);
                break;
            case "walk":
                // The joystick: a tile a step (PlayerControl.StartMove) while the game allows control.
                PlayerControl p = PlayerControl.Instance;
                for (int n = int.Parse(w[2]); n > 0 && GameUIControl.Instance.controlAllowed; n--)
                {
                    MoveCtrlNode step = new MoveCtrlNode();
                    step.moveDatas.Add(new MoveCtrlData(Enum.Parse<RoleDir>(w[1]), 1, 0.1f));
                    p.StartMove(step);
                    Engine.Run(0.2f);
                }
                Debug.Log("[Host] player at " + p.tX + "," + p.tY);
                break;
            case "wait":
                Engine.Run(float.Parse(w[1]));
                break;
            default:
                Console.WriteLine("[Host] commands: click PATH, select PATH true|false, type PATH TEXT, show PATH, open PANEL, go AREA, walk DIR TILES, wait SECONDS, quit");
                break;
        }
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("no active object " + path);
        return go;
    }
}
