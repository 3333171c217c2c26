using System;
using UnityEngine;

/// <summary>
/// The award panel: shows one award (amount, icon, name; the stand-in UI logs it), then runs the
/// callback.
/// </summary>
public class Panel_GetAwards : MonoSingleton<Panel_GetAwards>
{
    public void Show(int amount, string icon, string name, Action finished)
    {
        Debug.Log("[GetAwards] " + name + " x" + amount + " (" + icon + ")");
        if (finished != null)
        {
            finished();
        }
    }
}
