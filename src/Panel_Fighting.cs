/*
 * Battle panel that exposes its live instance through Instance, cleared on destroy only if still
 * itself.
 */
using UnityEngine;

/// <summary>
/// 战斗界面（GameUIControl从Resources/UI/Panel_Fighting加载）。
/// </summary>
public class Panel_Fighting : MonoBehaviour
{
    public static Panel_Fighting Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}
