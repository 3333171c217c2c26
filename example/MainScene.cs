// The host's copy of the game's "Main" scene, as the editor would load it: the managers, the player and the
// UI root with the panels the game keeps loaded. Scene data the host holds, not game logic; the example and
// the tests load the same scene.
using UnityEngine;
using Object = UnityEngine.Object;

public static class MainScene
{
    public static void Load()
    {
        Engine.SceneName = "Main";
        new GameObject("DataManager").AddComponent<DataManager>();
        new GameObject("TCPHandler").AddComponent<TCPHandler>();
        new GameObject("UIRoot").AddComponent<GameUIControl>();
        new GameObject("MapManager").AddComponent<MapManager>();
        new GameObject("Player").AddComponent<PlayerControl>();
        new GameObject("FightManager").AddComponent<FightManager>();
        new GameObject("MapCamera").AddComponent<MapCameraControl>();
        new GameObject("OpenIABHandler").AddComponent<OpenIABHandler>();
        new GameObject("MoreAppHandler").AddComponent<MoreAppHandler>();
        Object.Instantiate(Resources.Load<GameObject>("UI/Panel_Money")).name = "Panel_Money";
        Object.Instantiate(Resources.Load<GameObject>("UI/Panel_Control")).name = "Panel_Control";
        Object.Instantiate(Resources.Load<GameObject>("UI/UIConfirmationBox")).name = "UIConfirmationBox";
    }
}
