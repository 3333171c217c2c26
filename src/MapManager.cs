using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map scene's manager: the week day of the rare creatures, the "!" mark, and the quests'
/// objects on the map.
/// </summary>
public class MapManager : MonoBehaviour
{
    public static MapManager Instance { get; private set; }

    // Day of the week from the world time (PokemonAreaSettings.GetStampTime).
    public int date;
    public List<TaskMutObj> taskMutObjs = new List<TaskMutObj>();

    ExcalmatoryMark mark;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public ExcalmatoryMark GetExcalmatoryMark()
    {
        if (mark == null)
        {
            GameObject go = new GameObject("ExcalmatoryMark");
            go.transform.parent = transform;
            mark = go.AddComponent<ExcalmatoryMark>();
        }
        return mark;
    }

    /// <summary>
    /// Shows the mission's objects in that area.
    /// </summary>
    public void ActiveTaskMutObj(MapAreaType map, GameAreaType area, int id)
    {
        for (int i = 0; i < taskMutObjs.Count; i++)
        {
            TaskMutObj t = taskMutObjs[i];
            if (t.mapType == map && t.areaType == area && t.missionId == id && t.obj != null)
            {
                t.obj.SetActive(true);
            }
        }
    }
}
