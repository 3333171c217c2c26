using System;
using UnityEngine;

/// <summary>
/// A map object a quest switches on (the items to pick), by area and mission.
/// </summary>
[Serializable]
public class TaskMutObj
{
    public GameObject obj;
    public MapAreaType mapType;
    public GameAreaType areaType;
    public int missionId;
}
