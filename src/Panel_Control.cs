using UnityEngine;

/// <summary>
/// The on-screen control pad: its bicycle and run buttons are on or off.
/// </summary>
public class Panel_Control : UISingleton<Panel_Control>
{
    public bool bicycleOn;
    public bool runOn;

    public void ResetBicycleBtn(bool on)
    {
        bicycleOn = on;
    }

    public void ResetRunBtn(bool on)
    {
        runOn = on;
    }
}
