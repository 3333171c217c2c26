using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mission data file (Resources/MissionTable): every mission, its script class, dialogs,
/// steps and follow-ups. Main missions are listed in story order.
/// </summary>
public class MissionTable : ScriptableObject
{
    public List<MissionEntry> missions = new List<MissionEntry>();
}

[Serializable]
public class MissionEntry
{
    public int hashId;
    public string type = "Mission";     // the Mission class that runs it
    public bool main;                   // a main-story mission
    public int state;                   // a new game's state
    public int stepCount = 1;
    public bool immediately;
    public int pickUpDialogId;
    public int[] pickUpDialogIds;
    public int undoneDialogId;
    public List<IdPairState> whenPickUped = new List<IdPairState>();
    public List<IdPairState> whenFinished = new List<IdPairState>();
    public List<ItemData> awards = new List<ItemData>();
    public List<int> battlePkmIds = new List<int>();
    public List<int> battlePkmLvs = new List<int>();
    public int monsterId;               // BattleMission: the monster it counts
}
