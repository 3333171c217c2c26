using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog box. A dialog is a list of localization keys (Resources "Data/DialogData": one dialog a
/// line, "id:key,key,..."); a click on the box shows the next line, and after the last one the box
/// closes and the callback runs. The stand-in UI logs each line.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class UIDialogMenu : MonoSingleton<UIDialogMenu>
{
    private static Dictionary<int, string[]> dialogs;

    private string[] lines;     // the open dialog's keys, null while closed
    private int index;
    private Action finished;

    static Dictionary<int, string[]> Dialogs
    {
        get
        {
            if (dialogs == null)
            {
                dialogs = new Dictionary<int, string[]>();
                TextAsset ta = Resources.Load<TextAsset>("Data/DialogData");
                foreach (string line in ta.text.Split('\n'))
                {
                    string[] parts = line.Trim().Split(':');
                    if (parts.Length == 2)
                    {
                        dialogs[int.Parse(parts[0])] = parts[1].Split(',');
                    }
                }
            }
            return dialogs;
        }
    }

    public void Open(int dialogId, Action finished = null)
    {
        this.finished = finished;
        index = 0;
        if (!Dialogs.TryGetValue(dialogId, out lines))
        {
            Debug.LogWarning("[Dialog] no dialog " + dialogId);
            Close();
            return;
        }
        ShowLine();
    }

    /// <summary>
    /// Plays the NPC's own dialog; finished gets true (its default dialog was played).
    /// </summary>
    public void Open(NPCBase npc, Action<bool> finished = null)
    {
        npc.fixedData.PlayDialog(NPCDialogType.Default, () =>
        {
            if (finished != null)
            {
                finished(true);
            }
        });
    }

    /// <summary>
    /// The tip that a task was taken (true) or done (false).
    /// </summary>
    public void PlayTaskTips(bool pickUp)
    {
        Debug.Log(pickUp ? "[TaskTips] task accepted" : "[TaskTips] task finished");
    }

    void OnClick()
    {
        if (lines == null)
        {
            return;
        }
        index++;
        if (index < lines.Length)
        {
            ShowLine();
        }
        else
        {
            Close();
        }
    }

    void ShowLine()
    {
        Debug.Log("[Dialog] " + Localization.Get(lines[index]));
    }

    // Closed before the callback runs: it may open the next dialog.
    void Close()
    {
        Action cb = finished;
        lines = null;
        finished = null;
        if (cb != null)
        {
            cb();
        }
    }
}
