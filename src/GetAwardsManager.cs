using UnityEngine;

/// <summary>
/// Tells the player what they just got, and the shop's short tips (the stand-in UI logs them).
/// </summary>
public class GetAwardsManager : MonoSingleton<GetAwardsManager>
{
    // type: the award's kind (0: an item).
    public void SetAwardsItem(int amount, string icon, string name, int type = 0)
    {
        Debug.Log("[Awards] " + name + " x" + amount + " (" + icon + ")");
    }

    public void SetMallTips(string text)
    {
        Debug.Log("[MallTips] " + text);
    }
}
