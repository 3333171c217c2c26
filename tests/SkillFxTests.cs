using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Skill effects (FxAnim_*) playing on the player loop when their skill is used in a battle, and
// the stat-boost effects RoleBfx puts on the player.
public class SkillFxTests
{
    public SkillFxTests()
    {
        Engine.Reset();
    }

    // Uses the skill and notes, frame by frame, each step as it first shows: the charge (XL),
    // projectile (DD) and hit (SJ) particles, the user's attack run (ATK), each hit on the target
    // (HIT), the effect going away (FIN) and the damage (DMG).
    static string Play(int skill)
    {
        BattleMgr.Instance.StartBattle(BattleMode.Wild, new List<PokemonData> { BattleTests.Pd(10001, 50, skill) },
            new List<PokemonData> { BattleTests.Pd(10002, 50, 1030) }, PlayerMode.AI, null);
        BattlePkm user = BattlePkm.GetAllPkms(true)[0], target = BattlePkm.GetAllPkms(false)[0];
        List<string> steps = new List<string>();
        void Note(string s, bool now) { if (now && !steps.Contains(s)) steps.Add(s); }
        SkillFxAnim fx = null;
        int hits = 0;
        Assert.True(BattleMgr.Instance.UseSkill(0));
        for (bool running = true; running;)
        {
            Engine.Frame();
            running = BattleMgr.Instance.roundRunning;
            GameObject go = GameObject.Find("skillfx" + skill);
            fx = go != null ? go.GetComponent<SkillFxAnim>() : fx;
            if (ReferenceEquals(fx, null)) continue;
            Note("XL", fx.psXL.isPlaying);
            Note("ATK", user.GetControl().attacking);
            Note("DD", fx.psDD.isPlaying);
            Note("SJ", fx.psSJ.isPlaying);
            for (; hits < target.GetControl().hitTimes; hits++) steps.Add("HIT");
            Note("FIN", go == null);
            Note("DMG", target.health < target.maxHealth);
        }
        return string.Join(",", steps);
    }

    [Fact]
    public void EachFxAnim_PlaysItsSequence_ThenTheDamageLands()
    {
        Assert.Equal("ATK,SJ,HIT,FIN,DMG", Play(1001));              // FxAnim_S
        Assert.Equal("SJ,HIT,FIN", Play(1048));                      // FxAnim_S, no attack run
        Assert.Equal("XL,FIN", Play(1070));                          // FxAnim_X
        Assert.Equal("XL,ATK,DD,HIT,HIT,FIN,DMG", Play(1047));       // FxAnim_XD
        Assert.Equal("XL,ATK,SJ,HIT,HIT,FIN,DMG", Play(1002));       // FxAnim_XS
        Assert.Equal("XL,ATK,DD,SJ,HIT,HIT,HIT,FIN,DMG", Play(1090)); // FxAnim_XDS
        Assert.True(BattleMgr.Instance.battling);
        Assert.Equal(1, BattleMgr.Instance.round);
    }

    [Fact]
    public void RoleFX_PutsOneEffectPerSlotOnThePlayer_EndFbxClearsSpentSlots()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "SkillFxTests");
        GameData gd = new GameObject("DataManager").AddComponent<DataManager>().currData;
        GameObject player = new GameObject("Player");
        player.AddComponent<PlayerControl>();
        RoleBfx bfx = new GameObject("RoleBfx").AddComponent<RoleBfx>();
        RankTypeCount[] all = { RankTypeCount.SmallAtkSatk, RankTypeCount.BigAtkSatk, RankTypeCount.SmallDefSdef,
            RankTypeCount.BigDefSdef, RankTypeCount.SmallExp, RankTypeCount.BigExp };
        foreach (RankTypeCount r in all)
        {
            bfx.RoleFX(r);
            Engine.Frame();
        }
        Assert.Equal(new[] { "3604", "3606", "3608" }, new[] { bfx.AtkSatk, bfx.DefSdef, bfx.exp }.Select(g => g.name.Substring(0, 4)));
        Assert.Equal(3, player.GetComponentsInChildren<Transform>(true).Count(t => t.parent == player.transform));
        Assert.Null(MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3604"));

        gd.Yatk = RankTypeCount.BigAtkSatk;
        gd.Yexp = RankTypeCount.SmallExp;
        gd.listRTC = new List<RankTypeCount> { gd.Yatk, gd.Yexp };
        gd.atkItemCount = 0;
        gd.defItemCount = 2;
        gd.expCount = -1;
        bfx.endFbx();
        Engine.Frame();
        Assert.Empty(gd.listRTC);
        Assert.Equal(RankTypeCount.Reset, gd.Yatk);
        Assert.True(bfx.AtkSatk == null && bfx.exp == null && bfx.DefSdef != null);
    }
}
