/*
 * Exercises self-contained helpers one by one: save files written plain or with two 8-character
 * keys, AES round trips, byte packing, data tables and their lookups, version-dependent ids, save
 * upgrades through DataManager, area events and a few UI components. Each instance gets a fresh
 * engine and its own folder as persistentDataPath, so one test's saves can't be read by another.
 * version2 is cleared so that version-dependent ids start from their default set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Self-contained jobs (data tables, settings, saves, tools), each from its start.
public class FoundationTests
{
    readonly string dir;

    public FoundationTests()
    {
        Engine.Reset();
        // A new Guid for each instance keeps each test's files apart.
        dir = Path.Combine(Path.GetTempPath(), "FoundationTests_" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        GameSettings.Current.version2 = false;
    }

    [Fact]
    public void SaveOrLoad_PlainAndDes()
    {
        string path = Paths.savePath + "Save/User/Key.unity3d";
        SaveOrLoad.Save(path, new DeviceKey { deviceID = "d1", verification = true });
        Assert.True(SaveOrLoad.Load(path, false, out DeviceKey k));
        Assert.Equal("d1", k.deviceID);
        Assert.True(k.verification);
        // A missing file gives false rather than an exception.
        Assert.False(SaveOrLoad.Load(path + ".none", false, out k));

        // Save2 and Load2 take two 8-character strings; a different first string, or a null one,
        // makes loading fail.
        SaveOrLoad.Save2(path, new DeviceKey { deviceID = "d2" }, "abcdefgh", "12345678");
        Assert.True(SaveOrLoad.Load2(path, false, out k, "abcdefgh", "12345678"));
        Assert.Equal("d2", k.deviceID);
        Assert.False(SaveOrLoad.Load2(path, false, out k, "hgfedcba", "12345678"));
        Assert.False(SaveOrLoad.Load2(path, false, out k, null, "12345678"));
    }

    [Fact]
    public void AESUtils_RoundTripAndKeyFallback()
    {
        string key = MD5Hash.Get("secret");
        string text = new string('t', 1000);
        // A 1000-character text comes back whole with a key made by MD5Hash.Get.
        Assert.Equal(text, AESUtils.Decrypt(AESUtils.Encrypt(text, key), key));
        // No DeviceKey file: Decrypt(input) uses the device id's key, the one Encrypt(input) uses.
        Assert.Equal("save data", AESUtils.Decrypt(AESUtils.Encrypt("save data")));
        // Written with the phone's device-id key (the bridge answers no id): found by the fallback.
        string phone = AESUtils.Encrypt("from phone", MD5Hash.Get(""));
        Assert.Equal("from phone", AESUtils.Decrypt(phone));
    }

    [Fact]
    public void ByteTool_CombinAndPull()
    {
        // One format letter per value, read back in the same order: i as Int32, s and b through
        // the byte pull (the string as UTF-8), 4 as UInt32 and 8 as UInt64.
        byte[] arr = ByteTool.CombinData("is48b", 7, "hi", 5u, 9UL, new byte[] { 1, 2 });
        int pos = ByteTool.PullInt32FromByteArr(arr, 0, out int i);
        pos = ByteTool.PullBytesFromByteArr(arr, pos, out byte[] s);
        pos = ByteTool.PullUInt32FromByteArr(arr, pos, out uint u);
        pos = ByteTool.PullUInt64FromByteArr(arr, pos, out ulong l);
        pos = ByteTool.PullBytesFromByteArr(arr, pos, out byte[] b);
        Assert.Equal(new object[] { 7, "hi", 5u, 9UL }, new object[] { i, System.Text.Encoding.UTF8.GetString(s), u, l });
        Assert.Equal(new byte[] { 1, 2 }, b);
        Assert.Equal(arr.Length - 1, pos);
        // Fewer values than format letters gives null.
        Assert.Null(ByteTool.CombinData("is", 1));

        // A length beyond the array is refused (logged, no bytes, position 0).
        ByteTool.PushInt32ToByteArr(arr, 4, 100);
        Assert.Equal(0, ByteTool.PullBytesFromByteArr(arr, 4, out s));
        Assert.Null(s);
    }

    [Fact]
    public void BerDecodeException_MessageAndSerialization()
    {
        var e = new BerDecodeException("Bad length", 12);
        // The message adds the position in parentheses and ends with a newline.
        Assert.Equal("Bad length (Position 12)" + Environment.NewLine, e.Message);
        var f = new BinaryFormatter();
        var ms = new MemoryStream();
        // A BinaryFormatter round trip keeps both Position and the message.
        f.Serialize(ms, e);
        ms.Position = 0;
        var back = (BerDecodeException)f.Deserialize(ms);
        Assert.Equal(12, back.Position);
        Assert.Equal(e.Message, back.Message);
    }

    [Fact]
    public void PokemonAbility_StrugglingCapsAndIndexOrder()
    {
        var a = new PokemonAbility { health = 250, attack = 250 };
        a.AddStruggling(new PokemonAbility { health = 10, attack = 20, speed = 10 });
        // health stops at 255, attack takes the last 5 of the 510 budget, speed gets nothing.
        Assert.Equal(new[] { 255, 255, 0 }, new[] { a.health, a.attack, a.speed });
        Assert.Equal(0, a.CanAllowStrugglingPoints());
        // Index 5 writes speed, and index 6 reads 0.
        a.SetAbilityParam(5, 7);
        Assert.Equal(7, a.speed);
        Assert.Equal(255, a.GetAbilityParam(1));
        Assert.Equal(0, a.GetAbilityParam(6));
        // Scale halves each value and rounds it: 255 * 0.5 = 127.5 gives 128, and 7 * 0.5 = 3.5
        // gives 4.
        Assert.Equal(128, a.Scale(0.5f).health);
        Assert.Equal(4, a.Scale(0.5f).speed);
    }

    [Fact]
    public void ModifyRanks_AndUIInfo()
    {
        var m = new ModifyRanks { ATK = 2 };
        // ATK 2 plus -4 leaves -2, while SPE becomes 1 and DEX becomes 3.
        m.AddValue(new ModifyRanks { ATK = -4, SPE = 1, DEX = 3 });
        var c = m.Clone();
        c.SubValue(new ModifyRanks { SPE = 1 });
        // GetAbnAnims keeps only each rank's sign, so -2 reads -1 and 3 reads 1; the icons name
        // ATK and SPE but not DEX.
        Assert.Equal(new[] { -1, 0, 0, 0, 1, 1, 0 }, m.GetAbnAnims());
        Assert.Equal(new List<string> { "atk_down", "spe_up" }, m.GetIcons());
        // The clone is separate: SubValue on it leaves m's SPE at 1, as the icons above show.
        Assert.Equal(0, c.SPE);
        // ResetModifyRanks with 0 puts ATK back from -2 to 0.
        ModifyRanks.ResetModifyRanks(m, 0);
        Assert.Equal(0, m.ATK);

        var info = new UIInfo { oldLevel = 3, newLevel = 4, oldExp = 90, curExp = 10, expMax = 40 };
        // A higher new level counts as a level-up, and ExpRate is curExp over expMax: 10 / 40 =
        // 0.25.
        Assert.True(info.ExpUped());
        Assert.Equal(0.25f, info.ExpRate());
        info.newLevel = 3;
        Assert.False(info.ExpUped());
    }

    [Fact]
    public void SkillData_TimesFromSkillData()
    {
        var s = new SkillData { hashId = 1001, times = 5 };
        int max = SkillDataMgr.Instance.GetData(1001).times;
        Assert.Equal(max, s.MaxTimes());
        // ChangTimes(-9) from 5 stops at 0, and SetTimes above the maximum stops at the maximum.
        Assert.Equal(0, s.ChangTimes(-9));
        Assert.Equal(max, s.SetTimes(max + 3));
        Assert.True(s.IsMaxTimes());
        s.times = 1;
        s.ResetTimes();
        Assert.Equal(max + "/" + max, s.ToString());
    }

    [Fact]
    public void PokemonAreaSettings_Rules()
    {
        var p = new PokemonAreaSettings
        {
            aiSettings = new List<int> { 1, 2, 3, 9 },
            areaTypes = new List<int> { 1, 1, 2, 5 },
            aiSettingsWeight = new List<int> { 10, 20, 30, 40 },
            dateOfEmergence = new List<int> { 3 },
            runawayProbability = new List<float> { 0.2f, 0.1f },
            elveCharacteristic = new List<RareElfImmuneState> { RareElfImmuneState.ImmuneSleep, RareElfImmuneState.ImmuneBurn },
        };
        // Area type 5 sits at the last index, where the ai setting is 9 and the weight is 40; area
        // type 1 gives -1.
        Assert.Equal(9, p.GetRareElvPkmId(5));
        Assert.Equal(-1, p.GetRareElvPkmId(1));
        Assert.Equal(5, p.GetFightSceneType());
        Assert.Equal(40f, p.GetRareElvesAppearProbability());
        Assert.Equal(3, p.GetAssetsWeek());
        Assert.Equal(0.4f, p.ElvesRunWayRate(3));
        // SetImmune maps each characteristic, in order, to its abnormal state.
        List<AbnormalState> immune = p.SetImmune();
        Assert.Equal(new List<AbnormalState> { AbnormalState.Sleep, AbnormalState.Burn }, immune);
        // Area type 2 gives 3, the ai setting at its index; a type not in the list gives -1.
        Assert.Equal(3, p.GetPokemonAIId(2));
        Assert.Equal(-1, p.GetPokemonAIId(7));
        // Weighted among the area's two (10 and 20): both come up.
        var seen = new HashSet<int>();
        // A fixed seed makes the 40 weighted picks repeat.
        UnityEngine.Random.InitState(5);
        for (int n = 0; n < 40; n++) seen.Add(p.GetPokemonAIId(1));
        Assert.Equal(new HashSet<int> { 1, 2 }, seen);
        Assert.Equal(12, p.GetMaxLvInArea());

        // GetStampTime writes the weekday into MapManager.Instance.date, so a MapManager is made
        // first.
        new GameObject("Map").AddComponent<MapManager>();
        // 2026-12-16 (a Wednesday) 12:00 UTC in milliseconds, after the server's two characters.
        p.GetStampTime("xx" + new DateTimeOffset(2026, 12, 16, 12, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds());
        Assert.Equal(3, MapManager.Instance.date);
        // 2001-03-01, a Thursday: the formula's sum is negative there.
        p.GetStampTime("xx" + new DateTimeOffset(2001, 3, 1, 12, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds());
        Assert.Equal(4, MapManager.Instance.date);
        // 2000-01-01, a Saturday: January counts as the 13th month of 1999.
        p.GetStampTime("xx" + new DateTimeOffset(2000, 1, 1, 12, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds());
        Assert.Equal(6, MapManager.Instance.date);

        // A single runaway value is the rate; none is 0.
        p.runawayProbability = new List<float> { 0.3f };
        Assert.Equal(0.3f, p.ElvesRunWayRate(3));
        p.runawayProbability.Clear();
        Assert.Equal(0f, p.ElvesRunWayRate(3));
        // Immunities come from the current characteristics alone; the earlier list stays as it was.
        p.elveCharacteristic = new List<RareElfImmuneState> { RareElfImmuneState.ImmuneFrozen };
        Assert.Equal(new List<AbnormalState> { AbnormalState.Frozen }, p.SetImmune());
        Assert.Equal(2, immune.Count);
    }

    [Fact]
    public void Tables_RandomName_PlayerNode_Keys()
    {
        // Skill effect names map to an element and a sound; names not in the table give None and
        // 0.
        Assert.Equal(BattleProp.Wood, SkillTypeData.GetSkilTypeData("skillfx1025"));
        Assert.Equal(BattleProp.None, SkillTypeData.GetSkilTypeData("skillfx9999"));
        Assert.Equal(BattleSound.WaterXL, SkillTypeData.HasSJ2XL("skillfx1047"));
        Assert.Equal((BattleSound)0, SkillTypeData.HasSJ2XL("skillfx9999"));

        Assert.Equal(new[] { 10070, 10178, 10128 }, new[] { CeleMonCahllange.WaterId, CeleMonCahllange.WrestleId, CeleMonCahllange.TimeSpaceId });
        // version2 swaps the water id while the other two ids stay the same.
        GameSettings.Current.version2 = true;
        Assert.Equal(new[] { 10156, 10178, 10128 }, new[] { CeleMonCahllange.WaterId, CeleMonCahllange.WrestleId, CeleMonCahllange.TimeSpaceId });

        var rn = new GameObject("Names").AddComponent<RandomName>();
        rn.NameType1.Add("A"); rn.NameType2.Add("b"); rn.NameType3.Add("c");
        // Type 0 joins the first and second lists, type 1 joins the first and third, and type 2
        // uses the first alone; with one name per list, the picks are fixed.
        Assert.Equal(new[] { "Ab", "Ac", "A" }, new[] { rn.GetRandomName(0), rn.GetRandomName(1), rn.GetRandomName(2) });

        // Copy takes every field from the other node, including its NetworkPlayer id.
        var node = new PlayerNode(Network.player, 0, false, 0, 0, "", 0);
        NetworkPlayer peer = Network.SimulateConnect();
        node.Copy(new PlayerNode(peer, 2, true, 4, 3, "nick", 1));
        Assert.True(node.id == peer);
        Assert.Equal("2 True 4 3 nick 1", $"{node.state} {node.left} {node.icon} {node.pkmNum} {node.nick} {node.get5014}");

        // Traditional Chinese maps to zh, and English maps to en.
        Application.systemLanguage = SystemLanguage.ChineseTraditional;
        Assert.Equal("zh", initClient.GetInstance().GetClientLanguage());
        Application.systemLanguage = SystemLanguage.English;
        Assert.Equal("en", initClient.GetInstance().GetClientLanguage());
        // init stores the MD5 of the device's unique id as device_key.
        GlobeKEY.GetInstance.init();
        Assert.Equal(MD5Hash.Get(SystemInfo.deviceUniqueIdentifier), GlobeKEY.GetInstance.device_key);
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Hash.Get("abc"));
    }

    [Fact]
    public void DataManager_SaveLoadsBack_AndOlderSaveIsUpgraded()
    {
        var dm = new GameObject("Data").AddComponent<DataManager>();
        // A new DataManager in an empty folder starts fresh data, which already has the task NPC
        // k16111.
        Assert.NotNull(dm.currData.GetTaskNPCLoadData("k16111"));
        dm.currData.ChangeGold(500);
        dm.currData.missions.Add(new MissionData { hashId = 1091, state = 3 });
        dm.currData.missions.Add(new MissionData { hashId = 1062, state = 3 });
        dm.currData.missions.Add(new MissionData { hashId = 2165 });
        dm.currData.missions.Add(new MissionData { hashId = 3031 });  // after 2165: repaired too
        dm.currData.version = "2.1.0";   // as an older build wrote it
        dm.currData.nami_cd = null;
        dm.currData.GetNPCLoadData("k10098", GameAreaType.NM_F1_A1).loadState = LoadState.LoadAndActive;
        bool failed = false;
        // Written straight to SaveFile, so the next DataManager loads it when it starts.
        SaveOrLoad.Save(DataManager.SaveFile, dm.currData);

        // An engine reset and a new DataManager act as a restart; loading the older version runs
        // the upgrade checked below.
        Engine.Reset();
        dm = new GameObject("Data").AddComponent<DataManager>();
        Assert.Equal(500, dm.currData.GetGold());
        NPCLoadData tl = dm.currData.GetTaskNPCLoadData("k16111");
        Assert.Equal(new object[] { LoadState.LoadAndActive, 2185 }, new object[] { tl.loadState, tl.missionId });
        Assert.Equal(LoadState.DoNotLoad, dm.currData.GetNPCLoadData("k12136", GameAreaType.PS_F4_A1).loadState);
        // The NPC saved as LoadAndActive comes back as LoadAndInactive, and nami_cd's null comes
        // back as an empty string.
        Assert.Equal(LoadState.LoadAndInactive, dm.currData.GetNPCLoadData("k10098", GameAreaType.NM_F1_A1).loadState);
        Assert.Equal(string.Empty, dm.currData.nami_cd);
        Assert.Equal((int)Mission.State.PickUped, MissionManager.Instance.GetMission(2185).state);
        Assert.All(dm.currData.missions.FindAll(m => m.hashId == 2165 || m.hashId == 3031), m => Assert.Equal(1, m.state));
        Assert.Equal(30107, dm.currData.GetTaskNPCLoadData("k12005").missionId);
        NPCLoadData gl = dm.currData.GetTaskNPCLoadData("k14043");
        Assert.Equal(new object[] { 30105, TaskSignType.AcceptS }, new object[] { gl.missionId, gl.taskSignType });
        Assert.Equal((int)Mission.State.UnLocked, MissionManager.Instance.GetMission(30105).state);
        // The upgraded data carries the current GameVersion.
        Assert.Equal(DataManager.GameVersion, dm.currData.version);

        dm.currData.ChangeGold(1);
        // TrySaveGameData calls its argument on failure; failed stays false here.
        dm.TrySaveGameData(() => failed = true);
        Assert.False(failed);
        // A restart: the queued repairs of 1092 and 30107 (never loaded) were saved too.
        Engine.Reset();
        dm = new GameObject("Data").AddComponent<DataManager>();
        Assert.Equal(501, dm.currData.GetGold());
        Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { 2185, 1092, 30107, 30105 }.Select(id => MissionManager.Instance.GetMission(id).state));
    }

    [Fact]
    public void AreaEventMgr_FirstMatchingHandlerElseThePlainCallback()
    {
        var log = new List<string>();
        // Handlers are checked in the order they were added, and only the first whose condition
        // matches runs; it gets the arrive callback to call. With no match, OnChange calls the
        // callback itself.
        AreaEventMgr.Add((from, to) => from == -7, arrive => { log.Add("event"); arrive(); });
        AreaEventMgr.Add((from, to) => from == -7, arrive => log.Add("second"));
        AreaEventMgr.OnChange((GameAreaType)(-7), GameAreaType.PS_F4_A1, () => log.Add("arrived"));
        AreaEventMgr.OnChange((GameAreaType)(-6), GameAreaType.PS_F4_A1, () => log.Add("plain"));
        Assert.Equal(new[] { "event", "arrived", "plain" }, log);

        var cave = new List<int> { 100, 105 };
        var town = new List<int> { 80 };
        // HasEvent is true for a move from an area in the third list into one in the fourth; the
        // reverse is false.
        Assert.True(AreaEventMgr.HasEvent(100, 80, cave, town));
        Assert.False(AreaEventMgr.HasEvent(80, 100, cave, town));
        Assert.False(AreaEventMgr.HasEvent(100, 105, cave, cave));   // a move inside the group
    }

    [Fact]
    public void Assets_LoadedThroughResources()
    {
        var audio = Resources.Load<AudioDataManager>("TestAssets/AudioDataManager");
        // The index for an area type reads both its music name and its sound name.
        int i = audio.GetIndexOfBgmAreaData(GameAreaType.PS_F4_A1);
        Assert.Equal(new[] { "bgm_town", "snd_town" }, new[] { audio.GetBgmAreaName(i), audio.GetSoundName(i) });

        var exchange = Resources.Load<ST_ExchangeDataMgr>("TestAssets/ST_ExchangeDataMgr");
        exchange.GetExchange(2).amount = 0;     // a copy: the table keeps its amount
        Assert.Equal(new[] { 502, 5 }, new[] { exchange.GetExchange(2).exchangeId, exchange.GetExchange(2).amount });
        // An id not in the table gives null.
        Assert.Null(exchange.GetExchange(9));
        Assert.Equal(2, exchange.GetExchangeList().Count);
        Assert.Equal(30, Resources.Load<ExchangeScript>("TestAssets/ExchangeScript").GetData()[0].NeedItemID);
        Assert.Equal(2, Resources.Load<FightClubScriptMgr>("TestAssets/FightClubScriptMgr").GetData().Count);

        // GameDataInfo copies the index, file name, date and area into its fields, and GetAreaName
        // gives the enum's name.
        var info = GameDataInfo.CreateInstance(new GameData { fileName = "save1", date = "2026/12/13", areaType = GameAreaType.NM_F1_A1 }, 3);
        Assert.Equal("3 save1 2026/12/13 NM_F1_A1", $"{info._index} {info._name} {info._date} {info.GetAreaName()}");
    }

    [Fact]
    public void UIComponents_RenderQueue_TimeSpaceLayer_ClickSound()
    {
        var fx = new GameObject("fx");
        fx.AddComponent<UIParticle3D>();    // brings its ParticleSystem (with its renderer) and UITexture
        Material mat = fx.GetComponent<ParticleSystemRenderer>().material;
        Engine.Run(0.2f);
        Assert.Equal(2000, mat.renderQueue);    // nothing to draw yet: no draw call
        // Once the UITexture has a texture, one frame sets the particle material's queue to 3000.
        fx.GetComponent<UITexture>().mainTexture = new Texture2D(1, 1);
        Engine.Frame();
        Assert.Equal(3000, mat.renderQueue);

        GameObject layer = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("TestAssets/UITimeSpaceLayer"));
        // Panel 0 hides the layer; panel 2 shows it with label k5042.
        UITimeSpaceLayer.Instance.UpdatePanel(0);
        Assert.False(layer.activeSelf);
        UITimeSpaceLayer.Instance.UpdatePanel(2);
        Assert.True(layer.activeSelf);
        Assert.Equal("k5042", layer.transform.Find("Label").GetComponent<UILabel>().text);

        var logs = new List<string>();
        // The log callback records each message so that the click sound's log line can be found.
        Application.LogCallback onLog = (c, s, t) => logs.Add(c);
        Application.logMessageReceived += onLog;
        var btn = new GameObject("Btn");
        btn.AddComponent<UIAudio>();
        btn.AddComponent<BoxCollider>();
        // Notify sends OnClick to the button as UICamera would on a click, and UIAudio logs the
        // play.
        UICamera.Notify(btn, "OnClick", null);
        Application.logMessageReceived -= onLog;
        Assert.Contains("[Audio] ClickPlay Click", logs);
    }
}
