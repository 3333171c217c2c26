using UnityEngine;

/// <summary>
/// A stand point of a creature in the fight scene.
/// </summary>
public class PositioningNode : MonoBehaviour
{
}
