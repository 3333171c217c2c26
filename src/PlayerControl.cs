/*
 * Player role kept reachable through a static Instance, with a play state that starts idle.
 */
using UnityEngine;

/// <summary>
/// The player's role in the scene.
/// </summary>
public class PlayerControl : RoleBase
{
    public static PlayerControl Instance { get; private set; }

    public PlayState playState = PlayState.idle;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        // Clears only when the static still points here, so a newer player's Awake isn't undone.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ChangePlayState(PlayState state)
    {
        playState = state;
    }
}

public enum PlayState
{
    idle
}
