using UnityEngine;

/// <summary>
/// The save/load panel; isOpenCloud tells it the player is logged in, so cloud saving is open.
/// </summary>
public class Panel_SaveOrLoad : MonoBehaviour
{
    public static bool isOpenCloud;
}
