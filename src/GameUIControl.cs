using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI root: loads panels (prefabs "UI/<GameUIType name>") under it, keeps the pooled ones for
/// reuse, holds the player's input gate and shows tips (the stand-in UI logs them).
/// </summary>
public class GameUIControl : MonoSingleton<GameUIControl>
{
    // The player's input gate: false while a story step or a panel holds the control.
    public bool controlAllowed = true;

    private readonly Dictionary<GameUIType, GameObject> panelPool = new Dictionary<GameUIType, GameObject>();

    public void AllowControl()
    {
        controlAllowed = true;
    }

    public void NotAllowControl()
    {
        controlAllowed = false;
    }

    /// <summary>
    /// Shows (or hides) the waiting tip.
    /// </summary>
    public void ShowTips(bool show, string text)
    {
        if (show)
        {
            Debug.Log("[Tips] " + text);
        }
    }

    public void LoadUINP(GameUIType type, Action<GameObject> cb)
    {
        Open(LoadPanel(type), cb);
    }

    // Like LoadUINP, without the mask behind the panel (the stand-in UI draws none).
    public void LoadUINoMaskNP(GameUIType type, Action<GameObject> cb)
    {
        Open(LoadPanel(type), cb);
    }

    /// <summary>
    /// Loads the panel once and keeps it: later calls show the kept one again.
    /// </summary>
    public void LoadUIToPoolNP(GameUIType type, Action<GameObject> cb)
    {
        GameObject go;
        if (!panelPool.TryGetValue(type, out go) || go == null)
        {
            go = LoadPanel(type);
            if (go != null)
            {
                panelPool[type] = go;
            }
        }
        else
        {
            go.SetActive(true);
        }
        Open(go, cb);
    }

    /// <summary>
    /// Closes a panel: a pooled one is hidden for reuse, any other is destroyed.
    /// </summary>
    public void DeletePanel(GameObject go)
    {
        if (panelPool.ContainsValue(go))
        {
            go.SetActive(false);
        }
        else
        {
            Destroy(go);
        }
    }

    public void ClearPanelPool()
    {
        foreach (GameObject go in panelPool.Values)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        panelPool.Clear();
    }

    GameObject LoadPanel(GameUIType type)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/" + type);
        if (prefab == null)
        {
            Debug.LogError("[GameUIControl] no panel prefab UI/" + type);
            return null;
        }
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = type.ToString();
        return go;
    }

    static void Open(GameObject go, Action<GameObject> cb)
    {
        if (go != null && cb != null)
        {
            cb(go);
        }
    }
}
