using UnityEngine;

/// <summary>
/// Plays the game's sounds (clips from Resources "Sound/..."; the engine stand-in has no speaker, so a
/// played or stopped sound is logged).
/// </summary>
public class AudioManager : ResourceMgr<AudioClip, AudioManager>
{
    const int SoundGroup = 0;

    public void ClickPlay(SoundType type)
    {
        Load("Sound/" + type, type.ToString(), SoundGroup);
        Debug.Log("[Audio] ClickPlay " + type);
    }

    public void BattleBGMStop()
    {
        Debug.Log("[Audio] BattleBGMStop");
    }
}
