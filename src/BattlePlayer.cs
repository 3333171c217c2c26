using System.Collections.Generic;

/// <summary>
/// One side's trainer in the single-player battle: its creatures and the flags the fight panel
/// reads.
/// </summary>
public class BattlePlayer
{
    public int playerId;
    public bool teamLeft;
    public PlayerMode mode;
    /// <summary>The skill that keeps this player's creature from switching out.</summary>
    public int leaveSKILLID;
    /// <summary>Whether the fight panel's catch button is enabled.</summary>
    public bool canCatchBtn;

    List<BattlePkm> owned = new List<BattlePkm>();

    public int forceSkillId;
    public int forceBagIndex;
    public int forceRounds;

    public BattlePlayer(int playerId, bool teamLeft, PlayerMode mode)
    {
        this.playerId = playerId;
        this.teamLeft = teamLeft;
        this.mode = mode;
    }

    public List<BattlePkm> GetOwned()
    {
        return owned;
    }

    /// <summary>
    /// The creature in that bag slot must use that skill for the next rounds.
    /// </summary>
    public void SetForceSkill(int skillId, int inBagIndex, int round, int buffHashId)
    {
        forceSkillId = skillId;
        forceBagIndex = inBagIndex;
        forceRounds = round;
    }

    public BattlePkm GetActive()
    {
        return owned.Find(p => !p.inBag);
    }

    /// <summary>
    /// The first creature still standing in the bag, or null.
    /// </summary>
    public BattlePkm GetNextAlive()
    {
        return owned.Find(p => p.inBag && !p.deaded);
    }

    public bool AllDeaded()
    {
        return owned.TrueForAll(p => p.deaded);
    }
}
