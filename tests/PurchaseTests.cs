/*
 * Exercises in-app purchases, the account server's purchase record and the gift panel by driving
 * the game frame by frame and reading the results from the captured log, from UI objects and from
 * the player's GameData. The constructor resets the engine, empties the save folder, creates the
 * data manager and confirmation box, and hooks the log before the purchase handler exists, so its
 * start-up messages are captured too. Two frames then leave billing initialised for every test.
 * The gift tests share a lazily started world-time server whose clock is the mutable `now` field,
 * and Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OnePF;
using UnityEngine;
using Xunit;

// In-app purchases (OpenIABHandler over the billing stand-in), the account server's purchase record
// (ItemPurchaseDispatcher, Panel_DataOpt) and the gift panel (GiftScript).
public class PurchaseTests : IDisposable
{
    /// <summary>
    /// The current GameData of the DataManager made in the constructor; tests read item amounts,
    /// flags and claimed gifts from it.
    /// </summary>
    readonly GameData gd;
    readonly OpenIABHandler iab;
    /// <summary>
    /// Condition text of every log message since the constructor subscribed; only the inventory
    /// test clears it, so the other tests search the whole run.
    /// </summary>
    readonly List<string> log = new List<string>();

    public PurchaseTests()
    {
        Engine.Reset();
        // A fixed folder under the temp path, deleted if present, so SaveOrLoad.Load in the tests
        // can only read what the current test saved.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "PurchaseTests");
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        gd = new GameObject("DataManager").AddComponent<DataManager>().currData;
        // Created before any purchase so outcomes reported through the confirmation box have a box
        // and show up in the log as "[ConfirmationBox] ..." lines.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UIConfirmationBox"));
        Application.logMessageReceived += OnLog;
        iab = new GameObject("OpenIABHandler").AddComponent<OpenIABHandler>();
        Engine.Frame();         // Start: SKUs mapped, billing init
        Engine.Frame();         // billing supported
    }

    public void Dispose()
    {
        // logMessageReceived is a static event, so without unsubscribing it would keep this
        // instance alive and keep appending to its list.
        Application.logMessageReceived -= OnLog;
        // The time server exists only if a test called OpenGift.
        if (time != null) time.Stop();
    }

    /// <summary>
    /// Only the condition string is kept; stack trace and log type are dropped, so assertions must
    /// match the whole message text.
    /// </summary>
    void OnLog(string c, string s, LogType t) { log.Add(c); }

    /// <summary>
    /// The panel comes back through the callback; the method returns null unless LoadUINP calls it
    /// before returning.
    /// </summary>
    static GameObject Open(GameUIType type)
    {
        GameObject panel = null;
        GameUIControl.Instance.LoadUINP(type, go => panel = go);
        return panel;
    }

    static void Click(GameObject root, string path)
    {
        // Sends OnClick straight to the named child with no hit test. Transform.Find returns null
        // for a wrong path, so a bad path fails with a NullReferenceException here.
        UICamera.Notify(root.transform.Find(path).gameObject, "OnClick", null);
    }

    // Runs frames until a server's answer has done its work (up to 10 s of real time).
    static bool Answered(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Engine.Frame();
            System.Threading.Thread.Sleep(2);
        }
        return done();
    }

    static GameObject OpenMall()
    {
        GameObject mall = Open(GameUIType.panel_Mall);
        // Shows the diamond-recharge group, whose grid the tests click by SKU name.
        Panel_Mall.Instance.Show(Mall.GroupType.DiamondRecharge, true);
        Engine.Frame();         // the store's goods
        return mall;
    }

    [Fact]
    public void Billing_StartInits_UnpaidPurchaseFails_StartSceneBox_MallTips()
    {
        // The constructor's two frames are enough for initialisation.
        Assert.True(iab._isInitialized);

        // In the Start scene an unpaid purchase is reported through the confirmation box rather
        // than the mall.
        Engine.SceneName = "Start";
        iab.PurchaseProduct("mf_giftbag_1");
        Engine.Frame();
        Assert.Contains("[ConfirmationBox] k2157unpaid", log);

        Engine.SceneName = "Main";
        GameObject mall = OpenMall();
        // The mask is up only while a purchase is pending. It appears on the click and is gone one
        // frame later when the failure arrives, with the MallTips line as the newest log entry.
        Assert.False(Shown(mall, "Mask"));
        Click(mall, "Grid/mf_giftbag_1");
        Assert.True(Shown(mall, "Mask"));
        Engine.Frame();
        Assert.Equal("[MallTips] unpaid", log[log.Count - 1]);
        Assert.False(Shown(mall, "Mask"));
        // 3077 is the item that mf_giftbag_1 grants in the paid test; nothing is added, and the
        // recharge flag stays off.
        Assert.Equal(0, gd.GetItemAmount(3077, false));
        Assert.False(gd.recharged);
    }

    [Fact]
    public void PaidPurchases_GiveEachSkusEffect_AndSave()
    {
        GameObject mall = OpenMall();
        // Eight slots, one for each entry of the map below.
        Assert.Equal(8, mall.transform.Find("Grid").childCount);
        // Each SKU mapped to the item id that one purchase adds a single unit of.
        var goods = new Dictionary<string, int> {
            { "mf_giftbag5", 4100 }, { "mf_giftbag4", 3074 }, { "mf_giftbag_3", 3075 }, { "mf_giftbag_2", 3076 },
            { "mf_giftbag_1", 3077 }, { "mf_diamond_item1", 3078 }, { "mf_diamond_item2", 3079 }, { "mf_diamond_item3", 3080 } };
        foreach (var g in goods)
        {
            // Reset before each SKU so that every purchase must set the flag itself.
            gd.recharged = false;
            // Marked paid before the click, so the one frame that follows completes the purchase.
            OpenIAB.MarkPaidForTest(g.Key);
            Click(mall, "Grid/" + g.Key);
            Engine.Frame();
            Assert.Equal(1, gd.GetItemAmount(g.Value, false));
            Assert.True(gd.recharged);
            Assert.False(Shown(mall, "Mask"));
            GameData saved;
            // Reads the save file back from disk to show the grant was written, not only held in
            // memory.
            Assert.True(SaveOrLoad.Load(DataManager.SaveFile, false, out saved));
            Assert.Equal(1, saved.GetItemAmount(g.Value, false));
        }

        // mf_diamond_item4 has no mall slot, so it is bought through the handler directly. Its
        // effect is the static GiftScript.gift1001 flag, which is reset because static fields
        // outlive this test.
        OpenIAB.MarkPaidForTest("mf_diamond_item4");
        iab.PurchaseProduct("mf_diamond_item4");
        Engine.Frame();
        Assert.True(GiftScript.gift1001);
        GiftScript.gift1001 = false;
    }

    [Fact]
    public void CloudPurchase_CachedUntilTheServerRecordsIt_SelectAnswersPurchased()
    {
        AccountServer server = new AccountServer();
        GameSettings.Current.serverHost = "127.0.0.1";
        // Start returns the port the server listens on, and the game connects to that port.
        GameSettings.Current.serverPort = server.Start();
        try
        {
            string userId = server.AddAccount("a@b.cd", "abc123", true);
            LoggedIn.As("999");                     // an account the server does not know: recording fails
            // Waits until the TCP handler exists and the client holds its zip encrypt code, the
            // point after which requests can be sent.
            Assert.True(Answered(() => TCPHandler.GetInstance != null && initClient.GetInstance().GetZipEncryptCode() != null));
            // A static flag, so it may still be set from an earlier test.
            ItemPurchaseDispatcher.purchased = false;
            GameObject panel = null;
            // OnOpen runs in the load callback and starts the record query.
            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_DataOpt, go => { panel = go; Panel_DataOpt.Instance.OnOpen(); });
            Assert.True(Answered(() => log.Contains("充值記錄查詢失敗或沒查詢到任何數據")));   // nothing bought yet
            // With no recorded purchase the buy button stays visible.
            Assert.True(Shown(panel, "Btn_BuyCloud"));

            OpenIAB.MarkPaidForTest("pm_cloud_server");
            Click(panel, "Btn_BuyCloud");
            // The purchase itself succeeds; the confirmation box comes up with k2153 because the
            // server refuses to record it for the unknown account.
            Assert.True(Answered(() => log.Contains("[ConfirmationBox] k2153")));
            string cloudKey = Paths.savePath + "Save/User/CloudKey.unity3d";
            Assert.True(File.Exists(cloudKey));         // kept until the server records it
            // Confirming that box requests that the application quit.
            Click(UIConfirmationBox.Instance.gameObject, "Btn_OK");
            Assert.True(Application.quitRequested);     // the box asks for a restart

            LoggedIn.As(userId);                        // next login: the cached purchase is sent again
            // Reopening the panel under a known account sends the cached purchase again.
            Panel_DataOpt.Instance.OnOpen();
            Assert.True(Answered(() => log.Contains("[ConfirmationBox] k2152")));
            // After the k2152 box the server holds purchase "1" for this user and the cache file
            // is gone; the panel shows the cloud as active.
            Assert.True(server.HasPurchase(userId, "1"));
            Assert.False(File.Exists(cloudKey));
            Assert.True(Shown(panel, "CloudActive"));

            // A further query now answers that the purchase exists, which sets the dispatcher's
            // static flag.
            Panel_DataOpt.Instance.OnOpen();
            Assert.True(Answered(() => ItemPurchaseDispatcher.purchased));
        }
        finally
        {
            // Stopped in finally so a failed assertion does not leave the port open.
            server.Stop();
        }
    }

    [Fact]
    public void QueryInventory_ConsumesLeftPurchases_HandsSkusToMall_Restore()
    {
        // With the handler inactive, the purchase is made through OpenIAB's static call and
        // finishes unseen, so it is left unconsumed.
        iab.gameObject.SetActive(false);            // bought while the game was not listening
        OpenIAB.MarkPaidForTest("mf_giftbag_2");
        OpenIAB.purchaseProduct("mf_giftbag_2", string.Empty);
        Engine.Frame();
        iab.gameObject.SetActive(true);

        // Restore reports the left purchase through the transaction and success events, both of
        // which land in the log.
        iab.RestorePurchase();
        Engine.Frame();
        Assert.Contains("transactionRestoredEvent: mf_giftbag_2", log);
        Assert.Contains("restoreSucceededEvent", log);

        // Opening the mall queries the inventory, which logs the left purchase.
        GameObject mall = OpenMall();               // the mall queries the inventory
        Assert.Contains("*********=Purchase mf_giftbag_2", log);
        // The handler knows ten SKUs while the mall lists eight, so two have no slot.
        Assert.Equal(10, iab.GetDetails().Count);
        Assert.Equal(8, mall.transform.Find("Grid").childCount);
        // The consume event arrives one frame after the query.
        Engine.Frame();
        Assert.Contains("consumePurchaseSucceededEvent: Purchase mf_giftbag_2", log);

        // After consumption, a second restore logs success and nothing else, because no purchase
        // is left to restore.
        log.Clear();
        iab.RestorePurchase();
        Engine.Frame();
        Assert.Equal(new[] { "restoreSucceededEvent" }, log.ToArray());
    }

    [Fact]
    public void Dispatcher_SelectAnswerOfAnotherGame_IsNotThisGamesPurchase()
    {
        // The data panel is pooled before the response is handled, in the same state the cloud
        // test reaches.
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_DataOpt, null);
        ItemPurchaseDispatcher dispatcher = new GameObject("dispatcher").AddComponent<ItemPurchaseDispatcher>();
        ItemPurchaseDispatcher.purchased = false;
        // The response is parsed from one line; because the game id in it differs, the static flag
        // stays false.
        dispatcher.dispatch_response(MsgFormart.FromLine("u 2 3 3 7 2"));     // select: user 7 bought game 2
        Assert.False(ItemPurchaseDispatcher.purchased);
    }

    // The world-time server's clock.
    DateTime now = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Started by the first OpenGift of a test and stopped in Dispose.
    /// </summary>
    TimeServer time;

    // The gift panel opened as the game's menu would.
    GameObject OpenGift()
    {
        // One-time setup per test instance: the time server, the URL the game asks for world time,
        // and the more-apps handler and money panel the gift panel works with. Later calls reuse
        // them.
        if (time == null)
        {
            time = new TimeServer(() => now);
            GameSettings.Current.timeUrl = "http://127.0.0.1:" + time.Start() + "/";
            new GameObject("MoreAppHandler").AddComponent<MoreAppHandler>();
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Panel_Money"));
        }
        // The panel's Start runs on the next frame, so labels and buttons are read only after it.
        GameObject gift = Open(GameUIType.pnl_activities);
        Engine.Frame();         // Start
        return gift;
    }

    static Transform Find(GameObject root, string path) { return root.transform.Find(path); }
    static string Text(GameObject root, string path) { return Find(root, path).GetComponent<UILabel>().text; }
    static string Sprite(GameObject root, string path) { return Find(root, path).GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// activeSelf is the object's own flag and ignores whether its parents are active.
    /// </summary>
    static bool Shown(GameObject root, string path) { return Find(root, path).gameObject.activeSelf; }
    /// <summary>
    /// Path prefixes for the pack page (Page) and the video tab's content (Con).
    /// </summary>
    const string Page = "root/Sprite/page_old/";
    const string Con = "root/Sprite/page_new/Content/";

    [Fact]
    public void GiftPack1000_WithoutRechargeOpensTheMall_ThenGivesItsItemsAndCreature()
    {
        GameObject gift = OpenGift();
        Assert.Equal("k900078", Text(gift, Page + "Btn_Get/Label"));
        // Without a recharge the button leads to the mall: the gift panel is destroyed, and
        // Unity's == null is true for a destroyed object.
        Click(gift, Page + "Btn_Get");
        Engine.Frame();
        Assert.True(gift == null);
        Assert.NotNull(Panel_Mall.Instance);
        Assert.True(Panel_Money.Instance.root.activeSelf);

        // Once recharged, the same button claims pack 1000.
        gd.recharged = true;
        gift = OpenGift();
        Assert.Equal("k900079", Text(gift, Page + "Btn_Get/Label"));
        Assert.Equal("k_pkm_1001", Text(gift, Page + "MonsterInfo/Label"));
        Click(gift, Page + "Btn_Get");
        Assert.Equal(10, gd.GetItemAmount(3140, false));
        Assert.Equal(5, gd.GetItemAmount(3123, false));
        Assert.Equal(1, gd.GetItemAmount(3909, false));
        Assert.Equal(new[] { 1000 }, gd.GiftID);
        Assert.Equal(1001, gd.GetPokemons()[0].hashId);
        // Sprite "431" together with a disabled collider marks a claimed pack; the countdown test
        // sees the same pair when a pack expires.
        Assert.Equal("431", Sprite(gift, Page + "Btn_Get"));
        Assert.False(Find(gift, Page + "Btn_Get").GetComponent<BoxCollider>().enabled);
        Assert.False(Shown(gift, "root/Sprite/btns/btn1/gantanhao"));
        // The captured-creature tip shows up within two seconds of engine time, named with the
        // creature and its level.
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<UICapturedTip>() != null, 2f));
        Assert.Equal("k_pkm_1001 Lv.1", Text(UnityEngine.Object.FindObjectOfType<UICapturedTip>().gameObject, "Name"));
    }

    [Fact]
    public void GiftPacks1001Bought1002Free_DetailPopup_ClaimedOnesGreyed()
    {
        GameObject gift = OpenGift();
        // Tab btn3 holds the free pack 1002.
        Click(gift, "root/Sprite/btns/btn3");
        Assert.Equal("k6164", Text(gift, Page + "Tips"));
        Assert.False(Shown(gift, Page + "Items/Item6"));        // an empty slot
        // Tapping an item icon opens the Show popup with the item's name and count, and tapping Bg
        // closes it.
        Click(gift, Page + "Items/Item4/Icon");
        Assert.True(Shown(gift, Page + "Show"));
        Assert.Equal("item_3141", Text(gift, Page + "Show/Name"));
        Assert.Equal("0", Text(gift, Page + "Show/Num"));
        Click(gift, Page + "Bg");
        Assert.False(Shown(gift, Page + "Show"));
        Click(gift, Page + "Btn_Get");
        // However many clicks there are, the grant stays at 5 and GiftID lists 1002 once.
        Click(gift, Page + "Btn_Get");                          // claimed: its collider is off
        Assert.Equal(5, gd.GetItemAmount(3141, false));
        Assert.Equal(new[] { 1002 }, gd.GiftID);
        Assert.Equal("k900084", Text(gift, Page + "Btn_Get/Label"));

        // Tab btn2 is the paid pack 1001.
        Click(gift, "root/Sprite/btns/btn2");
        Assert.Equal("k4036", Text(gift, Page + "Btn_Get/Label"));
        Click(gift, Page + "Btn_Get");                          // not paid
        // The mask first shows k900043 while waiting, then "unpaid" one frame later, and it hides
        // within 1.3 s with nothing granted.
        Assert.Equal("k900043", Text(gift, "Mask/Label"));
        Engine.Frame();
        Assert.Equal("unpaid", Text(gift, "Mask/Label"));
        Engine.Run(1.3f);
        Assert.False(Shown(gift, "Mask"));
        Assert.Equal(0, gd.GetItemAmount(3116, false));

        // Once paid, the purchase grants the pack: 3 of item 3116, 50000 gold and 100000 exp2. It
        // sets Compensation and recharged, and gift1001 ends up false again.
        OpenIAB.MarkPaidForTest("mf_diamond_item4");
        Click(gift, Page + "Btn_Get");
        Assert.True(Engine.RunUntil(() => gd.GiftID.Contains(1001), 1f));
        Assert.Equal(3, gd.GetItemAmount(3116, false));
        Assert.Equal(50000, gd.GetGold());
        Assert.Equal(100000, gd.exp2);
        Assert.True(gd.Compensation && gd.recharged && !GiftScript.gift1001);
        GameData saved;
        // The reloaded save also carries the recharge.
        Assert.True(SaveOrLoad.Load(DataManager.SaveFile, false, out saved) && saved.recharged);
        Assert.Equal("431", Sprite(gift, Page + "Btn_Get"));

        GameUIControl.Instance.DeletePanel(gift);
        // Reopened, only btn1 has the mark, since pack 1000 can now be claimed after the recharge;
        // btn3 still shows its claimed label.
        gift = OpenGift();
        Assert.True(Shown(gift, "root/Sprite/btns/btn1/gantanhao"));
        Assert.False(Shown(gift, "root/Sprite/btns/btn2/gantanhao"));
        Assert.False(Shown(gift, "root/Sprite/btns/btn3/gantanhao"));
        Click(gift, "root/Sprite/btns/btn3");
        Assert.Equal("k900084", Text(gift, Page + "Btn_Get/Label"));
    }

    [Fact]
    public void GiftCountdown_StartsAtTheFirstWorldTime_ExpiresAfterItsDays()
    {
        GameObject gift = OpenGift();
        // k900024 shows until the world time arrives.
        Assert.Equal("[000000]k900024[-]", Text(gift, Page + "Time"));
        Assert.True(Answered(() => gd.CurrdataTime != string.Empty));
        // The first world time is stored as the server clock in Unix milliseconds, along with the
        // "OneClick" marker.
        Assert.Equal(new DateTimeOffset(now).ToUnixTimeMilliseconds().ToString(), gd.CurrdataTime);
        Assert.Equal("OneClick", gd.CurrdataClick);

        GameUIControl.Instance.DeletePanel(gift);
        now = now.AddDays(1);                                   // two of its three days left
        gift = OpenGift();
        Assert.True(Answered(() => Text(gift, Page + "Time") == "k900083"));
        // Sprite "43" is the active button while the countdown runs.
        Assert.Equal("43", Sprite(gift, Page + "Btn_Get"));

        GameUIControl.Instance.DeletePanel(gift);
        // Four days after the first time, so the three days are over: the button greys and loses
        // its collider, the label becomes k900042 and btn1 loses its mark.
        now = now.AddDays(3);
        gift = OpenGift();
        Assert.True(Answered(() => Sprite(gift, Page + "Btn_Get") == "431"));
        Assert.Equal("[000000]k900042[-]", Text(gift, Page + "Time"));
        Assert.False(Find(gift, Page + "Btn_Get").GetComponent<BoxCollider>().enabled);
        Assert.False(Shown(gift, "root/Sprite/btns/btn1/gantanhao"));
    }

    [Fact]
    public void GiftVideoTab_WatchedVideosFillTheBars_ClaimsAt30And90()
    {
        // One short of the first bar's 30.
        gd.watch_times = 29;
        GameObject gift = OpenGift();
        Click(gift, "root/Sprite/btns/btn4");
        Assert.True(Shown(gift, "root/Sprite/page_new"));
        Assert.False(Shown(gift, "root/Sprite/page_old"));
        Assert.Equal("29 / 30", Text(gift, Con + "slider_bg1/Label"));
        // Below 30, clicking claim grants nothing.
        Click(gift, Con + "lingqu_jinbi");                      // not reached yet
        Assert.Equal(0, gd.GetItemAmount(3909, false));

        // Watching adds one view, 29 + 1 = 30. That fills bar one to 1 and shows 30 of 90 on bar
        // two, and the claim sprite turns "linqu1" within two seconds.
        Click(gift, Con + "watch");
        Assert.True(Engine.RunUntil(() => Sprite(gift, Con + "lingqu_jinbi") == "linqu1", 2f));
        Assert.Equal(30, gd.watch_times);
        Assert.Equal(1f, Find(gift, Con + "slider_bg1/progress").GetComponent<UISlider>().value);
        Assert.Equal("30 / 90", Text(gift, Con + "slider_bg2/Label"));
        Assert.False(Shown(gift, Con + "loading"));
        // Claiming grants item 3909 and resets watch_times to 0, so bar two's count restarts as
        // well; the button turns "linqu2".
        Click(gift, Con + "lingqu_jinbi");
        Assert.Equal(1, gd.GetItemAmount(3909, false));
        Assert.Equal(0, gd.watch_times);
        Assert.Equal("linqu2", Sprite(gift, Con + "lingqu_jinbi"));

        // 89 + 1 = 90 reaches bar two; claiming grants item 3910 and again resets the count.
        gd.watch_times = 89;
        Click(gift, Con + "watch");
        Assert.True(Engine.RunUntil(() => Sprite(gift, Con + "lingqu_zuanshi") == "linqu1", 2f));
        Click(gift, Con + "lingqu_zuanshi");
        Assert.Equal(1, gd.GetItemAmount(3910, false));
        Assert.Equal(0, gd.watch_times);
    }

    // A logged-in account (UserDispatch sets it at login).
    class LoggedIn : UserDispatch
    {
        /// <summary>
        /// Sets the static UserID inherited from UserDispatch, the same value a login sets.
        /// </summary>
        public static void As(string id) { UserID = id; }
    }
}
