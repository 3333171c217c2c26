/// <summary>
/// Element of a skill or creature; the number indexes appendNum and DmgScale.
/// </summary>
public enum BattleProp
{
    None,
    Wood,
    Water,
    Wind,
    Fire,
    Soil,
    Machinery,
    Thunder,
    Wrestle,
}
