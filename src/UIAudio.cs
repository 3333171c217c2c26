/*
 * On OnClick, plays the SoundType with ClickType's numeric value.
 */
using UnityEngine;

public class UIAudio : MonoBehaviour
{
    public BtnClickType ClickType;

    void Start()
    {
    }
    void OnClick()
    {
        ResourceMgr<AudioClip, AudioManager>.Instance.ClickPlay((SoundType)ClickType);
    }
}
