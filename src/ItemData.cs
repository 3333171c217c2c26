using System;

/// <summary>
/// An item stack in the player's bag (saved with GameData).
/// </summary>
[Serializable]
public class ItemData
{
    public int hashId;
    public int amount;
}
