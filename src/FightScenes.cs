/*
 * Lays out both sides' creature positions for a fight: SetPosDatas builds one row per side at x =
 * -sideDistance (ours) and +sideDistance (enemy), spread along z by spacing and centred on zero;
 * Instance points at the latest awakened one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗场景根：双方精灵站位。
/// </summary>
public class FightScenes : MonoBehaviour
{
    public static FightScenes Instance { get; private set; }

    public FightSceneType sceneType;
    public float sideDistance = 3f;
    public float spacing = 2f;

    public List<Vector3> ourPositions = new List<Vector3>();
    public List<Vector3> enemyPositions = new List<Vector3>();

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
    /// Places our side left and the enemy right, each row centred.
    /// </summary>
    public void SetPosDatas(int our, int enemy)
    {
        ourPositions = Row(-sideDistance, our);
        enemyPositions = Row(sideDistance, enemy);
    }

    List<Vector3> Row(float x, int count)
    {
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < count; i++)
            list.Add(new Vector3(x, 0f, (i - (count - 1) * 0.5f) * spacing));
        return list;
    }
}
