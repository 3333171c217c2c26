/// <summary>
/// What meeting an NPC does: nothing, a battle with awards, a battle that hands its mission a
/// param, or (for a beaten daily fighter) nothing until the next refresh.
/// </summary>
public enum NPCBattleState
{
    DoNotBattle,
    BattleAndGetAwards,
    BattleAndSendMissionParam,
    Battling
}
