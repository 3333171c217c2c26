using UnityEngine;

/// <summary>
/// A UI panel with one live instance: Instance is set in Awake and cleared in OnDestroy, so it is
/// null while the panel is not loaded.
/// </summary>
public class UISingleton<T> : MonoBehaviour where T : UISingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance != null ? _instance : null; }
    }

    // The panel's shown part; the panel's own object when not set.
    public GameObject root;

    protected virtual void Awake()
    {
        _instance = (T)this;
        if (root == null)
        {
            root = gameObject;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
