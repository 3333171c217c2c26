/// <summary>
/// A button's click sound (UIAudio.ClickType); cast to SoundType, so the numbers match it.
/// </summary>
public enum BtnClickType
{
    Click = 0,
}
