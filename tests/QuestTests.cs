/*
 * Plays quest scripts the way a player would, each test from a new game in the main scene with its
 * own save folder. Npc moves the player to an NPC's area and returns the NPC that RoleManager
 * loaded there; Send posts a MissionParam to MissionManager; Play runs the engine while clicking
 * through dialog and confirmations and choosing battle skills, then requires that control is back
 * with the player. Where a quest follows another, the test first writes the NPC load data the
 * earlier quest leaves. It then checks mission states, NPC and player tiles and the rewritten load
 * data. The Meeting tests rebuild the scene with NewGameScene and tap the NPCs instead of sending
 * params.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each quest script run from MissionManager.SendParam, played through as a player would
// (dialog lines and confirmations clicked, battle skills used), to its end state on the player loop.
public class QuestTests
{
    /// <summary>
    /// The new game's data, read right after the scene loads; NewGameScene does not update it.
    /// </summary>
    readonly GameData data;
    readonly PlayerControl player;
    readonly MapManager map;

    public QuestTests()
    {
        Engine.Reset();
        // A fresh GUID folder per test, so saves never see an earlier test's files.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "QuestTests_" + Guid.NewGuid().ToString("N"));
        MainScene.Load();
        Engine.Frame();                     // the map opens on the new game's area
        data = DataManager.I.currData;      // a new game
        map = MapManager.Instance;
        player = PlayerControl.Instance;
    }

    // The NPC as the game loads it: the player goes through the door to its area (RoleManager loads it).
    NPCBase Npc(string key)
    {
        // Transfers only when the player is elsewhere, so repeated calls in one area do not reload
        // it.
        if (TransferManager.Instance.currGameArea != Ld(key).areaType)
            TransferManager.Instance.Transfer(Ld(key).areaType);
        return RoleManager.Instance.GetNPCByNameKey(key);
    }

    static Mission M(int id) { return MissionManager.Instance.GetMission(id); }
    NPCLoadData Ld(string key) { return data.GetTaskNPCLoadData(key); }
    static void Send(int id) { MissionManager.Instance.SendParam(new MissionParam { hashId = id }); }

    // Taps the NPC in its area and plays along; the game's log meanwhile.
    string TapLog(string key)
    {
        // Log lines are collected only while the tap plays out, and Play waits up to 60 s for
        // control to return.
        Npc(key);
        string log = "";
        Application.LogCallback add = (c, st, t) => log += c + "\n";
        Application.logMessageReceived += add;
        Tap(key);
        Play(() => GameUIControl.Instance.controlAllowed, 60);
        Application.logMessageReceived -= add;
        return log;
    }

    void Team(int id, int lv)
    {
        // Clears the team first, so the team is exactly one creature of the given id and level.
        data.pokemons.Clear();
        data.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(id).RandomPokemon(lv));
    }

    // Plays along until done: clicks the dialog box and any confirmation's OK, uses a skill in battle.
    static void Play(Func<bool> done, float seconds = 30f)
    {
        // Every step clicks the dialog box to advance its lines and presses OK on any open
        // confirmation box. In battle, between rounds, it tries skill 0 and uses skill 1 only if
        // UseSkill(0) returns false.
        Assert.True(Engine.RunUntil(() =>
        {
            UICamera.Notify(UIDialogMenu.Instance.gameObject, "OnClick", null);
            UIConfirmationBox box = UIConfirmationBox.Instance;
            if (box.root.activeSelf)
                UICamera.Notify(box.transform.Find("Btn_OK").gameObject, "OnClick", null);
            BattleMgr b = BattleMgr.Instance;
            if (b.battling && !b.roundRunning && !b.UseSkill(0))
                b.UseSkill(1);
            return done();
        }, seconds));
        // A done condition met while a dialog still holds control fails here.
        Assert.True(GameUIControl.Instance.controlAllowed);
    }

    [Fact]
    public void S_5_1_KardsanTalksAndWalksToHisNextSpot()
    {
        NPCBase k = Npc("k10033");
        // The player stands at (8,10) before the mission starts.
        player.SetRolePoint(8, 10);
        Send(10501);
        Play(() => M(10501).state == 3);
        // The script walks him to (16,16) and rewrites his load data to mission 10502 at that
        // spot, facing up, so a reload puts him there.
        Assert.Equal(new[] { 16, 16 }, new[] { k.tX, k.tY });
        NPCLoadData ld = Ld("k10033");
        Assert.Equal(new object[] { 10502, GameAreaType.WO_F4_A1, LoadState.LoadAndActive, NPCBattleState.BattleAndSendMissionParam, TaskSignType.ContinueS, 16, 16, RoleDir.up, true },
            new object[] { ld.missionId, ld.areaType, ld.loadState, ld.battleState, ld.taskSignType, ld.x, ld.y, ld.dir, ld.usePositionSettings });
        Assert.Equal(1, M(10502).state);
        // The saved mission list also records 10501 as state 3.
        Assert.Equal(3, data.missions.Find(d => d.hashId == 10501).state);
    }

    [Fact]
    public void S_5_2_StoryBattleLostThenWon()
    {
        NPCLoadData ld = Ld("k10033");                      // as S_5_1 leaves Kardsan
        ld.x = ld.y = 16;
        ld.missionId = 10502;
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        NPCBase k = Npc("k10033");
        // One tile from him at (16,16).
        player.SetRolePoint(16, 15);
        // A level-1 team loses the story battle.
        Team(1001, 1);
        Tap("k10033");
        // A finished round with no fight running marks the battle's end, whether won or lost.
        Play(() => BattleMgr.Instance.round > 0 && !FightManager.Instance.isInFighting);
        Assert.False(BattleMgr.Instance.win);
        // A loss leaves the sign, mission 10502 at state 0 and his tile unchanged.
        Assert.Equal(TaskSignType.ContinueS, Ld("k10033").taskSignType);
        Assert.Equal(0, M(10502).state);
        Assert.Equal(new[] { 16, 16 }, new[] { k.tX, k.tY });

        Team(1001, 60);
        int fights = 0;                                     // meeting him fights his mission's battle only
        // Counts fight starts by their log prefix; exactly one shows that meeting him does not
        // start a second battle.
        Application.LogCallback count = (c, st, t) => fights += c.StartsWith("[FightManager] entered") ? 1 : 0;
        Application.logMessageReceived += count;
        Tap("k10033");
        Play(() => M(10502).state == 3);
        Application.logMessageReceived -= count;
        Assert.Equal(1, fights);
        // Worked through from (16,16): x 16 + 1 − 7 = 10, y 16 − 6 = 10.
        Assert.Equal(new[] { 10, 10 }, new[] { k.tX, k.tY });    // facing down: right 1, down 6, left 7
        Assert.Equal(new object[] { 10503, TaskSignType.FinishS, 10, 10, RoleDir.left },
            new object[] { Ld("k10033").missionId, k.taskSign, Ld("k10033").x, Ld("k10033").y, Ld("k10033").dir });
        Assert.Equal(1, M(10503).state);
    }

    [Fact]
    public void S_5_3_AwardsAtOnceAndKardsanLeaves()
    {
        NPCBase k = Npc("k10033");
        player.SetRolePoint(9, 10);
        Send(10503);
        Play(() => !k.gameObject.activeSelf);
        Assert.Equal(new[] { 1, 9 }, new[] { k.tX, k.tY });      // facing left: down 1, left 9
        // The awards come at once: the mission goes to state 4, item 1254 reaches 3, and his load
        // data stops loading him.
        Assert.Equal(4, M(10503).state);
        Assert.Equal(3, data.GetItemAmount(1254, false));
        Assert.Equal(new object[] { LoadState.DoNotLoad, NPCBattleState.DoNotBattle }, new object[] { Ld("k10033").loadState, Ld("k10033").battleState });
    }

    // S_8/11/15/19/22/27: accept (the items appear), talk again (undone), pick three items, confirm.
    [Theory]
    [InlineData(8, "k10020", MapAreaType.TM_Water, GameAreaType.WA_T1, GameAreaType.WA_T1_H4_L1, TaskSignType.FinishS)]
    [InlineData(11, "k10040", MapAreaType.TM_Wind, GameAreaType.WI_T1, GameAreaType.WI_T1, TaskSignType.AcceptS)]
    [InlineData(15, "k10044", MapAreaType.TM_Wind, GameAreaType.WI_T2, GameAreaType.WI_T2_H5_L1, TaskSignType.AcceptS)]
    [InlineData(19, "k10047", MapAreaType.TM_Fire, GameAreaType.FI_T1, GameAreaType.FI_T1_H9_L1, TaskSignType.AcceptS)]
    [InlineData(22, "k12029", MapAreaType.TM_Fire, GameAreaType.FI_T2, GameAreaType.FI_T2, TaskSignType.AcceptS)]
    [InlineData(27, "k10056", MapAreaType.TM_Machinery, GameAreaType.MA_T1, GameAreaType.MA_T1, TaskSignType.AcceptS)]
    public void S_x_1_and_S_x_2_CollectThreeItems(int n, string key, MapAreaType mapType, GameAreaType area, GameAreaType home, TaskSignType sign)
    {
        // For n = 8 this gives 10801, and the collecting mission is 10802.
        int id = 10001 + n * 100;
        NPCBase npc = Npc(key);
        // The sign is added by hand; accepting must clear it.
        npc.AddTaskSign(TaskSignType.AcceptS);
        // An inactive object registered as mission id + 1's task object in that map and area; when
        // accepting shows it, the registration works.
        GameObject items = new GameObject("Items");
        items.SetActive(false);
        map.taskMutObjs.Add(new TaskMutObj { obj = items, mapType = mapType, areaType = area, missionId = id + 1 });
        // Control is taken before sending, so Play's final check shows the dialog gave it back.
        GameUIControl.Instance.NotAllowControl();
        Send(id);
        Play(() => M(id).state == 2);
        Assert.True(items.activeSelf);
        Assert.Equal(TaskSignType.None, npc.taskSign);
        Assert.Equal(2, M(id + 1).state);

        GameUIControl.Instance.NotAllowControl();
        Send(id);                                           // undone dialog
        Play(() => GameUIControl.Instance.controlAllowed);
        Assert.Equal(2, M(id).state);

        // The -1 pick does not count: three picks of 1254 make step 3.
        MissionManager.Instance.SendParam(new PickItem { hashId = id + 1, item_hashId = -1 });   // no such item
        for (int i = 0; i < 3; i++)
            MissionManager.Instance.SendParam(new PickItem { hashId = id + 1, item_hashId = 1254 });
        Assert.Equal(3, M(id + 1).step);
        // Completing the collection reloads the NPC in its home area with the sign given for its
        // row.
        Play(() => Ld(key).loadState == LoadState.LoadAndActive);
        Assert.Equal(new object[] { home, NPCBattleState.DoNotBattle, sign }, new object[] { Ld(key).areaType, Ld(key).battleState, Ld(key).taskSignType });
        Assert.Equal(new[] { 3, 3 }, new[] { M(id + 1).state, M(id).state });
    }

    [Fact]
    public void S_28_2_HandsOverCreatureOnlyAtLevel50()
    {
        Team(1002, 10);
        data.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(1002).RandomPokemon(52));
        // p is the level-10 creature captured first; picking slot Pkm0 offers it, and since it is
        // below level 50 nothing is handed over and both creatures stay.
        PokemonData p = data.pokemons[0];
        MissionManager.Instance.SendParam(new PokemonTrans { hashId = 30101, pokemon = p });
        UICamera.Notify(Panel_Backpack_SelectPanel.Instance.transform.Find("Grid/Pkm0").gameObject, "OnClick", null);
        Assert.Equal(2, M(30101).state);
        Assert.Equal(2, data.pokemons.Count);

        Send(30101);                                        // the creature given before is kept
        // Slot Pkm1 holds the level-52 creature; handing it over finishes 30101 and starts 30102
        // and 12902.
        UICamera.Notify(Panel_Backpack_SelectPanel.Instance.transform.Find("Grid/Pkm1").gameObject, "OnClick", null);
        Assert.Equal(new[] { p }, data.pokemons);           // the level-52 one picked is handed over
        Assert.Equal(new[] { 3, 2, 2 }, new[] { M(30101).state, M(30102).state, M(12902).state });
        Assert.True(GameUIControl.Instance.controlAllowed);
    }

    [Fact]
    public void S_29_1_and_S_29_2_FloorsCountOnlyOnceAccepted()
    {
        // Floors sent before the mission is accepted leave it at state 0.
        MissionManager.Instance.SendParam(new STFloors { hashId = 12902, currentfloor = 5 });
        Assert.Equal(0, M(12902).state);
        // Unlocks 30102 through the cache so Send can accept it, which also starts 12902.
        MissionManager.Instance.AddCacheState(new IdPairState { id = 30102, toState = Mission.State.UnLocked });
        Send(30102);
        Assert.Equal(new[] { 2, 2 }, new[] { M(30102).state, M(12902).state });
        // Floors 4 and 3 leave it at state 2; floor 5 finishes 12902 and 30102 together.
        MissionManager.Instance.SendParam(new STFloors { hashId = 12902, currentfloor = 4 });
        MissionManager.Instance.SendParam(new STFloors { hashId = 12902, currentfloor = 3 });   // lower: ignored
        Assert.Equal(2, M(12902).state);
        MissionManager.Instance.SendParam(new STFloors { hashId = 12902, currentfloor = 5 });
        Assert.Equal(new[] { 3, 3 }, new[] { M(12902).state, M(30102).state });
    }

    [Fact]
    public void S_30_1_and_S_30_2_YaLiLeadsThePlayerDown()
    {
        NPCBase yali = Npc("k10063");
        player.SetRolePoint(20, 29);
        // The player faces up with bicycle and running both on; the quest turns both off.
        player.SetDirection(RoleDir.up);
        Panel_Control pc = Panel_Control.Instance;
        pc.bicycleOn = pc.runOn = true;
        Send(30103);
        Play(() => M(30103).state == 3 && M(30104).state == 3);
        // Both end on row 14 side by side, the NPC at x 18 facing right and the player at x 19
        // facing left.
        Assert.Equal(new[] { 18, 14, 19, 14 }, new[] { yali.tX, yali.tY, player.tX, player.tY });
        Assert.Equal(new[] { RoleDir.right, RoleDir.left }, new[] { yali.roleDir, player.roleDir });
        Assert.False(pc.bicycleOn || pc.runOn);
        NPCLoadData y = Ld("k10063"), m = Ld("k14025");
        Assert.Equal(new object[] { GameAreaType.WA_T1, 18, 14, RoleDir.right, true, TaskSignType.None },
            new object[] { y.areaType, y.x, y.y, y.dir, y.usePositionSettings, y.taskSignType });
        // k14025 is set up for mission 30106's battle with a FinishM sign.
        Assert.Equal(new object[] { 30106, NPCBattleState.BattleAndSendMissionParam, TaskSignType.FinishM }, new object[] { m.missionId, m.battleState, m.taskSignType });
    }

    [Fact]
    public void S_30_3_and_S_30_4_GloriaThenTheMachine()
    {
        NPCBase g = Npc("k14043");
        g.AddTaskSign(TaskSignType.AcceptS);
        MissionManager.Instance.AddCacheState(new IdPairState { id = 30105, toState = Mission.State.UnLocked });
        Send(30105);
        // Waits until k14025 has been moved on to 30106, the sign that 30105 is running.
        Play(() => Ld("k14025").missionId == 30106);
        Assert.Equal(new object[] { 2, TaskSignType.None, GameAreaType.TH_T1, NPCBattleState.BattleAndSendMissionParam },
            new object[] { M(30105).state, g.taskSign, Ld("k14043").areaType, Ld("k14025").battleState });
        // Sending 30105 again while it runs only plays its undone dialog.
        GameUIControl.Instance.NotAllowControl();
        Send(30105);
        Play(() => GameUIControl.Instance.controlAllowed);

        Npc("k14025");
        Send(30106);
        Play(() => M(30106).state == 3);
        // Finishing 30106 sets the machine flag, ends k14025's battle and completes 30105 and
        // 3031.
        Assert.True(data.isCanClickTiaoheJiqi);
        Assert.Equal(NPCBattleState.DoNotBattle, Ld("k14025").battleState);
        Assert.Equal(new[] { 3, 3 }, new[] { M(30105).state, M(3031).state });

        // Tapped after the end, it neither plays the mission's line nor shows a task tip.
        string log = TapLog("k14025");                      // finished: it only talks
        Assert.DoesNotContain("k301061", log);
        Assert.DoesNotContain("[TaskTips]", log);
    }

    [Fact]
    public void S_31_1_and_S_31_2_ShuMaiThenTheFarmer()
    {
        Npc("k12005");
        MissionManager.Instance.AddCacheState(new IdPairState { id = 30107, toState = Mission.State.UnLocked });
        Send(30107);
        Play(() => Ld("k11005").missionId == 30108);
        Assert.Equal(new object[] { 2, GameAreaType.WI_T1, GameAreaType.WI_F1_A1, TaskSignType.FinishM },
            new object[] { M(30107).state, Ld("k12005").areaType, Ld("k11005").areaType, Ld("k11005").taskSignType });

        NPCBase farmer = Npc("k11005");
        // Set facing left so the quest's turn to face down can be seen.
        farmer.SetDirection(RoleDir.left);
        Send(30108);
        Play(() => M(30108).state == 3);
        Assert.Equal(RoleDir.down, farmer.roleDir);
        Assert.Equal(NPCBattleState.DoNotBattle, Ld("k11005").battleState);
        Assert.Equal(new[] { 3, 3 }, new[] { M(30107).state, M(2165).state });
    }

    [Fact]
    public void S_32_1_and_S_32_2_GrandpaWantsALegendaryCreature()
    {
        NPCBase andy = Npc("k15048");
        // The dialog id is set by hand for this test.
        andy.fixedData.defaultDialogId = 150481;
        Send(30109);
        Play(() => M(30109).state == 3);
        Assert.Equal(new object[] { TaskSignType.ContinueS, 30110, NPCBattleState.BattleAndSendMissionParam, 2 },
            new object[] { andy.taskSign, Ld("k15048").missionId, Ld("k15048").battleState, M(30110).state });

        // A level-10 creature of id 1001 does not satisfy him: the undone dialog plays and 30110
        // stays at state 2.
        Team(1001, 10);
        Send(30110);
        Play(() => GameUIControl.Instance.controlAllowed);      // the undone dialog
        Assert.Equal(2, M(30110).state);

        // Capturing creature 11001 at level 40 satisfies him and finishes 30110.
        data.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(11001).RandomPokemon(40));
        Send(30110);
        Play(() => M(30110).state == 3);
        Assert.Equal(NPCBattleState.DoNotBattle, Ld("k15048").battleState);
    }

    [Fact]
    public void M_91_2_DoctorBattleLostThenWon()
    {
        NPCBase doctor = Npc("k16005");
        NPCBase fightMan = Npc("k16004");
        NPCBase[] wild = { Npc("k16107"), Npc("k16108"), Npc("k16109") };
        player.SetRolePoint(5, 30);
        // A level-1 team loses the doctor's battle.
        Team(1001, 1);
        Send(2180);
        Play(() => BattleMgr.Instance.round > 0 && !FightManager.Instance.isInFighting, 60);
        // The script moves the player to (12,39), shows the three wild creatures and leaves 2180
        // running with a ContinueM sign.
        Assert.Equal(new[] { 12, 39 }, new[] { player.tX, player.tY });
        Assert.All(wild, w => Assert.True(w.gameObject.activeSelf));
        Assert.Equal(TaskSignType.ContinueM, doctor.taskSign);
        Assert.Equal(2, M(2180).state);

        Team(1001, 60);
        Send(2180);
        Play(() => M(2180).state == 3, 60);
        // On a win the doctor walks to (4,39) and is hidden, the companion appears, and his load
        // data moves on to 2181 without loading.
        Assert.Equal(new[] { 4, 39 }, new[] { doctor.tX, doctor.tY });
        Assert.False(doctor.gameObject.activeSelf);
        Assert.True(fightMan.gameObject.activeSelf);
        NPCLoadData ld = Ld("k16005");
        Assert.Equal(new object[] { 2181, LoadState.DoNotLoad, NPCBattleState.BattleAndSendMissionParam, GameAreaType.FT_T1_H8_L7, TaskSignType.ContinueM },
            new object[] { ld.missionId, ld.loadState, ld.battleState, ld.areaType, ld.taskSignType });
        Assert.Equal(2, M(2181).state);
    }

    [Fact]
    public void M_91_3_ThreeWildCreaturesThenTheCompanion()
    {
        NPCBase fightMan = Npc("k16004");
        fightMan.fixedData.defaultDialogId = 160041;
        NPCBase[] wild = { Npc("k16107"), Npc("k16108"), Npc("k16109") };
        // x = 2 on each of these rows meets one wild creature, and each Send counts one.
        int[] rows = { 37, 34, 30 };
        for (int i = 0; i < 3; i++)
        {
            player.SetRolePoint(2, rows[i]);
            Send(2181);
        }
        // A creature met disappears at once and stops loading.
        Assert.False(wild[1].gameObject.activeSelf);
        Assert.Equal(LoadState.DoNotLoad, Ld("k16108").loadState);
        // The third shows the confirmation, which Play accepts; the companion then appears.
        Play(() => fightMan.gameObject.activeSelf);           // the third shows the confirmation
        Assert.All(wild, w => Assert.False(w.gameObject.activeSelf));
        // A short run lets the load data settle before it is read.
        Engine.Run(0.3f);
        NPCLoadData f = Ld("k16004"), d = Ld("k16005");
        Assert.Equal(new object[] { 2182, NPCBattleState.BattleAndSendMissionParam, LoadState.LoadAndActive, TaskSignType.ContinueM },
            new object[] { f.missionId, f.battleState, f.loadState, f.taskSignType });
        Assert.Equal(new object[] { 2182, NPCBattleState.DoNotBattle, TaskSignType.FinishM }, new object[] { d.missionId, d.battleState, d.taskSignType });
        Assert.Equal(3, M(2181).state);
        Assert.Equal(2, M(2182).state);
    }

    [Fact]
    public void M_92_1_CompanionComesAndGoesBack()
    {
        // The reload in the next line brings the companion back.
        Ld("k16004").loadState = LoadState.LoadAndActive;   // as M_91_3 leaves it, the area entered again
        TransferManager.Instance.Transfer(GameAreaType.FT_T1_H8_L7);
        NPCBase fightMan = Npc("k16004");
        player.SetRolePoint(205, 32);
        Send(2182);
        Play(() => M(2182).state == 3);
        // He walks from the player to (193,32), leaves, and is set to load for 2183 at (124,213)
        // in FT_T1_H1_L1.
        Assert.Equal(new[] { 193, 32 }, new[] { fightMan.tX, fightMan.tY });
        Assert.False(fightMan.gameObject.activeSelf);
        NPCLoadData f = Ld("k16004");
        Assert.Equal(new object[] { 2183, GameAreaType.FT_T1_H1_L1, 124, 213, true, TaskSignType.ContinueM },
            new object[] { f.missionId, f.areaType, f.x, f.y, f.usePositionSettings, f.taskSignType });
    }

    [Fact]
    public void M_92_2_CompanionBattleWon()
    {
        // Mission id set by hand, the area as the new game loads it.
        Ld("k16004").missionId = 2183;                      // as M_92_1 leaves it
        NPCBase fightMan = Npc("k16004");
        fightMan.AddTaskSign(TaskSignType.ContinueM);
        Team(1001, 60);
        Send(2183);
        Play(() => M(2183).state == 3, 60);
        Assert.Equal(TaskSignType.None, fightMan.taskSign);
        NPCLoadData c = Ld("k16006"), f = Ld("k16004");
        // The win sets up the next NPC for 2184 at (134,214) and ends the companion's battle.
        Assert.Equal(new object[] { 2184, GameAreaType.FT_T1, 134, 214, LoadState.LoadAndActive }, new object[] { c.missionId, c.areaType, c.x, c.y, c.loadState });
        Assert.Equal(new object[] { NPCBattleState.DoNotBattle, GameAreaType.FT_T1_H1_L1 }, new object[] { f.battleState, f.areaType });

        // After the end, tapping him gives his default line only: no fight and no mission line.
        string log = TapLog("k16004");                      // finished: it only talks
        Assert.Contains("k160041_1", log);
        Assert.DoesNotContain("[FightManager] entered", log);
        Assert.DoesNotContain("k21831", log);
    }

    [Fact]
    public void M_93_1_ChampionVisitsAndLeaves()
    {
        NPCBase champion = Npc("k16006");
        player.SetRolePoint(120, 125);
        Send(2184);
        Play(() => M(2184).state == 3);
        // The visitor stops at (126,120) and leaves. The player is not moved, and the next quests
        // are handed to k16111 and k15048.
        Assert.Equal(new[] { 126, 120, 120, 125 }, new[] { champion.tX, champion.tY, player.tX, player.tY });
        Assert.False(champion.gameObject.activeSelf);
        Assert.Equal(LoadState.DoNotLoad, Ld("k16006").loadState);
        Assert.Equal(new object[] { 2185, GameAreaType.PS_F4_A1, 30109, TaskSignType.AcceptS },
            new object[] { Ld("k16111").missionId, Ld("k16111").areaType, Ld("k15048").missionId, Ld("k15048").taskSignType });
        Assert.Equal(new[] { 3, 2, 2 }, new[] { M(1091).state, M(1092).state, M(2185).state });
    }

    [Fact]
    public void M_94_1_EliteWaterMeetsThePlayer()
    {
        Ld("k16111").loadState = LoadState.LoadAndActive;   // as M_93_1 leaves it
        NPCBase elite = Npc("k16111");
        player.SetRolePoint(47, 21);
        Send(2185);
        Play(() => M(2185).state == 3);
        // Both move (player to (49,20), elite to (57,17)) before the elite leaves for good.
        Assert.Equal(new[] { 49, 20, 57, 17 }, new[] { player.tX, player.tY, elite.tX, elite.tY });
        Assert.False(elite.gameObject.activeSelf);
        Assert.Equal(new object[] { LoadState.DoNotLoad, 2186, GameAreaType.Road_119_CAVE_1, 30109 },
            new object[] { Ld("k16111").loadState, Ld("k10003").missionId, Ld("k10003").areaType, Ld("k15048").missionId });
    }

    [Fact]
    public void M_95_1_AssistantLeaves_M_End_ChangesNothing()
    {
        Ld("k10003").loadState = LoadState.LoadAndActive;   // as M_94_1 leaves it
        NPCBase assistant = Npc("k10003");
        assistant.AddTaskSign(TaskSignType.ContinueM);
        player.SetRolePoint(31, 9);
        Send(2186);
        Play(() => M(2186).state == 3);
        // The assistant stops at (29,5) and leaves, and the player ends at (30,11) facing up; 2187
        // is then running.
        Assert.Equal(new[] { 30, 11, 29, 5 }, new[] { player.tX, player.tY, assistant.tX, assistant.tY });
        Assert.Equal(RoleDir.up, player.roleDir);
        Assert.False(assistant.gameObject.activeSelf);
        Assert.Equal(new object[] { LoadState.DoNotLoad, NPCBattleState.DoNotBattle, TaskSignType.None },
            new object[] { Ld("k10003").loadState, Ld("k10003").battleState, Ld("k10003").taskSignType });
        Assert.Equal(new[] { 2, 3 }, new[] { M(2187).state, M(1092).state });

        // Sending 2187 runs nothing for half a second: its state and the player's tile stay the
        // same.
        Send(2187);
        Engine.Run(0.5f);
        Assert.Equal(2, M(2187).state);
        Assert.Equal(new[] { 30, 11 }, new[] { player.tX, player.tY });
    }

    // A new game in the Main scene; the player taps the NPCs of the area.
    static GameData NewGameScene()
    {
        // Reset and reload in the constructor's save folder. The fields set by the constructor are
        // not refreshed, so these tests use the returned data.
        Engine.Reset();
        MainScene.Load();
        Engine.Frame();
        return DataManager.I.currData;
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so hidden NPCs cannot be tapped and read as
    /// null.
    /// </summary>
    static void Tap(string key) { UICamera.Notify(GameObject.Find(key), "OnClick", null); }

    [Fact]
    public void Meeting_TappingTheDoctorStartsTheFirstQuest()
    {
        GameData d = NewGameScene();
        // A new game starts in the doctor's room with the companion and the wild creatures loaded
        // but hidden.
        Assert.Equal(GameAreaType.FT_T1_H8_L7, TransferManager.Instance.currGameArea);
        string[] hidden = { "k16004", "k16107", "k16108", "k16109" };
        Assert.All(hidden, k => Assert.Null(GameObject.Find(k)));      // loaded hidden
        d.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(1001).RandomPokemon(60));
        Tap("k16005");
        Play(() => M(2180).state == 3, 60);
        Assert.All(hidden, k => Assert.NotNull(GameObject.Find(k)));   // 2180 showed them
        // Leaving and re-entering the room keeps the wild creatures shown, so 2180 changed their
        // load data too.
        TransferManager.Instance.Transfer(GameAreaType.FT_T1);
        TransferManager.Instance.Transfer(GameAreaType.FT_T1_H8_L7);
        Assert.All(new[] { "k16107", "k16108", "k16109" }, k => Assert.True(RoleManager.Instance.GetNPCByNameKey(k).gameObject.activeSelf));   // and after a reload
        Assert.Equal(2, M(2181).state);
        Assert.Equal(2181, d.GetTaskNPCLoadData("k16005").missionId);
    }

    [Fact]
    public void Meeting_WildCreatureBattlesThenSendsItsParamOnAWin()
    {
        GameData d = NewGameScene();
        // With no team, the doctor's battle is lost but the wild creatures still appear.
        Tap("k16005");                                      // the doctor's quest shows it; no team: lost
        Play(() => GameUIControl.Instance.controlAllowed, 60);
        Tap("k16107");                                      // no team: lost, nothing sent
        Assert.True(FightManager.Instance.isInFighting);
        Play(() => !FightManager.Instance.isInFighting);
        // A lost wild battle leaves mission 2181 at step 0.
        Assert.Equal(0, M(2181).step);

        d.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(1001).RandomPokemon(60));
        Tap("k16107");
        // A win counts step 1, and the creature stops loading and is gone from the scene.
        Play(() => M(2181).step == 1 && !FightManager.Instance.isInFighting);
        Assert.True(BattleMgr.Instance.win);
        Assert.Null(GameObject.Find("k16107"));
        Assert.Equal(LoadState.DoNotLoad, d.GetTaskNPCLoadData("k16107").loadState);
    }

    [Fact]
    public void Meeting_DailyFighterFoughtOnce()
    {
        GameData d = NewGameScene();
        TransferManager.Instance.Transfer(GameAreaType.NM_F2_A1);
        d.CapturePokemon(PokemonMgr.Instance.GetPokemonDataInDB(1001).RandomPokemon(60));
        Tap("k10102");
        Play(() => !FightManager.Instance.isInFighting);
        // After one fight the fighter's battle state stays Battling and its reward gives 2 of item
        // 1255.
        Assert.Equal(NPCBattleState.Battling, d.GetNPCLoadData("k10102", GameAreaType.NM_F2_A1).battleState);
        Assert.Equal(2, d.GetItemAmount(1255, false));

        // A second tap plays its default dialog and starts no battle.
        Tap("k10102");                                      // its default dialog, no battle
        Assert.False(FightManager.Instance.isInFighting);
    }
}
