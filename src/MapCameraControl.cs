using UnityEngine;

/// <summary>
/// 地图相机：战斗时隐藏地图，战斗结束后显示。
/// </summary>
public class MapCameraControl : MonoBehaviour
{
    public static MapCameraControl Instance { get; private set; }

    [SerializeField]
    GameObject mapRoot;

    public bool mapShown = true;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    // The map opens on the area the save left the player in (a new game's start area).
    void Start()
    {
        TransferManager.Instance.Transfer(DataManager.I.currData.areaType);
    }

    public void ShowMap(bool show)
    {
        mapShown = show;
        if (mapRoot != null)
            mapRoot.SetActive(show);
    }
}
