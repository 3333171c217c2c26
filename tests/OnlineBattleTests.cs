using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Online battles: the server's rules run on LBattlePkm under LBattleMgr's calls (each Buff_*'s L*
// path), and RPCInBattle's RPCs reach the peers' shown battle (BattleMsg, BattlePkm, BattlePlayer).
// Skill ids are those of Resources/Data/SkillData.json (1030 does nothing, 1001 is a plain hit).
// Left player 1 has 1001 (health 120, speed 55); right player 2 has 10003 (the same numbers; the
// left acts first on the tie). A plain hit 1001 between them deals 19.
public class OnlineBattleTests : System.IDisposable
{
    // The RPC stand-in logs a peer's failure instead of throwing: no test may leave one.
    static List<string> errs = new List<string>();
    static OnlineBattleTests() { Application.logMessageReceived += (c, st, t) => { if (t != LogType.Log) errs.Add(t + c); }; }
    public void Dispose() { Assert.Empty(errs); }

    public OnlineBattleTests()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        RoomMgr.left = true;
        errs.Clear();
    }

    static LBattleMgr M { get { return LBattleMgr.Instance; } }
    static LBattlePkm L { get { return M.GetPkmInTeam(1, true, 0); } }
    static LBattlePkm R { get { return M.GetPkmInTeam(2, false, 0); } }
    static int Hp(LBattlePkm p) { return (int)p.health; }
    // The peers' shown creature of that side and slot.
    static BattlePkm Shown(bool left, int i) { return BattlePkm.GetPkmInTeam(0, left, i); }
    static bool Logged(string text) { return BattleMsg.msgs.Any(m => m.Contains(text)); }

    static PokemonData Pd(int id, IEnumerable<int> skills)
    {
        return BattleTests.Pd(id, 50, skills.ToArray());
    }

    // Left skills: the given ones, then 1030 (the last index). Right skills: 1030, 1001, then the
    // given ones. The peers' shown battle and the server's battle start from the same creatures,
    // the local player's (RoomMgr.left) on the shown left.
    static void Start(int[] skills, int leftId = 1001, int rightId = 10003, int rightCount = 1)
    {
        List<PokemonData> ours = new List<PokemonData> { Pd(leftId, skills.Concat(new[] { 1030 })) };
        List<PokemonData> foes = new List<PokemonData>();
        for (int i = 0; i < rightCount; i++)
            foes.Add(Pd(rightId, new[] { 1030, 1001 }.Concat(skills)));
        BattleMgr.Instance.StartBattle(BattleMode.Story, RoomMgr.left ? ours : foes, RoomMgr.left ? foes : ours, PlayerMode.NPC, null);
        M.StartBattle(1, ours, 2, foes);
    }

    static void Start(int skill, int leftId = 1001, int rightId = 10003, int rightCount = 1)
    {
        Start(new[] { skill }, leftId, rightId, rightCount);
    }

    // One round: the left uses its skill at index a (-1: 1030), the right its skill at index b.
    static void Round(int a = -1, int b = 0)
    {
        Assert.True(M.UseSkill(1, a < 0 ? L.skills.Count - 1 : a));
        Assert.True(M.UseSkill(2, b));
    }

    [Fact]
    public void AbnormalAndCantLeaveBattle_BurnsAndLocksTheTarget()
    {
        Start(1003, rightCount: 2);
        Round(0);
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
        Assert.False(R.switchAble);
        Assert.False(Shown(false, 0).switchAble);
        Assert.False(M.Switch(2, 1));
        Round(0); // LRefresh: the lock starts again
        Assert.False(R.switchAble);
        Round();
        Assert.True(R.switchAble);
        Assert.True(Shown(false, 0).switchAble);
    }

    [Fact]
    public void AddPower_SetsTheSideScaleAndTellsThePeers()
    {
        Start(1048);
        Round(0);
        Assert.Equal(1.5f, DmgScale.Get((int)BattleProp.Water, true));
        Assert.Contains("k5043", BattleMsg.msgs);
    }

    [Fact]
    public void AtkUp_RaisesDefenceScaleAfterARoundThenResets()
    {
        Start(1004);
        Round(0);
        Assert.Equal(1, L.GetModifyRanks().DEF);
        Assert.Equal(1.5f, L.defScale);
        Round();
        Assert.Equal(1f, L.defScale);
    }

    [Fact]
    public void Block_CutsTheTargetsAttackScaleThenResetsToOne()
    {
        Start(1005);
        Round(0);
        Assert.Equal(-1, R.GetModifyRanks().ATK);
        Assert.Equal(0.3f, R.AtkScale);
        Round();
        Assert.Equal(1f, R.AtkScale);

        // The user (the faster 10001) falls in the round it blocks: neither side cuts the attack.
        Start(new[] { 1001, 1005 }, rightId: 10001, rightCount: 2);
        for (int i = 0; i < 6; i++)
            Round(0, 0);
        Round(0, 3);
        Assert.True(R.deaded);
        Assert.Equal(1f, L.AtkScale);
        Assert.Equal(1f, Shown(true, 0).atkscale);
    }

    [Fact]
    public void BothDamAndabnormal_UserPaysAFifthAndBothArePoisoned()
    {
        Start(1006);
        Round(0);
        // 28 damage; the user pays a fifth, floored (6), as on the shown side; poison takes 15 at round end.
        Assert.Equal(120 - 28 - 15, Hp(R));
        Assert.Equal(120 - 6 - 15, Hp(L));
        Assert.Equal(99, (int)Shown(true, 0).health);
        Assert.Equal(AbnormalState.Poisoning, L.abnormalState);
        Assert.Equal(AbnormalState.Poisoning, R.abnormalState);
    }

    [Fact]
    public void BuffAndAbnormal_ParalysesAndSlowsTheTarget()
    {
        Start(1007);
        Round(0, 1);
        Assert.Equal(AbnormalState.Palsy, R.abnormalState);
        Assert.Equal(-1, R.GetModifyRanks().SPE);
        Assert.Equal(120, Hp(L)); // paralysed: its hit never came
    }

    [Fact]
    public void CantLeaveBattle_LocksUntilTheRefreshedBuffEnds()
    {
        Start(1008, rightCount: 2);
        Round(0);
        Assert.False(M.Switch(2, 1));
        Round(0); // LRefresh: back to 3 rounds
        Round();
        Assert.False(R.switchAble);
        Round();
        Assert.True(R.switchAble);
        Assert.True(M.Switch(2, 1));
    }

    [Fact]
    public void ChangeGround_BurnsTheFieldAtRoundEnd()
    {
        Start(1010);
        Round(0);
        Assert.Equal(AbnormalState.Burn, L.abnormalState);
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
        Assert.Equal(1, Buff_BattleGroundMgr.Instance.groundRounds);
    }

    [Fact]
    public void ChangeSkillAttr_ChangesTypesOnThePeersAndRewritesARunningOverride()
    {
        Start(new[] { 1011, 1012 });
        Round(1); // 1012: every skill of the target turns Water for 2 rounds
        // The peers' shown creature holds the same running override (the list's first).
        Dictionary<int, BattleProp> shownOverride = new Dictionary<int, BattleProp>();
        Shown(false, 0).changeSkillAttrBuffList.Add(shownOverride);
        Round(0); // 1011: None skills turn Fire, the override's saved types too
        Assert.Equal(BattleProp.Fire, Shown(false, 0).changgeSkillAttr[1001]);
        Assert.Equal(BattleProp.Fire, shownOverride[1001]); // the 2nd key, sent with its list index 0
        // The override ended this round and put back its (rewritten) types.
        Assert.Equal(BattleProp.Fire, R.changgeSkillAttr[1030]);
        Assert.Empty(R.changeSkillAttrBuffList);
    }

    [Fact]
    public void ChangeSkillAttrLimitRound_TurnsEverySkillThenRestores()
    {
        Start(1012);
        Round(0);
        Assert.Equal(BattleProp.Water, R.changgeSkillAttr[1030]);
        Assert.Single(R.changeSkillAttrBuffList);
        Round();
        Assert.Equal(BattleProp.Wood, R.changgeSkillAttr[1030]);
        Assert.Equal(BattleProp.None, R.changgeSkillAttr[1001]);
    }

    [Fact]
    public void ClearModifyRanks_ClearsDropsKeepsRises()
    {
        Start(1013);
        L.GetModifyRanks().ATK = -2;
        L.GetModifyRanks().DEF = 1;
        Round(0);
        Assert.Equal(0, L.GetModifyRanks().ATK);
        Assert.Equal(1, L.GetModifyRanks().DEF);
    }

    [Fact]
    public void ClearModifyRanksAndAddHp_ClearsDropsAndHealsAQuarter()
    {
        Start(1014);
        L.GetModifyRanks().ATK = -2;
        L.SetHealth(50);
        Round(0);
        Assert.Equal(0, L.GetModifyRanks().ATK);
        Assert.Equal(80, Hp(L));
        Assert.Equal(80, (int)Shown(true, 0).health);
    }

    [Fact]
    public void ContinueAddPowerDonMove_ForcesTheSkillOnThePeersWithGrowingPower()
    {
        Start(1015);
        Round(0);
        Assert.Equal(105, Hp(R)); // power 30: 15
        BattlePlayer shown = BattleMgr.Instance.GetPlayer(true, 0);
        Assert.Equal(1015, shown.forceSkillId);
        Assert.Equal(2, shown.forceRounds);
        Round(); // forced: 1015 again, power 30 + 10
        Assert.Equal(86, Hp(R));
    }

    [Fact]
    public void RightPlayer_SeesEachChangeOnItsOwnSide()
    {
        RoomMgr.left = false;
        Start(1015);
        Round(0);
        Round();
        Assert.Equal(86, (int)Shown(true, 0).health);
        Assert.Equal(120, (int)Shown(false, 0).health);
        Assert.Equal(1015, BattleMgr.Instance.GetPlayer(false, 0).forceSkillId);
    }

    [Fact]
    public void ContinueToAttack_TakesTheRecordedDamageAgainNextTick()
    {
        Start(1016);
        Round(0);
        Assert.Equal(120 - 19 - 19, Hp(R));
        Assert.True(Logged("k5049"));
        // The record is capped at the health the hit left (6), not the 19 dealt: the foe heals 30 before the tick.
        Start(new[] { 1016, 1014 });
        R.SetHealth(25);
        Round(0, 3);
        Assert.Equal(25 - 19 + 30 - 6, Hp(R));
    }

    [Fact]
    public void DmgFailureAndRises_ImmuneForTheRoundAndHeals()
    {
        Start(1017);
        L.SetHealth(50);
        Round(0, 1);
        Assert.Equal(80, Hp(L));
        Assert.Equal(1, L.SkillCount);
        Assert.False(L.invincibility);
    }

    [Fact]
    public void DontMoveReturnDam_StoresHitsThenPaysDoubleToTheFoe()
    {
        Start(1018);
        Round(0, 1);
        Assert.False(L.actionAble);
        Assert.False(Shown(true, 0).actionAble);
        Round();
        Assert.True(L.actionAble);
        Assert.Equal(120 - 38, Hp(R));
        Assert.True(Logged("k900017"));
    }

    [Fact]
    public void FailureToUse_CountsAtOnceAndIsInvincibleNextRound()
    {
        Start(1019);
        Round(0);
        Assert.Equal(1, L.SmallSkillCount);
        Assert.True(L.invincibility);
        Round(-1, 1);
        Assert.Equal(120, Hp(L));
        Assert.False(L.invincibility);
    }

    // Left starts at 40 health; one round of the skill.
    [Theory]
    [InlineData(1020, 80, 80)]   // Same: both get the average
    [InlineData(1021, 40, 40)]   // ReduceToSame
    [InlineData(1022, 100, 120)] // GetSelfHalfHp: half of max
    [InlineData(1023, 48, 120)]  // GetSelfHpForTenTurn: 120 * 0.0625 rounded
    [InlineData(1024, 41, 101)]  // AttackAndGetHp: half the round's last hit (the foe's 1030: 0), at least 1
    [InlineData(1118, 20, 100)]  // PerishTogether: both lose half the user's health
    public void ForCountHp_EachWay(int skill, int left, int right)
    {
        Start(skill);
        L.SetHealth(40);
        Round(0);
        Assert.Equal(left, Hp(L));
        Assert.Equal(right, Hp(R));
        Assert.Equal(right, (int)Shown(false, 0).health);
    }

    [Fact]
    public void ForCountHp_AttackAndGetHpHealsHalfTheServersLastHit()
    {
        Start(1024);
        L.SetHealth(40);
        Round(0, 1); // the foe's 19 is the round's last hit: 10 comes back
        Assert.Equal(40 - 19 + 10, Hp(L));
    }

    [Fact]
    public void ForCountHp_HealsEachTickAndTellsThePeersWhichSide()
    {
        Start(1023);
        L.SetHealth(40);
        Round(0);
        Round();
        Assert.Equal(56, Hp(L));
        Assert.True(Logged("L k5047"));
    }

    [Fact]
    public void ForceSwitchPkm_SwitchesTheSlowerTargetOnServerAndPeers()
    {
        Start(1119, rightCount: 2);
        Round(0);
        Assert.Equal(1, M.GetPkmsInTeam2(false)[0].inBagIndex);
        Assert.True(Shown(false, 0).inBag);
        Assert.False(Shown(false, 1).inBag);
        Assert.Equal(1, SkillMissHitDeal.Instance.skillUseNum);
    }

    [Fact]
    public void GetHpForEveryTurn_DrainsButLeavesOneHealth()
    {
        Start(1025);
        L.SetHealth(50);
        R.SetHealth(10);
        Round(0);
        Round();
        Assert.Equal(1, Hp(R));
        Assert.Equal(59, Hp(L));
    }

    [Fact]
    public void GetHpForEveryTurn_1025FailsOnAFightingTarget()
    {
        Start(1025, rightId: 10002);
        Round(0);
        Assert.True(Logged("k5048"));
        Assert.Equal(140, Hp(R));
    }

    [Fact]
    public void HPShield_ShieldsATenthOfEachHit()
    {
        Start(1120);
        Round(0, 1);
        Assert.Equal(101, Hp(L));
        Assert.Equal(2, L.hpShield);
        Round(-1, 1);
        Assert.Equal(101 - 17, Hp(L));
    }

    [Fact]
    public void KeeponBuff_ForcesTheSkillThenConfuses()
    {
        Start(1121);
        Round(0);
        BattlePlayer shown = BattleMgr.Instance.GetPlayer(true, 0);
        Assert.Equal(1121, shown.forceSkillId);
        Assert.InRange(shown.forceRounds, 1, 2);
        Round();
        Round();
        Assert.Equal(AbnormalState.Chaos, L.abnormalState);
    }

    [Fact]
    public void ModifyFilterAttr_OnlyTheMatchingTypeRises()
    {
        Start(1027, leftId: 1002);
        Round(0, 2);
        Assert.Equal(2, L.GetModifyRanks().ATK);
        Assert.Equal(0, R.GetModifyRanks().ATK);
    }

    [Fact]
    public void RanksModifier_LowersTheTarget()
    {
        Start(1122);
        Round(0);
        Assert.Equal(-2, R.GetModifyRanks().ATK);
    }

    [Fact]
    public void RanksModifierLimit_TakesTheRanksBackAtTheEnd()
    {
        Start(1160);
        Round(0);
        Assert.Equal(2, L.GetModifyRanks().ATK);
        Round();
        Assert.Equal(0, L.GetModifyRanks().ATK);
    }

    [Fact]
    public void RanksModifierSS_RaisesTheUserAndLowersTheCreatureHit()
    {
        Start(1215);
        Round(0, 1);
        Assert.Equal(1, L.GetModifyRanks().ATK);
        Assert.Equal(-1, R.GetModifyRanks().DEF);
        Assert.Equal(120 - 19, Hp(L));
    }

    [Fact]
    public void ReturnDam_ReflectsHalfButLeavesTheAttackerOneHealth()
    {
        Start(1049);
        R.SetHealth(5);
        Round(0, 1);
        Assert.Equal(1, Hp(R));
        Assert.Equal(1, (int)Shown(false, 0).health);
        Assert.True(Logged("k5049"));
    }

    [Fact]
    public void ReturnDamBlock_ReflectsHalf()
    {
        Start(1050);
        Round(0, 1);
        Assert.Equal(110, Hp(R));
    }

    [Fact]
    public void ReturnDamLimit_ReflectsAPhysicalHit()
    {
        Start(1051);
        Round(0, 1);
        Assert.Equal(110, Hp(R));
    }

    [Fact]
    public void Shackles_DrainsAnEighthButLeavesOneHealth()
    {
        Start(1028);
        R.SetHealth(10);
        Round(0);
        Assert.Equal(1, Hp(R));
        Assert.False(R.switchAble);
        Assert.True(Logged("R k5051"));
    }

    [Fact]
    public void ShacklesAtk_DrainsAnEighth()
    {
        Start(1029);
        Round(0);
        Assert.Equal(105, Hp(R));
        Assert.False(Shown(false, 0).switchAble);
        Assert.True(Logged("R k900087"));
    }

    [Fact]
    public void SpeedChange_StacksAndTakesItsSpeedBack()
    {
        Start(new[] { 1222, 1070 });
        Round(0);
        Round(0); // LOverlap
        Round(0);
        Assert.Equal(3, L.GetModifyRanks().SPE);
        Round();
        Round();
        Assert.Equal(3, L.GetModifyRanks().SPE);
        Round();
        Assert.Equal(0, L.GetModifyRanks().SPE);
        Round(0);
        Assert.Equal(1, L.GetModifyRanks().SPE);
        Round();
        Assert.Equal(0, L.GetModifyRanks().SPE);
        // Raised by 1070 first: two stacks end at that speed.
        Round(1);
        Round(0);
        Round(0);
        Round();
        Round();
        Assert.Equal(1, L.GetModifyRanks().SPE);
    }

    [Fact]
    public void ToAbnormalState_BurnsTheTarget()
    {
        Start(1091);
        Round(0);
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
        Assert.Equal(105, Hp(R));
    }

    [Fact]
    public void UpDMGAndModify_RaisesAttackScaleForAQuarterOfHealth()
    {
        Start(1092);
        Round(0);
        Assert.Equal(1, L.GetModifyRanks().ATK);
        Assert.Equal(1.5f, L.AtkScale);
        Assert.Equal(90, Hp(L)); // as on the shown side
        Assert.Equal(90, (int)Shown(true, 0).health);
        Round();
        Round();
        Assert.Equal(1f, L.AtkScale);
    }

    [Fact]
    public void UpMFAndDontMove_RaisesThenKeepsFromActing()
    {
        Start(1093);
        Round(0);
        Assert.Equal(2, L.GetModifyRanks().SATK);
        Assert.False(L.actionAble);
        Assert.False(Shown(true, 0).actionAble);
        Round();
        Assert.True(L.actionAble);
    }
}
