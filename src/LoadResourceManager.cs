/*
 * Makes the fight scene root: a new object named after the scene type, carrying a FightScenes
 * component of that type; loaded is called one frame later, not at once.
 */
using System;
using UnityEngine;

/// <summary>
/// 资源加载：战斗场景（场景根物体带FightScenes，下一帧加载完成）。
/// </summary>
public class LoadResourceManager
{
    static LoadResourceManager instance;
    public static LoadResourceManager Instance
    {
        get
        {
            if (instance == null)
                instance = new LoadResourceManager();
            return instance;
        }
    }

    public void LoadFightScene(FightSceneType type, Action loaded)
    {
        GameObject root = new GameObject("FightScene_" + type);
        root.AddComponent<FightScenes>().sceneType = type;
        LogicHelper.WaitOneFrame(loaded);
    }
}
