using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 副本Boss界面：关卡进度与首次通关。
/// </summary>
public class Panel_CopyBoss : MonoBehaviour
{
    public static Panel_CopyBoss Instance { get; private set; }

    public int currIndex;
    public int openIndex;
    public List<int> passedIndexes = new List<int>();

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// True the first time the stage is passed (and records it).
    /// </summary>
    public bool IsTheFirstPassToBattle(int index)
    {
        if (passedIndexes.Contains(index))
            return false;
        passedIndexes.Add(index);
        return true;
    }

    public void UpdatePanel(int curr, int open)
    {
        currIndex = curr;
        openIndex = open;
    }
}
