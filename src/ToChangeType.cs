/// <summary>
/// What a time stamp is turned into (PokemonAreaSettings.TimeToChange).
/// </summary>
public enum ToChangeType
{
    Week,
}
