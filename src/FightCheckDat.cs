/*
 * Holds, as a ScriptableObject asset, nine lists of game areas, one for each kind of fight scene,
 * for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗场景检测数据：各属性战斗场景所属的区域（Resources/FightCheckDat）。
/// </summary>
public class FightCheckDat : ScriptableObject
{
    /// <summary>
    /// Each list starts empty until the asset's saved values fill it, and nothing here stops an
    /// area from appearing in several lists.
    /// </summary>
    public List<GameAreaType> fsWoodAreas = new List<GameAreaType>();
    public List<GameAreaType> fsWaterAreas = new List<GameAreaType>();
    public List<GameAreaType> fsWindAreas = new List<GameAreaType>();
    public List<GameAreaType> fsFireAreas = new List<GameAreaType>();
    public List<GameAreaType> fsCaveAreas = new List<GameAreaType>();
    public List<GameAreaType> fsMacAreas = new List<GameAreaType>();
    public List<GameAreaType> fsThuAreas = new List<GameAreaType>();
    public List<GameAreaType> fsSoilAreas = new List<GameAreaType>();
    public List<GameAreaType> fsFightingAreas = new List<GameAreaType>();
}
