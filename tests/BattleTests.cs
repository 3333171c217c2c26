/*
 * Plays whole battles through BattleMgr's public calls and checks what each skill's buffs leave on
 * the creatures, the skill uses and the message log. Pd builds creature data with full uses. Start
 * or StartMode clears result and begins a battle whose end callback fills it. Use plays one round
 * by choosing a skill and running engine frames until roundRunning clears. L and R then read the
 * first creature of each side, and Dmg asks CaculateDamage for a hit's value so that expected
 * health can be written as a formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Single-player battles driven by BattleMgr's public calls: each skill's buffs (Buff_*) in a real
// round, read back from the creatures and the message list. Skill ids are those of
// Resources/Data/SkillData.json (1030 is a skill that does nothing; 1001 a plain hit).
public class BattleTests
{
    /// <summary>
    /// Outcome passed to the battle's end callback: true after a win, false after a loss and after
    /// an escape, and null while a battle is still going.
    /// </summary>
    bool? result;

    public BattleTests()
    {
        // xUnit creates a new instance for each test, so this reset and the fixed random seed run
        // before every test; the seed makes the battles' random rolls repeat, which the exact
        // health checks below rely on.
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        // Anything a battle saves lands in a temp folder.
        Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BattleTests");
    }

    /// <summary>
    /// Creature data with the given species id and level. Each skill id becomes a SkillData whose
    /// ResetTimes fills its uses to the table's maximum, which is 20 for the skills counted below.
    /// Callers lower times afterwards when they need fewer, as Locker does.
    /// </summary>
    internal static PokemonData Pd(int id, int lv, params int[] skills)
    {
        PokemonData pd = new PokemonData { hashId = id, lv = lv };
        foreach (int s in skills)
        {
            SkillData sd = new SkillData { hashId = s };
            sd.ResetTimes();
            pd.skills.Add(sd);
        }
        return pd;
    }

    // 10001 (speed 75) is faster than 10002 (speed 35); 1001 has speed 55.
    void Start(PokemonData ours, params PokemonData[] enemies)
    {
        // Every battle started this way is a wild one under PlayerMode.AI with a single creature
        // of ours.
        StartMode(PlayerMode.AI, BattleMode.Wild, new[] { ours }, enemies);
    }

    void StartMode(PlayerMode pm, BattleMode mode, PokemonData[] ours, PokemonData[] enemies)
    {
        // Cleared first so that the outcome of an earlier battle in the same test can't pass the
        // next check.
        result = null;
        // The lambda stores the flag the battle passes when it ends.
        BattleMgr.Instance.StartBattle(mode, ours.ToList(), enemies.ToList(), pm, w => result = w);
    }

    // One round: our creature on the field uses its skill at that index; the loop runs until the
    // round is over.
    static void Use(int i = 0)
    {
        // A refused choice fails here at once. RunUntil is asserted too, so a round that never
        // ends fails instead of letting the test go on.
        Assert.True(BattleMgr.Instance.UseSkill(i));
        Assert.True(Engine.RunUntil(() => !BattleMgr.Instance.roundRunning));
    }

    /// <summary>
    /// Index 0 of each side is the creature on the field and is re-read on each access, so after a
    /// switch L is the newcomer, as the hashId check below shows.
    /// </summary>
    static BattlePkm L { get { return BattlePkm.GetAllPkms(true)[0]; } }
    static BattlePkm R { get { return BattlePkm.GetAllPkms(false)[0]; } }
    /// <summary>
    /// Health values are truncated to int so they compare exactly with the integer arithmetic in
    /// the checks.
    /// </summary>
    static int Hp(BattlePkm p) { return (int)p.health; }
    static int Max(BattlePkm p) { return (int)p.maxHealth; }
    /// <summary>
    /// True when any message in BattleMsg.msgs contains the key as a substring.
    /// </summary>
    static bool Logged(string key) { return BattleMsg.msgs.Any(m => m.Contains(key)); }
    static int Dmg(BattlePkm user, int skill, BattlePkm target)
    {
        // The damage CaculateDamage gives for that skill from user to target, using the ranks and
        // scales they have at the call. Tests call it before a round when that round's own buffs
        // must not count.
        return BattleDataMgr.CaculateDamage(user, SkillDataMgr.Instance.GetData(skill), target).dmg;
    }

    // An enemy that locks our creature in once (Buff_CantLeaveBattle), then has no uses left.
    static PokemonData Locker()
    {
        // Pd fills the uses, and setting times to 1 afterwards leaves the enemy a single use of
        // 1008.
        PokemonData p = Pd(10002, 50, 1008);
        p.skills[0].times = 1;
        return p;
    }

    /// <summary>
    /// Three endings in one test: a win over two enemies, a loss with the saved team, and an escape
    /// once the lock has run out.
    /// </summary>
    [Fact]
    public void Battle_IsWon_Lost_Escaped_AndSwitchIsRefusedWhileLockedIn()
    {
        PokemonData mine = Pd(10001, 50, 1001);
        // Two weak enemies with 1030: the battle goes on after the first one falls, and the loop
        // stops when battling clears or after ten rounds at most.
        Start(mine, Pd(1001, 3, 1030), Pd(1001, 3, 1030));
        for (int i = 0; i < 10 && BattleMgr.Instance.battling; i++) Use();
        Assert.True(result);
        // One defeat entry for each beaten enemy.
        Assert.Equal(2, BattleMgr.Instance.defeatInfos.Count);
        // Each round spends one use of 1001, so its uses are 20 less the rounds played.
        Assert.Equal(20 - BattleMgr.Instance.round, mine.skills[0].times);

        // Lost with the saved team (GameData); AutoHPPPTool restores it afterwards.
        GameData gd = new GameObject("DataManager").AddComponent<DataManager>().currData;
        gd.CapturePokemon(Pd(1001, 3, 1030));
        // This overload takes only the enemies. Our side comes from the saved team in GameData,
        // which here holds the level-3 creature captured above and loses to the level-50 enemy.
        BattleMgr.Instance.StartBattle(BattleMode.Wild, new List<PokemonData> { Pd(10001, 50, 1001) }, PlayerMode.AI, w => result = w);
        for (int i = 0; i < 10 && BattleMgr.Instance.battling; i++) Use();
        Assert.False(result);
        // A loss is reported as false too; isEscape tells it apart from the escape at the end.
        Assert.False(BattleMgr.Instance.isEscape);
        PokemonData saved = gd.GetPokemons().Last();
        // The defeat is written back to the saved creature's health.
        Assert.Equal(0, saved.health);
        AutoHPPPTool.Instance.Process();
        Assert.Equal(saved.MaxHealth(), saved.health);

        // Locked in by the enemy's Buff_CantLeaveBattle: no switching, no escape, for its 3 rounds.
        StartMode(PlayerMode.AI, BattleMode.Wild, new[] { Pd(10001, 50, 1030), Pd(1001, 50, 1030) }, new[] { Locker() });
        Use();
        Assert.False(L.switchAble);
        Assert.False(BattleMgr.Instance.Switch(1));
        Assert.False(BattleMgr.Instance.Escape());
        // The player keeps the id of the skill that holds its creature.
        Assert.Equal(1008, L.player.leaveSKILLID);
        Use();
        Use();
        Use();
        // After three more rounds the hold has ended, so the switch is accepted.
        Assert.True(BattleMgr.Instance.Switch(1));
        // A switch is played as a round of its own, so L is read only after that round ends.
        Engine.RunUntil(() => !BattleMgr.Instance.roundRunning);
        Assert.Equal(1001, L.hashId);
        // Escape now succeeds and ends the battle with a false outcome.
        Assert.True(BattleMgr.Instance.Escape());
        Assert.True(BattleMgr.Instance.isEscape);
        Assert.False(result);
    }

    [Fact]
    public void AbnormalAndCantLeave_ToAbnormal_BuffAndAbnormal_ChangeGround()
    {
        Start(Pd(10001, 50, 1003, 1030), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
        Assert.False(R.switchAble);
        Assert.Equal(1003, R.player.leaveSKILLID);
        // The enemy loses the hit and one burn tick of Max/8 in the same round; for 140 max health
        // the tick is 17.
        Assert.Equal(Max(R) - Dmg(L, 1003, R) - Max(R) / 8, Hp(R));
        // One more round with 1030 and the hold from 1003 is over.
        Use(1);
        Assert.True(R.switchAble);

        // 1091 burns first. 1007's speed drop still applies, but its paralysis does not replace
        // the burn, as 1007 used alone shows next.
        Start(Pd(10001, 50, 1091, 1007), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
        Use(1);
        Assert.Equal(-1, R.GetModifyRanks().SPE);
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
        Start(Pd(10001, 50, 1007), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(AbnormalState.Palsy, R.abnormalState);

        // 1010 sets the ground state to Burn, and both creatures on the field take it.
        Start(Pd(10001, 50, 1010), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(AbnormalState.Burn, Buff_BattleGroundMgr.Instance.groundState);
        Assert.Equal(AbnormalState.Burn, L.abnormalState);
        Assert.Equal(AbnormalState.Burn, R.abnormalState);
    }

    [Fact]
    public void AddPower_SetsTheSidesElementScale()
    {
        Start(Pd(10001, 50, 1048, 1047), Pd(10002, 50, 1030));
        // plain is read before 1048 runs, so it is 1047's damage without the boost.
        int plain = Dmg(L, 1047, R);
        Use();
        Assert.True(Logged("k5043"));
        // DmgScale.Get with true reads our side's scale for Water.
        Assert.Equal(1.5f, DmgScale.Get((int)BattleProp.Water, true));
        // The boosted hit is 1.5 times plain, within 1.5 for rounding: a plain value of 20 allows
        // 28.5 to 31.5.
        Assert.InRange(Dmg(L, 1047, R), plain * 1.5f - 1.5f, plain * 1.5f + 1.5f);
    }

    [Fact]
    public void AtkUp_Block_UpDMGAndModify_SetMultipliersForTheirRounds()
    {
        // 1004 raises DEF a rank and sets defscale to 1.5; one round later defscale is back to 1.
        Start(Pd(10001, 50, 1004, 1030), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(1, L.GetModifyRanks().DEF);
        Assert.Equal(1.5f, L.defscale);
        Use(1);
        Assert.Equal(1f, L.defscale);

        // 1005 lowers the enemy's ATK a rank and sets its atkscale to 0.3 for one round.
        Start(Pd(10001, 50, 1005, 1030), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(-1, R.GetModifyRanks().ATK);
        Assert.Equal(0.3f, R.atkscale);
        Use(1);
        // Mended: the multiplier goes back to 1 (it was left at 0).
        Assert.Equal(1f, R.atkscale);

        // 1092 is used from 90 health so that its cost has a half to round.
        PokemonData pd = Pd(10001, 50, 1092, 1030);
        pd.health = 90;
        Start(pd, Pd(10002, 50, 1030));
        Use();
        Assert.Equal(68, Hp(L)); // 0.25 of 90 is 22.5, rounded to even
        Assert.Equal(1.5f, L.atkscale);
        // Two more rounds end the boost and take the buff off the list.
        Use(1);
        Use(1);
        Assert.Equal(1f, L.atkscale);
        Assert.Empty(L.buffs);
    }

    [Fact]
    public void BothDamAndAbnormal_HurtsTheUserAFifthAndPoisonsBoth()
    {
        Start(Pd(10001, 50, 1006), Pd(10002, 50, 1030));
        // d is read before the round; the user's recoil is a fifth of it.
        int d = Dmg(L, 1006, R);
        Use();
        Assert.Equal(AbnormalState.Poisoning, L.abnormalState);
        Assert.Equal(AbnormalState.Poisoning, R.abnormalState);
        // FloorToInt on the negative fifth rounds away from zero, and a poison tick of Max/8
        // follows. For d = 22 the fifth is -4.4, floored to -5, so 120 - 5 - 15 = 100.
        Assert.Equal(Max(L) + Mathf.FloorToInt(-d * 0.2f) - Max(L) / 8, Hp(L));
    }

    [Fact]
    public void CatchGod_EnablesCatchingWhenTheGodIsLow()
    {
        PokemonData god = Pd(10128, 50, 1030);
        // Health 16 puts the god low from the start, so 1009 turns on the catch button in the
        // first round of a GodMonster battle.
        god.health = 16;
        StartMode(PlayerMode.AI, BattleMode.GodMonster, new[] { Pd(10001, 50, 1009, 1030) }, new[] { god });
        Use();
        Assert.True(L.player.canCatchBtn);
        // After four more rounds with 1030 the button is off again.
        for (int i = 0; i < 4; i++) Use(1);
        Assert.False(L.player.canCatchBtn);
    }

    [Fact]
    public void ChangeSkillAttr_AndLimitRound_ChangeTheTargetsSkillElements()
    {
        Start(Pd(10001, 50, 1012, 1011), Pd(10002, 50, 1001, 1030));
        Use();
        // After one round both enemy skills read Water, 1001 and 1030 alike.
        Assert.Equal(BattleProp.Water, R.GetSkillAttr(1001));
        Assert.Equal(BattleProp.Water, R.GetSkillAttr(1030));
        Use(1);
        // The permanent change rewrote the saved elements, so End restores Fire.
        Assert.Empty(R.buffs);
        Assert.Equal(BattleProp.Fire, R.GetSkillAttr(1001));
    }

    [Fact]
    public void ClearModifyRanks_AndClearAndAddHp()
    {
        PokemonData pd = Pd(10002, 50, 1013, 1014);
        // Starting at 50 of 140 health leaves room for the second skill's heal. The enemy's 1122
        // lowers our ATK by 2 each round (see the rank test below), and both of our skills bring
        // it back to 0.
        pd.health = 50;
        Start(pd, Pd(10001, 50, 1122));
        Use();
        Assert.Equal(0, L.GetModifyRanks().ATK);
        Use(1);
        Assert.Equal(0, L.GetModifyRanks().ATK);
        Assert.Equal(85, Hp(L)); // 50 + 140 / 4
    }

    [Fact]
    public void ContinueAddPowerDonMove_ForcesTheSkillWithGrowingPower()
    {
        Start(Pd(10001, 50, 1015, 1030), Pd(10002, 50, 1030));
        List<int> lost = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            int before = Hp(R);
            // From round two on, index 1 picks 1030, yet the forced skill is used instead. Three
            // uses leave 17 of 20, and each hit takes more health than the one before.
            Use(i == 0 ? 0 : 1);
            lost.Add(before - Hp(R));
        }
        Assert.Equal(17, L.skills[0].times);
        Assert.True(lost[0] < lost[1] && lost[1] < lost[2]);
    }

    [Fact]
    public void Switch_IsRefusedWhileHeldToAForcedSkill()
    {
        // After 1015 our creature is held to it, so Switch is refused even though a second
        // creature is waiting.
        StartMode(PlayerMode.AI, BattleMode.Wild, new[] { Pd(10001, 50, 1015), Pd(1001, 50, 1030) }, new[] { Pd(10002, 50, 1030) });
        Use();
        Assert.False(BattleMgr.Instance.Switch(1));
    }

    [Fact]
    public void ContinueToAttack_HitsAgainAfterItsRound()
    {
        Start(Pd(10001, 50, 1016), Pd(10002, 50, 1030));
        // d is the single hit's damage. 1016 strikes in its round and again after it, so the enemy
        // loses 2 d.
        int d = Dmg(L, 1016, R);
        Use();
        Assert.True(Logged("k5049"));
        Assert.Equal(Max(R) - 2 * d, Hp(R));
    }

    [Fact]
    public void DmgFailureAndRises_FailureToUse_UpMFAndDontMove()
    {
        PokemonData pd = Pd(10001, 50, 1017);
        // Starting at 60 of 120 health, 1017 makes us immune to the enemy's 1001 this round, and
        // the immunity is gone when the round ends.
        pd.health = 60;
        Start(pd, Pd(10002, 50, 1001));
        Use();
        Assert.Equal(90, Hp(L)); // immune this round, healed a quarter of 120
        Assert.False(L.invincibility);
        Assert.Equal(1, L.SkillCount);

        // 1019 gives immunity to physical hits for the next round: the enemy's 1001 takes no
        // health, and the flag is cleared afterwards.
        Start(Pd(10001, 50, 1019, 1030), Pd(10002, 50, 1001));
        Use();
        Assert.True(L.skillPhyInvincible);
        int hp = Hp(L);
        Use(1);
        Assert.Equal(hp, Hp(L));
        Assert.False(L.skillPhyInvincible);

        // 1093 raises SATK two ranks and leaves the user unable to act next round. The 1030 chosen
        // then is not spent, so its uses stay at 20, and actionAble comes back.
        Start(Pd(10001, 50, 1093, 1030), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(2, L.GetModifyRanks().SATK);
        Assert.False(L.actionAble);
        Use(1);
        Assert.Equal(20, L.skills[1].times);
        Assert.True(L.actionAble);
    }

    [Fact]
    public void DontMoveReturnDam_StoresHitsAndPaysDoubleAtEnd()
    {
        // 1018 keeps the user from acting and stores the hits it takes. taken is read after the
        // second round, so it counts all the health lost over both rounds.
        Start(Pd(10001, 50, 1018, 1030), Pd(10002, 50, 1001));
        Use();
        Assert.False(L.actionAble);
        Use(1);
        int taken = Max(L) - Hp(L);
        Assert.True(L.actionAble);
        // The enemy loses CeilToInt(taken * 2): if 33 was taken, 66 is returned.
        Assert.Equal(Max(R) - Mathf.CeilToInt(taken * 2f), Hp(R));
        Assert.True(Logged("k900017"));

        // A god monster takes 80% of it.
        Start(Pd(10001, 50, 1018, 1030), Pd(10128, 30, 1001));
        Use();
        Use(1);
        taken = Max(L) - Hp(L);
        // The god's share is floored: a taken value of 33 gives 66, and 66 * 0.8 = 52.8 becomes
        // 52.
        Assert.Equal(Max(R) - Mathf.FloorToInt(Mathf.CeilToInt(taken * 2f) * 0.8f), Hp(R));
    }

    [Fact]
    public void ForCountHp_EachWay()
    {
        PokemonData Low(int skill, int hp) { PokemonData p = Pd(10001, 50, skill); p.health = hp; return p; }
        // 1020 sets both sides to the mean of their health: 40 and 140 give 90.
        Start(Low(1020, 40), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(90, Hp(L));
        Assert.Equal(90, Hp(R));

        // 1021 sets the enemy's health to ours, 40.
        Start(Low(1021, 40), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(40, Hp(R));

        Start(Low(1022, 40), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(100, Hp(L));
        Assert.True(Logged("k5047"));

        Start(Low(1023, 40), Pd(10002, 50, 1030));
        Use();
        Use();
        Assert.Equal(56, Hp(L)); // 120 * 0.0625 = 7.5 rounds to 8 a round

        // The slower 10002 uses 1024 on the faster 10001 and heals half the damage. RoundToInt
        // takes halves to even, so d = 25 heals 12.
        PokemonData slow = Pd(10002, 50, 1024);
        slow.health = 40;
        Start(slow, Pd(10001, 50, 1030));
        int d = Dmg(L, 1024, R);
        Use();
        Assert.Equal(40 + Mathf.RoundToInt(d * 0.5f), Hp(L));

        // 1118 from 100 health: we drop to 50, and the enemy loses the same 50.
        Start(Low(1118, 100), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(Max(R) - 50, Hp(R));
        Assert.Equal(50, Hp(L));
    }

    [Fact]
    public void ForceSwitchPkm_SwitchesAnNpcButNotAWildCreature()
    {
        // In a Story battle against an NPC, 1119 makes the enemy bring in its second creature (bag
        // index 1); against a wild enemy, the one at index 0 stays on the field.
        StartMode(PlayerMode.NPC, BattleMode.Story, new[] { Pd(10001, 50, 1119) }, new[] { Pd(10002, 50, 1030), Pd(1001, 50, 1030) });
        Use();
        Assert.Equal(1, R.inBagIndex);
        Assert.Equal(1, SkillMissHitDeal.Instance.skillUseNum);

        Start(Pd(10001, 50, 1119), Pd(10002, 50, 1030), Pd(1001, 50, 1030));
        Use();
        Assert.Equal(0, R.inBagIndex);
    }

    [Fact]
    public void GetHpForEveryTurn_AbsorbsOrDrains_AndFailsOnFighting()
    {
        PokemonData pd = Pd(10001, 50, 1025);
        // 1025 drains an eighth of the enemy's max health each round and gives it to us, so our
        // health rises from 50 by Max(R)/8.
        pd.health = 50;
        Start(pd, Pd(1001, 50, 1030));
        Use();
        Assert.Equal(Max(R) - Max(R) / 8, Hp(R));
        Assert.Equal(50 + Max(R) / 8, Hp(L));

        // 1026 drains the same eighth while our full health stays at its max.
        Start(Pd(10001, 50, 1026), Pd(1001, 50, 1030));
        Use();
        Assert.Equal(Max(R) - Max(R) / 8, Hp(R));
        Assert.Equal(Max(L), Hp(L));

        // Against 10002 the drain fails: k5048 is logged, the enemy keeps all its health, and no
        // buff stays on it.
        Start(Pd(10001, 50, 1025), Pd(10002, 50, 1030));
        Use();
        Assert.True(Logged("k5048"));
        Assert.Equal(Max(R), Hp(R));
        Assert.Empty(R.buffs);
    }

    [Fact]
    public void HPShield_GrantsATenthOfTheHitTaken()
    {
        // The shield is a tenth of the first hit, rounded up, and soaks that much of the second
        // hit: d = 33 gives a shield of 4, so 120 - 66 + 4 = 58.
        Start(Pd(10001, 50, 1120, 1030), Pd(10002, 50, 1001));
        Use();
        int d = Max(L) - Hp(L);
        Assert.Equal(Mathf.CeilToInt(d * 0.1f), L.hpShield);
        Use(1);
        Assert.Equal(Max(L) - 2 * d + Mathf.CeilToInt(d * 0.1f), Hp(L));
    }

    [Fact]
    public void KeeponBuff_ForcesTheSkillThenConfuses()
    {
        // The forced skill lasts two or three rounds, set by the random roll. Each of those rounds
        // spends a use of 1121 whatever index is chosen, and Chaos follows.
        Start(Pd(10001, 50, 1121, 1030), Pd(10002, 50, 1030));
        Use();
        int rounds = 1;
        while (L.buffs.Count > 0) { Use(1); rounds++; }
        Assert.InRange(rounds, 2, 3);
        Assert.Equal(20 - rounds, L.skills[0].times);
        Assert.Equal(AbnormalState.Chaos, L.abnormalState);
    }

    [Fact]
    public void RanksModifiers_Plain_Filtered_Limited_BothSides()
    {
        Start(Pd(10001, 50, 1122, 1027), Pd(10002, 50, 1030));
        Use();
        // 1122 lowers the enemy's ATK by 2.
        Assert.Equal(-2, R.GetModifyRanks().ATK);
        Use(1);
        Assert.Equal(2, L.GetModifyRanks().ATK); // 10001 is Wood
        // The same 1027 used by 10002 leaves ATK at 0, so the raise depends on the user's element.
        Start(Pd(10002, 50, 1027), Pd(10001, 50, 1030));
        Use();
        Assert.Equal(0, L.GetModifyRanks().ATK);

        Start(Pd(10001, 50, 1122), Pd(10002, 50, 1030));
        // immuneRankDown set on the enemy blocks the drop.
        R.immuneRankDown = 1;
        Use();
        Assert.Equal(0, R.GetModifyRanks().ATK);

        // 1160 raises ATK by 2 for one round only.
        Start(Pd(10001, 50, 1160, 1030), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(2, L.GetModifyRanks().ATK);
        Use(1);
        Assert.Equal(0, L.GetModifyRanks().ATK);

        // 1215 acts on both sides at once: our ATK goes up 1 and the enemy's DEF goes down 1.
        Start(Pd(10001, 50, 1215), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(1, L.GetModifyRanks().ATK);
        Assert.Equal(-1, R.GetModifyRanks().DEF);
    }

    [Fact]
    public void ReturnDam_Block_Limit_ReflectTheHitOfThisRound()
    {
        // Two level 93 1001s: the enemy's hit deals 33.
        foreach (int[] c in new[] { new[] { 1049, 17 }, new[] { 1050, 28 }, new[] { 1051, 17 } })
        {
            // c[0] is our skill and c[1] the health it takes back from the enemy after that
            // enemy's 33-point hit: 17 for 1049 and 1051, and 28 for 1050.
            Start(Pd(1001, 93, c[0]), Pd(1001, 93, 1001));
            Use();
            Assert.Equal(Max(L) - 33, Hp(L));
            Assert.Equal(Max(R) - c[1], Hp(R));
        }
        Start(Pd(1001, 93, 1051), Pd(1001, 93, 1002));
        Use();
        Assert.Equal(Max(R), Hp(R)); // a special hit is not returned
    }

    [Fact]
    public void Shackles_AndShacklesAtk_DrainAnEighthEachRound()
    {
        foreach (int[] c in new[] { new[] { 1028, 5051 }, new[] { 1029, 900087 } })
        {
            // c[0] is the skill and c[1] the message key number it logs; the enemy can't switch
            // while it is held.
            Start(Pd(10001, 50, c[0], 1030), Pd(10002, 50, 1030));
            Use();
            Assert.False(R.switchAble);
            Use(1);
            // The enemy takes one drain at the end of each of the two rounds, with 17.5 truncated
            // to 17.
            Assert.Equal(Max(R) - 2 * 17, Hp(R)); // 140 / 8
            Assert.True(Logged("k" + c[1]));
            Use(1);
            Assert.True(R.switchAble);
        }
        // Only the last battle's enemy is checked here, and its buff list is empty.
        Assert.Empty(R.buffs);
    }

    [Fact]
    public void SpeedChange_StacksAndTakesItsSpeedBack()
    {
        // Each 1222 adds a rank of SPE. Rounds with 1030 keep the three stacks until they run out
        // together, and their end takes all three ranks back.
        Start(Pd(10001, 50, 1222, 1030, 1070), Pd(10002, 50, 1030));
        Use();
        Assert.Equal(1, L.GetModifyRanks().SPE);
        Use();
        Assert.Equal(2, L.GetModifyRanks().SPE);
        Use();
        Assert.Equal(3, L.GetModifyRanks().SPE);
        Use(1);
        Use(1);
        Assert.Equal(3, L.GetModifyRanks().SPE);
        Use(1);
        Assert.Equal(0, L.GetModifyRanks().SPE);
        Assert.Empty(L.buffs);
        // Raised by 1070 first: two stacks end at that speed.
        Use(2);
        Use();
        Use();
        while (L.buffs.Count > 0) Use(1);
        Assert.Equal(1, L.GetModifyRanks().SPE);
    }

    [Fact]
    public void BattleMission_CountsBeatenMonstersAndNotifiesAfterTheBattle()
    {
        // DataManager and a confirmation box are set up first. Mission 40001 is read from
        // MissionManager, and its notice is watched on the box's label.
        new GameObject("DataManager").AddComponent<DataManager>();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UIConfirmationBox"));
        Mission m = MissionManager.Instance.GetMission(40001);
        Start(Pd(10001, 50, 1001), Pd(1001, 2, 1030), Pd(1001, 2, 1030), Pd(1001, 2, 1030));
        UILabel label = UIConfirmationBox.Instance.transform.Find("Label").GetComponent<UILabel>();
        bool shownWhileBattling = false;
        // Frames are stepped by hand so that the label can be checked on every frame of each
        // round; the notice must not show while the battle runs.
        while (BattleMgr.Instance.battling)
        {
            BattleMgr.Instance.UseSkill(0);
            while (BattleMgr.Instance.roundRunning)
            {
                Engine.Frame();
                shownWhileBattling |= label.text == "k130009";
            }
        }
        // After three beaten monsters the mission's state is 3.
        Assert.Equal(3, m.state);
        // The notice appears within 0.2 s after the battle is over.
        Engine.Run(0.2f);
        Assert.False(shownWhileBattling);
        Assert.Equal("k130009", label.text);
    }
}
