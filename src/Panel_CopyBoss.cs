using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 副本Boss界面：关卡进度与首次通关。A stage's button fights its boss (a copy boss battle through
/// FightManager, which records the stars of a win when it leaves).
/// </summary>
public class Panel_CopyBoss : MonoBehaviour
{
    public static Panel_CopyBoss Instance { get; private set; }

    public int currIndex;
    public int openIndex;
    public List<int> passedIndexes = new List<int>();

    [SerializeField] private List<GameObject> stageBtns;   // one button a stage
    [SerializeField] private List<int> bossIds;            // each stage's boss (creature id)
    [SerializeField] private List<int> bossLvs;            // and its level

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < stageBtns.Count; i++)
        {
            int index = i;
            UIEventListener.Get(stageBtns[i]).onClick = go => StartBattle(index);
        }
    }

    // The copy boss index is the stage fought plus one while the battle runs.
    void StartBattle(int index)
    {
        DataManager.I.currData.CopyBossIndex = index + 1;
        MonoSingleton<BattleMgr>.Instance.Fight(new List<int> { bossIds[index] }, new List<int> { bossLvs[index] },
            won => Debug.Log("[Panel_CopyBoss] stage " + (index + 1) + (won ? " passed" : " lost")), BattleMode.CopyBoss);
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
