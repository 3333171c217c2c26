/*
 * Tests for blockers that charge a toll or check for a high-level ultra-rare, the cave's daily
 * battle windows read from a local HTTP time server, entering and leaving fights, the copy boss
 * stages and CheckRender. The constructor runs before each test and builds a fresh engine, a new
 * save, the confirmation box, a map and a player. Tests move the game forward with Engine.Frame,
 * Run and RunUntil, and press buttons by sending OnClick through UICamera.Notify. Blocker must run
 * before Intercepted, because Intercepted moves the player from the tile that Blocker sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Blockers (BlockTheWay), the cave's daily battles (NamiCaveDailyBattle against the stand-in
// time server), entering and leaving fights (FightManager), CheckRender.
public class WorldTests
{
    readonly GameData data;
    readonly PlayerControl player;

    public WorldTests()
    {
        Engine.Reset();
        // The Guid gives each test instance its own save folder, so no test reads a save written
        // by another.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "WorldTests_" + Guid.NewGuid().ToString("N"));
        data = new GameObject("DataManager").AddComponent<DataManager>().currData;   // a new game
        // Box and BoxText read UIConfirmationBox.Instance, and the blocker and cave tests assert
        // on that box.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UIConfirmationBox"));
        new GameObject("Map").AddComponent<MapManager>();
        player = new GameObject("Player").AddComponent<PlayerControl>();
    }

    static UIConfirmationBox Box { get { return UIConfirmationBox.Instance; } }
    /// <summary>
    /// The label holds the text key as it stands, so the tests compare it with keys such as
    /// k900036.
    /// </summary>
    static string BoxText { get { return Box.transform.Find("Label").GetComponent<UILabel>().text; } }
    static void ClickBox(string btn) { UICamera.Notify(Box.transform.Find(btn).gameObject, "OnClick", null); }
    /// <summary>
    /// Each click moves the open dialog on by one. Two clicks get through a blocker's dialog, and
    /// k10103's two dialogs need four.
    /// </summary>
    static void ClickDialog(int times = 2)
    {
        for (int i = 0; i < times; i++) UICamera.Notify(UIDialogMenu.Instance.gameObject, "OnClick", null);
    }
    /// <summary>
    /// This is false while an event, a dialog or a fight holds the player.
    /// </summary>
    static bool Control { get { return GameUIControl.Instance.controlAllowed; } }

    // Enters the cave's first floor from the second (no area event); the player stands 4 tiles below
    // the blocker, just out of its sight.
    NPCBase Blocker(string key)
    {
        // Setting the current area first makes the transfer count as an arrival from the second
        // floor.
        TransferManager.Instance.currGameArea = GameAreaType.NM_F2_A1;
        TransferManager.Instance.Transfer(GameAreaType.NM_F1_A1);
        NPCBase npc = RoleManager.Instance.GetNPCByNameKey(key);
        // Worked example: the blocker stands at 12 and the player at 8. Intercepted steps the
        // player up to 9, and the blocker walks down to 10.
        player.SetRolePoint(npc.tX, npc.tY - 4);
        return npc;
    }

    // One step up into its sight; runs until the blocker has walked up to the player (its dialog is open then).
    void Intercepted(NPCBase npc)
    {
        MoveCtrlNode step = new MoveCtrlNode();
        step.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        player.StartMove(step);
        // The 5 seconds are game time. RunUntil returns false if the condition never holds, which
        // fails the assert.
        Assert.True(Engine.RunUntil(() => npc.tY == player.tY + 1 && !Control, 5f));
    }

    [Fact]
    public void BlockTheWay_TollRefusedPushesBackThenPaidPasses()
    {
        NPCBase npc = Blocker("k10101");
        data.gold = 1000;   // exactly the fee: too little
        Intercepted(npc);
        Assert.Equal(10, npc.tY);
        ClickDialog();
        Assert.True(Box.root.activeSelf);
        Assert.Equal("k900036", BoxText);
        // OK at the toll prompt. With only 1000 gold the refusal follows, and one frame lets the
        // box change its text.
        ClickBox("Btn_OK");
        Engine.Frame();
        Assert.Equal("k900027", BoxText);   // the refusal
        ClickBox("Btn_OK");
        // Pushed back one tile; the blocker walks back and watches again.
        Assert.True(Engine.RunUntil(() => npc.tY == 12 && player.tY == 8 && Control, 5f));
        // A refused toll takes no gold.
        Assert.Equal(1000, data.gold);
        Assert.False(npc.loadData.ignoreBlock);

        // 5000 is above the fee. Paying leaves 4000 and sets ignoreBlock.
        data.gold = 5000;
        Intercepted(npc);
        ClickDialog();
        ClickBox("Btn_OK");
        Assert.Equal(4000, data.gold);
        Assert.True(npc.loadData.ignoreBlock);
        // One second of game time shows that the blocker does not walk back.
        Engine.Run(1f);
        Assert.Equal(10, npc.tY);   // stays: the way is open
        Assert.True(Control);
    }

    [Fact]
    public void BlockTheWay_CancelAndUltraRareCheck()
    {
        NPCBase npc = Blocker("k10100");
        data.gold = 5000;
        Intercepted(npc);
        ClickDialog();
        Assert.Equal("k900037", BoxText);
        // Cancel gives the same push-back as a refusal, and the gold stays the same.
        ClickBox("Btn_Cancel");
        Assert.True(Engine.RunUntil(() => npc.tY == 12 && player.tY == 8 && Control, 5f));
        Assert.Equal(5000, data.gold);

        // k10103: a level 84 ultra-rare is not enough; level 85 passes.
        PokemonData p = PokemonMgr.Instance.GetPokemonDataInDB(11001).RandomPokemon(84);
        data.CapturePokemon(p);
        npc = Blocker("k10103");
        Intercepted(npc);
        ClickDialog(4);     // 40667, then 40669
        Assert.True(Engine.RunUntil(() => npc.tY == 12 && player.tY == 8, 5f));
        Assert.False(npc.loadData.ignoreBlock);
        // The captured PokemonData object itself is changed, so the second check sees level 85.
        p.lv = 85;
        Intercepted(npc);
        ClickDialog(4);     // 40667, then 40668
        Assert.True(npc.loadData.ignoreBlock);
        Assert.True(Control);
    }

    /// <summary>
    /// Turns a local time into the Unix-millisecond string form that nami_cd holds. The local
    /// offset is applied, so Stamp(day.AddHours(7)) means 7:00 on this machine's clock.
    /// </summary>
    static string Stamp(DateTime local) { return new DateTimeOffset(local).ToUnixTimeMilliseconds().ToString(); }

    [Fact]
    public void NamiCave_DailyWindowsK10098EventAndFailedTimeRequest()
    {
        DateTime day = DateTime.Today;
        DateTime now = day.AddHours(9);
        // The lambda captures now, so setting now later changes what the server answers.
        TimeServer server = new TimeServer(() => now);
        // Start's result becomes the port in timeUrl, which is how TransferManager reaches this
        // server.
        GameSettings.Current.timeUrl = "http://127.0.0.1:" + server.Start(0) + "/";
        TransferManager tm = TransferManager.Instance;
        NPCLoadData fighter = data.GetNPCLoadData("k10102", GameAreaType.NM_F2_A1);
        NPCLoadData gate = data.GetNPCLoadData("k10101", GameAreaType.NM_F1_A1);
        // Transfers and pumps engine steps until the arrival callback runs. It gives up after 10
        // real seconds and returns false.
        Func<GameAreaType, bool> enter = to =>
        {
            bool arrived = false;
            tm.Transfer(to, () => arrived = true);
            // The answer comes over loopback HTTP: wait in real time, not game time.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!arrived && clock.Elapsed.TotalSeconds < 10) Engine.Run(Engine.Step);
            return arrived;
        };
        // The finally stops the server even when an assert fails. The last part of the test also
        // depends on the server being gone.
        try
        {
            // Last refresh at 7:00; now 9:00: the 8:00 reset has passed.
            data.nami_cd = Stamp(day.AddHours(7));
            // Marked as mid-battle so that a refresh shows as the change to BattleAndGetAwards.
            fighter.battleState = NPCBattleState.Battling;
            // A refresh is expected to close the gate blocker again, which the assert below
            // checks.
            gate.ignoreBlock = true;
            tm.currGameArea = GameAreaType.Road_119_CAVE_1;
            Assert.True(enter(GameAreaType.NM_F1_A1));
            Assert.Equal(NPCBattleState.BattleAndGetAwards, fighter.battleState);
            Assert.False(gate.ignoreBlock);
            Assert.Equal(Stamp(now), data.nami_cd);

            // The k10098 event: its NPC walks in once and talks.
            NPCBase k10098 = RoleManager.Instance.GetNPCByNameKey("k10098");
            Assert.True(k10098.gameObject.activeSelf);
            Assert.False(Control);
            Assert.True(Engine.RunUntil(() => data.event_k10098, 5f));
            Assert.Equal(97, k10098.tX);
            Assert.Equal(16, k10098.tY);
            Assert.Equal(LoadState.LoadAndActive, k10098.loadData.loadState);
            ClickDialog();
            Assert.True(Control);

            // Moving between floors asks nothing; back in from outside within the same window: no refresh.
            fighter.battleState = NPCBattleState.Battling;
            Assert.True(enter(GameAreaType.NM_F2_A1));
            Assert.True(enter(GameAreaType.Road_119_CAVE_1));
            // 17:00 is still before the 18:00 reset, so this is the same window as 9:00 and the
            // fighter keeps Battling.
            now = day.AddHours(17);
            Assert.True(enter(GameAreaType.NM_F1_A1));
            Assert.Equal(NPCBattleState.Battling, fighter.battleState);
            k10098 = RoleManager.Instance.GetNPCByNameKey("k10098");     // keeps its new tile
            Assert.Equal(new[] { 97, 16 }, new[] { k10098.tX, k10098.tY });

            // 18:00 passed: a new window.
            Assert.True(enter(GameAreaType.Road_119_CAVE_1));
            // 18:30 is after the 18:00 reset, and the last refresh was at 9:00.
            now = day.AddHours(18).AddMinutes(30);
            Assert.True(enter(GameAreaType.NM_F1_A1));
            Assert.Equal(NPCBattleState.BattleAndGetAwards, fighter.battleState);
        }
        finally
        {
            server.Stop();
        }

        // The time server is gone: the k6162 box.
        Assert.True(enter(GameAreaType.Road_119_CAVE_1));
        Assert.True(enter(GameAreaType.NM_F1_A1));
        Assert.True(Box.root.activeSelf);
        Assert.Equal("k6162", BoxText);
    }

    [Fact]
    public void FightManager_SceneTypeHeightEnterAndExit()
    {
        FightManager fm = new GameObject("FightManager").AddComponent<FightManager>();
        MapCameraControl cam = new GameObject("MapCamera").AddComponent<MapCameraControl>();
        // The first frame runs FightManager.Start, which fills the area lists and the heights
        // asserted below.
        Engine.Frame();     // Start: the area lists and heights
        Assert.Equal(FightSceneType.Water, fm.GetFightSceneType(GameAreaType.WA_T1));
        Assert.Equal(FightSceneType.Cave, fm.GetFightSceneType(GameAreaType.NM_F2_A1));
        Assert.Equal(FightSceneType.City, fm.GetFightSceneType(GameAreaType.FT_T1_H1_L1));
        Assert.Equal(2, fm.GetFightElvesHeight(1002));
        // A creature id with no height entry gives 0.
        Assert.Equal(0, fm.GetFightElvesHeight(999));

        // With this area, the Default scene type resolves to Wind, as asserted at the FightScenes
        // check.
        TransferManager.Instance.currGameArea = GameAreaType.WI_T2;
        bool entered = false;
        // 2 and 3 are the counts of our positions and enemy positions that the scene builds.
        fm.EnterFighting(FightSceneType.Default, 2, 3, () => entered = true);
        Assert.False(Control);
        Assert.True(Engine.RunUntil(() => entered, 5f));
        Assert.True(fm.isInFighting);
        Assert.Equal(FightSceneType.Wind, FightScenes.Instance.sceneType);
        Assert.Equal(2, FightScenes.Instance.ourPositions.Count);
        Assert.Equal(3, FightScenes.Instance.enemyPositions.Count);
        Assert.NotNull(Panel_Fighting.Instance);
        Assert.False(cam.mapShown);
        bool again = false;
        fm.EnterFighting(FightSceneType.Fire, 1, 1, () => again = true);
        // The callback runs at once, and no second scene is built.
        Assert.True(again);     // already fighting: only the callback

        // Leaving after a wild battle restores the team.
        PokemonData p = PokemonMgr.Instance.GetPokemonDataInDB(1001).RandomPokemon(50);
        data.CapturePokemon(p);
        // One health point left makes the restore on exit visible.
        p.health = 1;
        bool exited = false;
        fm.ExitFighting(() => exited = true);
        Assert.True(Engine.RunUntil(() => exited, 5f));
        Assert.False(fm.isInFighting);
        Assert.Null(FightScenes.Instance);
        Assert.Null(Panel_Fighting.Instance);
        Assert.True(cam.mapShown);
        Assert.True(Control);
        Assert.Equal(p.MaxHealth(), p.health);

        // A story fight leaves the team as it is.
        entered = false;
        fm.EnterFighting(FightSceneType.Cave, 1, 1, () => entered = true);
        Assert.True(Engine.RunUntil(() => entered, 5f));
        // The mode is set after entering, so ExitFighting sees a story fight and skips the
        // restore.
        BattleMgr.Instance.mode = BattleMode.Story;
        p.health = 1;
        exited = false;
        fm.ExitFighting(() => exited = true);
        Assert.True(Engine.RunUntil(() => exited, 5f));
        Assert.Equal(1, p.health);
    }

    // The copy boss panel opened as the program does; a stage's button fights its boss.
    [Fact]
    public void CopyBoss_StageButtonFightsItsBossAndAWinRecordsItsStarsOnce()
    {
        // A second reset drops what the constructor built, so MainScene.Load sets up the scene as
        // the program does. For that reason the test reads DataManager.I.currData and not data.
        Engine.Reset();
        MainScene.Load();
        Engine.Frame();
        GameData d = DataManager.I.currData;     // a new game: no creature
        GameObject panel = null;
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_CopyBoss, go => panel = go);
        Engine.Frame();
        Panel_CopyBoss copyBoss = Panel_CopyBoss.Instance;
        FightManager fm = FightManager.Instance;
        BattleMgr bm = BattleMgr.Instance;
        // Clicks the stage button and then uses skill 0 whenever the battle waits for a move,
        // until the fight ends. The cap is 30 seconds of game time.
        Action stage1 = () =>
        {
            UICamera.Notify(panel.transform.Find("Btn_Stage1").gameObject, "OnClick", null);
            Assert.True(fm.isInFighting);
            Assert.True(Engine.RunUntil(() =>
            {
                if (bm.battling && !bm.roundRunning) bm.UseSkill(0);
                return !fm.isInFighting;
            }, 30f));
            Assert.Equal(BattleMode.CopyBoss, bm.mode);
        };

        stage1();       // lost at once: nothing recorded
        Assert.False(bm.win);
        Assert.Empty(d.starLevels);
        Assert.Empty(copyBoss.passedIndexes);

        // A level 60 creature lets the next attempt win.
        d.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(1001).RandomPokemon(60));
        stage1();
        Assert.True(bm.win);
        Assert.False(d.SelfWin);
        Assert.Equal(new List<int> { 1 }, d.starLevels);
        Assert.Equal(new List<int> { 0 }, copyBoss.passedIndexes);
        // A first win records one star for stage 0 and moves the panel on to index 1.
        Assert.Equal(1, copyBoss.currIndex);
        Assert.True(Panel_Money.Instance.root.activeSelf);
        // After the copy boss fight the team is back at full health.
        Assert.Equal(d.pokemons[0].MaxHealth(), d.pokemons[0].health);
    }

    [Fact]
    public void CheckRender_PlaysWhileDrawnStopsWhenNot()
    {
        GameObject go = new GameObject("Anim");
        Renderer r = go.AddComponent<Renderer>();
        MapAnimBase anim = go.AddComponent<MapAnimBase>();
        go.AddComponent<CheckRender>();
        // While the Renderer is enabled, CheckRender keeps the animation playing.
        Engine.Run(0.2f);
        Assert.True(anim.isPlaying);
        // Disabling the Renderer stops the animation within 0.2 seconds.
        r.enabled = false;
        Engine.Run(0.2f);
        Assert.False(anim.isPlaying);
    }
}
