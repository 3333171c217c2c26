using System;
using UnityEngine;

/// <summary>
/// An NPC on the map: its key, its saved load data, its fixed dialogs and its quest mark.
/// RoleManager knows every NPC of the current area.
/// </summary>
public class NPCBase : RoleBase
{
    public string nameKey;
    public NPCLoadData loadData;
    public NPCFixedData fixedData = new NPCFixedData();
    // The quest mark shown over the NPC.
    public TaskSignType taskSign;

    void Awake()
    {
        RoleManager.Instance.Add(this);
    }

    /// <summary>
    /// Shows a quest mark; the NPC's load data keeps it.
    /// </summary>
    public void AddTaskSign(TaskSignType type)
    {
        taskSign = type;
        if (loadData != null)
        {
            loadData.taskSignType = type;
        }
    }

    public void RemoveTaskSign()
    {
        AddTaskSign(TaskSignType.None);
    }
}

/// <summary>
/// An NPC's fixed data: its dialogs.
/// </summary>
[Serializable]
public class NPCFixedData
{
    public int defaultDialogId;

    public void PlayDialog(NPCDialogType type, Action finished)
    {
        MonoSingleton<UIDialogMenu>.Instance.Open(defaultDialogId, finished);
    }
}

public enum NPCDialogType
{
    Default
}
