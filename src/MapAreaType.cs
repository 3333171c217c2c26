/// <summary>
/// The world's maps (each holds several GameAreaTypes).
/// </summary>
public enum MapAreaType
{
    TM_Fighting,
    TM_Water,
    TM_Wind,
    TM_Fire,
    TM_Machinery,
    TM_Pasai,
    TM_Sanjay,
    TM_naimei
}
