using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands MissionParams to the missions and keeps their states in the running game's
/// GameData.missions. A mission is made from the mission data file the first time it is needed.
/// </summary>
public class MissionManager : MonoSingleton<MissionManager>
{
    MissionTable table;
    GameData data;
    readonly Dictionary<int, Mission> missions = new Dictionary<int, Mission>();

    public void SendParam(MissionParam mp)
    {
        Mission m = GetMission(mp.hashId);
        if (m == null)
        {
            Debug.LogWarning("No mission " + mp.hashId);
            return;
        }
        m.HandleParam(mp);
    }

    /// <summary>
    /// A state change for a mission, applied when it is next loaded (at once if it is loaded).
    /// </summary>
    public void AddCacheState(IdPairState p)
    {
        Sync();
        if (missions.ContainsKey(p.id))
        {
            MoveOn(p);
        }
        else
        {
            data.cacheStates.Add(p);
        }
    }

    /// <summary>
    /// Moves a mission on to a state; a mission never goes back.
    /// </summary>
    public void MoveOn(IdPairState p)
    {
        Mission m = GetMission(p.id);
        if (m != null && m.state < (int)p.toState)
        {
            m.SetState((int)p.toState);
        }
    }

    public Mission GetMission(int hashId)
    {
        Sync();
        Mission m;
        if (missions.TryGetValue(hashId, out m))
        {
            return m;
        }
        MissionEntry e = Table.missions.Find(x => x.hashId == hashId);
        if (e == null)
        {
            return null;
        }
        m = (Mission)ScriptableObject.CreateInstance(Type.GetType(e.type));
        m.hashId = e.hashId;
        m.state = e.state;
        m.stepCount = e.stepCount;
        m.immediately = e.immediately;
        m.pickUpDialogId = e.pickUpDialogId;
        m.pickUpDialogIds = e.pickUpDialogIds;
        m.undoneDialogId = e.undoneDialogId;
        m.whenPickUped = e.whenPickUped;
        m.whenFinished = e.whenFinished;
        m.awards = e.awards;
        m.battlePkmIds = e.battlePkmIds;
        m.battlePkmLvs = e.battlePkmLvs;
        if (m is BattleMission)
        {
            ((BattleMission)m).Init(e.monsterId);
        }
        MissionData d = data.missions.Find(x => x.hashId == hashId);
        if (d != null)
        {
            m.state = d.state;
            m.step = d.step;
        }
        missions[hashId] = m;

        List<IdPairState> cached = data.cacheStates.FindAll(x => x.id == hashId);
        data.cacheStates.RemoveAll(x => x.id == hashId);
        for (int i = 0; i < cached.Count; i++)
        {
            MoveOn(cached[i]);
        }
        return m;
    }

    /// <summary>
    /// Writes the mission's state and step into the save.
    /// </summary>
    public void Save(Mission m)
    {
        Sync();
        MissionData d = data.missions.Find(x => x.hashId == m.hashId);
        if (d == null)
        {
            d = new MissionData { hashId = m.hashId };
            data.missions.Add(d);
        }
        d.state = m.state;
        d.step = m.step;
    }

    /// <summary>
    /// The main mission after this one in the data file's story order (0 after the last).
    /// </summary>
    public int GetNextMainMissionId(int hashId)
    {
        List<MissionEntry> list = Table.missions;
        int i = list.FindIndex(x => x.hashId == hashId);
        for (i++; i > 0 && i < list.Count; i++)
        {
            if (list[i].main)
            {
                return list[i].hashId;
            }
        }
        return 0;
    }

    MissionTable Table
    {
        get
        {
            if (table == null)
            {
                table = Resources.Load<MissionTable>("MissionTable");
            }
            return table;
        }
    }

    // Another save was loaded: its missions start afresh.
    void Sync()
    {
        if (data != DataManager.I.currData)
        {
            data = DataManager.I.currData;
            missions.Clear();
        }
    }
}
