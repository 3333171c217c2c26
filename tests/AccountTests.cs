/*
 * Drives the account panels the way a player would, by typing into inputs and clicking buttons,
 * against a local AccountServer. Each test checks the confirmation-box key that gets logged, what
 * the server records, and, for login, the cached account file. The constructor builds fresh state
 * for every test: it resets Engine, empties the persistent data folder, points GameSettings at the
 * server's port, hooks log capture and loads MainScene. It then waits for the client UUID to
 * change. Dispose undoes the hook, resets Engine and stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Accounts: the account panels and UserDispatch against the account server stand-in on loopback.
public class AccountTests : IDisposable
{
    /// <summary>
    /// Started in the constructor, which takes the port it returns, and stopped in Dispose.
    /// </summary>
    readonly AccountServer server = new AccountServer();
    /// <summary>
    /// Every message from Application.logMessageReceived lands here; Shows clears it after each
    /// wait so later checks only see newer lines.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// The cached UserAccount file that the first test reads back with SaveOrLoad.Load2 before and
    /// after logging in.
    /// </summary>
    readonly string cache;

    public AccountTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "AccountTests");
        // Deleting the folder means no account is cached from an earlier run, which the first test
        // relies on when it expects an empty account.
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        cache = Paths.savePath + "Save/User/UserAccount.unity3d";
        GameSettings.Current.serverHost = "127.0.0.1";
        // Host and port must be set before MainScene.Load, because the scene's handler connects
        // while it loads.
        GameSettings.Current.serverPort = server.Start();
        Application.logMessageReceived += OnLog;
        // Read before loading so the wait below can tell when a new UUID has replaced it.
        string old = initClient.GetInstance().GetUUID();
        MainScene.Load();       // its TCPHandler connects, asks for the session's init data
        Assert.True(Engine.RunUntil(() => initClient.GetInstance().GetUUID() != old, 5f));
    }

    public void Dispose()
    {
        // logMessageReceived is static, so without removing the handler, later tests would keep
        // adding to this instance's list.
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        server.Stop();
    }

    void OnLog(string c, string s, LogType t) { log.Add(c); }

    static GameObject OpenLogin()
    {
        GameObject panel = null;
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Login2, go => { panel = go; Panel_Login2.Instance.OnOpen(); });
        Engine.Frame();     // Start: the buttons' listeners
        return panel;
    }

    /// <summary>
    /// Find returns null for a missing path, so a wrong path throws a NullReferenceException here
    /// rather than failing an assertion.
    /// </summary>
    static void Click(GameObject root, string path)
    {
        UICamera.Notify(root.transform.Find(path).gameObject, "OnClick", null);
    }

    /// <summary>
    /// Select, set the value, then deselect, so the panel's select handlers see the new text. The
    /// warning flags checked in the second test are set by this alone, with no frame run.
    /// </summary>
    static void Type(GameObject panel, string input, string text)
    {
        GameObject go = panel.transform.Find(input).gameObject;
        UICamera.Notify(go, "OnSelect", true);
        go.GetComponent<UIInput>().value = text;
        UICamera.Notify(go, "OnSelect", false);
    }

    /// <summary>
    /// True only if the "[ConfirmationBox] " line for key shows up within the 5f limit. The log is
    /// cleared either way.
    /// </summary>
    bool Shows(string key)
    {
        bool shown = Engine.RunUntil(() => log.Contains("[ConfirmationBox] " + key), 5f);
        log.Clear();
        return shown;
    }

    /// <summary>
    /// The tests dismiss the box after each Shows before going on.
    /// </summary>
    static void ClickOK()
    {
        Click(UIConfirmationBox.Instance.gameObject, "Btn_OK");
    }

    /// <summary>
    /// Uses activeSelf, so a panel that is active itself but sits under an inactive parent still
    /// counts as shown.
    /// </summary>
    static bool Shown<T>() where T : UISingleton<T>
    {
        return UISingleton<T>.Instance != null && UISingleton<T>.Instance.gameObject.activeSelf;
    }

    // a panel a click opened, once its Start has run
    static GameObject Opened<T>() where T : UISingleton<T>
    {
        Engine.Frame();
        Assert.True(Shown<T>());
        return UISingleton<T>.Instance.gameObject;
    }

    [Fact]
    public void Login_CachesAccount_OpensDataPanel_CachedFillsInputs_DuplicateRefused_DeviceBound()
    {
        string id = server.AddAccount("ash@poke.com", "pika123", true);
        GameObject panel = OpenLogin();
        string zip = initClient.GetInstance().GetZipEncryptCode();
        UserAccount cached;
        // The same zip code is passed as both keys, for the read before login and the one after.
        Assert.True(SaveOrLoad.Load2(cache, false, out cached, zip, zip));     // first visit: an empty one
        Assert.Equal(string.Empty, cached.account);

        Type(panel, "Input_Email", "ash@poke.com");
        Type(panel, "Input_Psw", "pika123");
        Click(panel, "Btn_Login");
        Assert.True(Engine.RunUntil(() => Shown<Panel_DataOpt>(), 5f));
        Assert.False(panel.activeSelf);
        Assert.Equal(id, UserDispatch.UserID);
        Assert.Equal("ash@poke.com", UserDispatch.UserName);
        Assert.Equal(8, GlobeKEY.GetInstance.encrypt_key.Length);
        Assert.NotNull(GlobeKEY.GetInstance.encrypt_value);
        Assert.True(Panel_SaveOrLoad.isOpenCloud);
        Assert.True(SaveOrLoad.Load2(cache, false, out cached, zip, zip));
        Assert.Equal("ash@poke.com", cached.account);
        Assert.Equal("pika123", cached.psw);

        // The inputs are cleared first, so the values checked after reopening can only come from
        // the cached account.
        Type(panel, "Input_Email", "");
        Type(panel, "Input_Psw", "");
        panel = OpenLogin();
        Assert.Equal("ash@poke.com", panel.transform.Find("Input_Email").GetComponent<UIInput>().value);
        Assert.Equal("pika123", panel.transform.Find("Input_Psw").GetComponent<UIInput>().value);
        // Waits past the hold-back the second test shows: a click 1f after the previous attempt
        // gets no box, but one after 2f more does.
        Engine.Run(3f);
        Click(panel, "Btn_Login");
        Assert.True(Shows("k2111"));                  // still logged in on this connection

        Panel_Login2.Instance.UpdateDeviceRequest();
        Assert.True(Engine.RunUntil(() => log.Contains("設備綁定成功!繼續游戲"), 5f));
        // The first device bound on the server holds the three SystemInfo values in this order.
        Assert.Equal(new[] { SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceModel, SystemInfo.operatingSystem },
            server.Devices("ash@poke.com")[0]);
    }

    [Fact]
    public void InputChecks_WrongPassword_QuickRepeatHeldBack_InactiveSentToActivation()
    {
        server.AddAccount("misty@poke.com", "star123", false);
        GameObject panel = OpenLogin();
        Assert.False(UIConfirmationBox.Instance.root.activeSelf);     // hidden until Show
        Type(panel, "Input_Email", "misty@poke");
        Type(panel, "Input_Psw", "short");
        Assert.True(panel.transform.Find("Warn_Email").gameObject.activeSelf);
        Assert.True(panel.transform.Find("Warn_Psw").gameObject.activeSelf);
        Click(panel, "Btn_Login");
        Assert.True(Shows("k2121"));
        ClickOK();

        Type(panel, "Input_Email", "misty@poke.com");
        Type(panel, "Input_Psw", "wrong99");
        Assert.False(panel.transform.Find("Warn_Email").gameObject.activeSelf);
        Click(panel, "Btn_Login");
        Assert.True(Shows("k2112"));
        ClickOK();

        Type(panel, "Input_Psw", "star123");
        // This is the third attempt in a row, so it gets no box; the Run(1f) and assertion below
        // confirm that nothing was logged.
        Click(panel, "Btn_Login");                     // asked again too soon
        Engine.Run(1f);
        Assert.Empty(log.FindAll(l => l.StartsWith("[ConfirmationBox]")));
        Engine.Run(2f);
        Click(panel, "Btn_Login");
        Assert.True(Shows("k2110"));                  // not activated yet
        ClickOK();
        // Pressing OK on the box for an account that isn't activated yet opens the activation
        // panel and hides login.
        Assert.True(Shown<Panel_ActiveUser>());
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void Signup_OkAndTaken_Activation_FailedAndOk_ThenLogin_PanelsGoBack()
    {
        GameObject login = OpenLogin();
        Click(login, "Btn_Signup");
        GameObject signup = Opened<Panel_Signup>();
        Assert.False(login.activeSelf);
        Type(signup, "Input_Email", "brock@poke.com");
        Type(signup, "Input_Psw", "rock123");
        Click(signup, "Btn_Signup");
        Assert.True(Shows("k2120"));
        ClickOK();
        GameObject active = Opened<Panel_ActiveUser>();
        Assert.False(Shown<Panel_Signup>());
        Click(active, "Btn_Back");
        Opened<Panel_Login2>();
        Assert.False(active.activeSelf);
        Click(login, "Btn_Signup");
        // Reopening gives back the same Panel_Signup GameObject, so the earlier signup reference
        // is still the live panel, along with the email typed into it before.
        Type(Opened<Panel_Signup>(), "Input_Psw", "rock456");
        Click(signup, "Btn_Signup");
        Assert.True(Shows("k2113"));
        ClickOK();
        Click(signup, "Btn_Back");
        Opened<Panel_Login2>();
        Click(login, "Btn_ActiveUser");

        Type(Opened<Panel_ActiveUser>(), "Input_Email", "brock@poke.com");
        // A code that doesn't match, so the server refuses it (k2114) before the real code from
        // server.ActivationCode is tried.
        Type(active, "Input_Code", "000000");
        Click(active, "Btn_Active");
        Assert.True(Shows("k2114"));
        ClickOK();
        Type(active, "Input_Code", server.ActivationCode("brock@poke.com"));
        Click(active, "Btn_Active");
        Assert.True(Shows("k2119"));
        ClickOK();
        Assert.True(server.IsActive("brock@poke.com"));
        Opened<Panel_Login2>();
        Assert.False(Shown<Panel_ActiveUser>());
        Type(login, "Input_Email", "brock@poke.com");
        Type(login, "Input_Psw", "rock123");
        Click(login, "Btn_Login");
        Assert.True(Engine.RunUntil(() => Shown<Panel_DataOpt>(), 5f));
    }

    [Fact]
    public void ResetPassword_CodeAndUpdate_ThenLogin_DeviceLimitRefusesBinding()
    {
        // Three devices are already bound, so binding this one fails at the end and the count
        // stays at three.
        server.AddAccount("gary@poke.com", "eevee123", true, "d1", "d2", "d3");
        GameObject panel = OpenLogin();
        Click(panel, "Btn_ResetPsw");
        // Opening the panel and going straight back tests the back path on its own before the
        // reset flow starts.
        Click(Opened<Panel_ResetPsw>(), "Btn_Back");
        Opened<Panel_Login2>();
        Click(panel, "Btn_ResetPsw");
        GameObject reset = Opened<Panel_ResetPsw>();

        // An email the server doesn't know, which gets k2116 rather than a code.
        Type(reset, "Input_Email", "nobody@poke.com");
        Click(reset, "Btn_GetCode");
        Assert.True(Shows("k2116"));
        ClickOK();
        Type(reset, "Input_Email", "gary@poke.com");
        Click(reset, "Btn_GetCode");
        Assert.True(Shows("k2115"));
        ClickOK();
        Type(reset, "Input_Code", "bad000");
        Type(reset, "Input_Psw", "umbreon1");
        Click(reset, "Btn_ResetPsw");
        Assert.True(Shows("k2117"));
        ClickOK();
        Type(reset, "Input_Code", server.ResetCode("gary@poke.com"));
        Click(reset, "Btn_ResetPsw");
        Assert.True(Shows("k2118"));
        ClickOK();
        Assert.True(Shown<Panel_Login2>());
        Assert.False(Shown<Panel_ResetPsw>());

        Type(panel, "Input_Email", "gary@poke.com");
        Type(panel, "Input_Psw", "umbreon1");
        Click(panel, "Btn_Login");
        Assert.True(Engine.RunUntil(() => Shown<Panel_DataOpt>(), 5f));
        Panel_Login2.Instance.UpdateDeviceRequest();
        Assert.True(Engine.RunUntil(() => log.Contains("設備綁定失敗!請稍後重試"), 5f));
        Assert.Equal(3, server.Devices("gary@poke.com").Count);
    }
}
