using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effect prefabs (skill effects, stat-boost effects) loaded from Resources "Effects/&lt;name&gt;".
/// Loading finishes on the next frame, as an asynchronous load would.
/// </summary>
public class BattleBuffMgr : MonoSingleton<BattleBuffMgr>
{
    Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public void Load(string name, Action cb)
    {
        StartCoroutine(CLoad(name, cb));
    }

    IEnumerator CLoad(string name, Action cb)
    {
        yield return null;
        if (!prefabs.ContainsKey(name) || prefabs[name] == null)
        {
            GameObject go = Resources.Load<GameObject>("Effects/" + name);
            if (go == null)
                Debug.LogWarning("[BattleBuffMgr] no effect " + name);
            prefabs[name] = go;
        }
        if (cb != null)
            cb();
    }

    /// <summary>
    /// The loaded prefab, or null when it is not loaded.
    /// </summary>
    public GameObject GetPrefab(string name)
    {
        GameObject go;
        prefabs.TryGetValue(name, out go);
        return go;
    }

    public void UnLoadPrefabs(List<string> names)
    {
        foreach (string n in names)
            prefabs.Remove(n);
    }
}
