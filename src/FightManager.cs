/*
 * Singleton that brackets every fight with a cover and uncover screen transition. Start loads
 * monster height data and the per-element area lists from the FightCheckDat resource.
 * GetFightSceneType maps a map area to a fight scene through those lists. EnterFighting tears down
 * map state and loads the fight UI and scene under the cover. ExitFighting destroys them again,
 * restores the map and settles boss-copy results. The isInFighting flag keeps each of the two from
 * running twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class FightManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the component wakes and after it
    /// is destroyed.
    /// </summary>
    public static FightManager Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// True from the moment EnterFighting starts until ExitFighting's closing transition finishes.
    /// Both methods check it to skip repeat calls.
    /// </summary>
    public bool isInFighting { get; private set; }


    private AreaTransition areaTran;

    public List<PositioningNode> ourPosCtrlNodes;
    public List<PositioningNode> enemyPosCtrlNodes;

    /// <summary>
    /// Copied from the FightCheckDat resource in Start and searched by GetFightSceneType.
    /// </summary>
    List<GameAreaType> fsWoodAreas;
    List<GameAreaType> fsWaterAreas;
    List<GameAreaType> fsWindAreas;
    List<GameAreaType> fsFireAreas;
    List<GameAreaType> fsCaveAreas;
    List<GameAreaType> fsMacAreas;
    List<GameAreaType> fsThuAreas;
    List<GameAreaType> fsSoilAreas;
    List<GameAreaType> fsFightingAreas;

    public List<Texture> maskTexList;

    void Start()
    {
        // Fills _elvesHightDatas by ref; GetFightElvesHeight needs this to have run.
        ProjFileManager.Instance.fixedDataMar.GetElvesHeightData(ref _elvesHightDatas);

        FightCheckDat fcd = Resources.Load<FightCheckDat>("FightCheckDat");
        fsWoodAreas = fcd.fsWoodAreas;
        fsWaterAreas = fcd.fsWaterAreas;
        fsWindAreas = fcd.fsWindAreas;
        fsFireAreas = fcd.fsFireAreas;
        fsCaveAreas = fcd.fsCaveAreas;
        fsMacAreas = fcd.fsMacAreas;
        fsThuAreas = fcd.fsThuAreas;
        fsSoilAreas = fcd.fsSoilAreas;
        fsFightingAreas = fcd.fsFightingAreas;
        
        areaTran = AreaTransition.Instance;
    }

    List<ElvesHightData> _elvesHightDatas;
    /// <summary>
    /// Linear search by mId; an id with no entry yields 0.
    /// </summary>
    public int GetFightElvesHeight(int id)
    {
        var heightData = _elvesHightDatas.Find(p => p.mId == id);
        if (heightData != null)
        {
            return heightData.heightF;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The first list containing the area wins, in the order below. An area listed under both Wood
    /// and Cave maps to Wood, and an area in no list maps to City.
    /// </summary>
    public FightSceneType GetFightSceneType(GameAreaType type)
    {
        if (fsWoodAreas.Contains(type))
            return FightSceneType.Wood;
        if (fsWaterAreas.Contains(type))
            return FightSceneType.Water;
        if (fsWindAreas.Contains(type))
            return FightSceneType.Wind;
        if (fsFireAreas.Contains(type))
            return FightSceneType.Fire;
        if (fsCaveAreas.Contains(type))
            return FightSceneType.Cave;
        if (fsMacAreas.Contains(type))
            return FightSceneType.Machine;
        if (fsThuAreas.Contains(type))
            return FightSceneType.Thunder;
        if (fsSoilAreas.Contains(type))
            return FightSceneType.Soil;
        if (fsFightingAreas.Contains(type))
            return FightSceneType.Fighting;
        return FightSceneType.City;
    }


    public void EnterFighting(FightSceneType fsType, int ourCount, int enemyCount, Action done)
    {
        // A second call while already fighting skips the transition and only invokes done.
        if (isInFighting)
        {
            if (done != null)
                done();
            return;
        }

        // Set before the asynchronous chain starts, so a call arriving mid-transition also takes
        // the early return.
        isInFighting = true;
        GameUIControl.Instance.NotAllowControl();
        areaTran.ShowPanel(true);
        // Play with true covers the screen. The role, panel and map teardown and the scene load
        // all happen under it, and the later Play with false uncovers it.
        areaTran.Play(TranTexType.Fighting,true, () =>
        {
            RoleManager.Instance.ClearRolePres();
            GameUIControl.Instance.ClearPanelPool();

            GC.Collect();

            if (MapCameraControl.Instance != null)
            {
                MapCameraControl.Instance.ShowMap(false);
            }

            GameUIControl.Instance.LoadUINP(GameUIType.Panel_Fighting, (GameObject go) =>
            {
                // Default is resolved here, from the area that is current when the panel finishes
                // loading.
                if (fsType == FightSceneType.Default)
                {
                    fsType = GetFightSceneType(TransferManager.Instance.currGameArea);
                }
              
                LoadResourceManager.Instance.LoadFightScene(fsType, () =>
                {

                    // Positions are set only after the fight scene has loaded and before the
                    // screen is uncovered.
                    FightScenes.Instance.SetPosDatas(ourCount,enemyCount);
                    areaTran.Play(TranTexType.Fighting, false, () =>
                    {
                        areaTran.ShowPanel(false);
                        // done fires only after the uncover transition, so callers get a ready
                        // fight scene.
                        if (done != null)
                            done();
                    });

                });
            });
            

        });
    }

    public void ExitFighting(Action done)
    {
        // The battle BGM stops even when no fight is active.
        ResourceMgr<AudioClip, AudioManager>.Instance.BattleBGMStop();
        if (!isInFighting)
        {
            if (done != null)
                done();
            return;
        }
        areaTran.ShowPanel(true);
        areaTran.Play(TranTexType.Fighting, true, () =>
        {
            // The fight scene and fight panel are destroyed while the screen is covered.
            Destroy(FightScenes.Instance.gameObject);
            GameUIControl.Instance.DeletePanel(Panel_Fighting.Instance.gameObject);

            GC.Collect();

            if (MapCameraControl.Instance != null)
            {
                MapCameraControl.Instance.ShowMap(true);
            }
            areaTran.Play(TranTexType.Fighting, false, () =>
            {
                areaTran.ShowPanel(false);
                // Cleared only after the uncover transition, so EnterFighting keeps returning
                // early until then.
                isInFighting = false;
                Resources.UnloadUnusedAssets();
                GameUIControl.Instance.AllowControl();

                if (MonoSingleton<BattleMgr>.Instance.mode == BattleMode.CopyBoss)
                {
                    UISingleton<Panel_Money>.Instance.Show(true);
                    // SelfWin is reset before the star level is set, so this block runs once per
                    // win. CopyBossIndex - 1 is the index used for both the star level and the
                    // first-pass check.
                    if (!MonoSingleton<BattleMgr>.Instance.isEscape && DataManager.I.currData.SelfWin)
                    {
                        DataManager.I.currData.SelfWin = false;
                        DataManager.I.currData.SetStarLevel(DataManager.I.currData.CopyBossIndex - 1, BattlePkm.GetPkmSize());
                        Panel_CopyBoss.Instance.IsTheFirstPassToBattle(DataManager.I.currData.CopyBossIndex - 1);
                    }
                    Panel_CopyBoss.Instance.UpdatePanel(DataManager.I.currData.CopyBossIndex,
                        DataManager.I.currData.CopyBossIndex);
                }
                // Every mode except Story runs the AutoHPPPTool process after leaving.
                if (MonoSingleton<BattleMgr>.Instance.mode != BattleMode.Story)
                {
                    MonoSingleton<AutoHPPPTool>.Instance.Process();
                }
                if (done != null)
                    done();
            });

        });
    }

}
