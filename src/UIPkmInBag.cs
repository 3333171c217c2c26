using UnityEngine;

/// <summary>
/// A creature slot of the fight panel's bag list.
/// </summary>
public class UIPkmInBag : MonoBehaviour
{
}
