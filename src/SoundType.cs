/// <summary>
/// UI sounds. UIAudio casts a BtnClickType to this type, so both enums keep the same numbers.
/// </summary>
public enum SoundType
{
    Click = 0,
}
