// Stand-in for NGUI's event side: UIEventListener (receives OnClick / OnSelect and calls its delegates),
// UICamera.Notify (how the host delivers a click or a (de)selection to an object with an enabled collider), NGUITools.AddChild, Localization.
using UnityEngine;

public partial class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onSelect;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }

    /// <summary>The object's listener, added on first use.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public partial class UICamera : MonoBehaviour
{
    /// <summary>Sends funcName(obj) to the object's scripts when it is active and has an enabled collider, as
    /// NGUI's raycast finds only those (a click: "OnClick", null; a selection: "OnSelect", true/false).</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        Collider c = go != null && go.activeInHierarchy ? go.GetComponent<Collider>() : null;
        if (c != null && c.enabled) go.SendMessage(funcName, obj);
    }
}

public static partial class NGUITools
{
    /// <summary>A copy of prefab under parent, placed at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Engine.InstantiateUnder(prefab, parent == null ? null : parent.transform);
        return go;
    }
}

public static partial class Localization
{
    /// <summary>The key itself: no texts are shipped.</summary>
    public static string Get(string key) { return key; }
}
