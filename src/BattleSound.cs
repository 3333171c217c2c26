/// <summary>
/// Battle sound effects; 0 is no sound.
/// </summary>
public enum BattleSound
{
    None,
    OrdPower,
    WaterXL,
    WoodXL,
    FireXL,
    SoilXL,
    MachinePower,
    ThunderPower,
    WoodDD,
    FireDD,
    WindDD,
    SoilDD,
    WaterBallistic,
    MachineBallistic,
    ThunderBallistic,
    FireSJ,
    WaterSJ,
    WindSJ,
    SoilSJ,
    GrassHi,
    PhysicalImpact,
    MachineHit,
}
