using System;
using UnityEngine;

/// <summary>
/// The battle's message list, shown line by line in the fight panel.
/// </summary>
public static class BattleMsg
{
    public static System.Collections.Generic.List<string> msgs = new System.Collections.Generic.List<string>();

    public static void Log(string msg, Action cb = null)
    {
        msgs.Add(msg);
        Debug.Log("[Battle] " + msg);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// A line about one side's creature.
    /// </summary>
    public static void Log(bool teamLeft, string msg)
    {
        Log((teamLeft ? "L " : "R ") + msg);
    }
}
