/// <summary>
/// Fight scene backdrop; Default means "from the current area".
/// </summary>
public enum FightSceneType
{
    Default,
    City,
    Wood,
    Water,
    Wind,
    Fire,
    Cave,
    Machine,
    Thunder,
    Soil,
    Fighting,
}
