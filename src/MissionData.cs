using System;

/// <summary>
/// A mission's saved state (GameData.missions).
/// </summary>
[Serializable]
public class MissionData
{
    public int hashId;
    public int state;
    public int step;
}
