/*
 * Shows rank buff effects attached to the player object in three slots: attack, defence and exp.
 * RoleFX picks a prefab key by rank, loads it asynchronously through BattleBuffMgr and swaps it
 * into the matching slot. endFbx clears the slots whose counts in the current GameData have run
 * out and removes their ranks from listRTC. loadFbx keeps listRTC in step when a rank changes.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class RoleBfx:MonoBehaviour {
    /// <summary>
    /// Each field holds the one live effect of its category; RoleFX replaces it and endFbx destroys
    /// it.
    /// </summary>
    public GameObject AtkSatk;
    public GameObject DefSdef;
    public GameObject exp;
    /// <summary>
    /// Each case loads a prefab by key and does its work in the load callback, so the effect
    /// appears after the call returns. Rank values without a case do nothing.
    /// </summary>
    public void RoleFX(RankTypeCount count)
    {
        switch (count)
        {
            case RankTypeCount.SmallAtkSatk:
                MonoSingleton<BattleBuffMgr>.Instance.Load("3603",()=>
            {
            GameObject prefab=MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3603");
            // If the prefab isn't available, nothing changes and any existing effect stays.
            if(prefab!=null)
            {

                // The old effect is destroyed first so the slot holds one effect. If two loads for
                // the same slot finish in turn, the later callback's effect is the one kept.
                if (AtkSatk != null)
                {
                    Destroy(AtkSatk);
                    AtkSatk = null;
                }
                // Attached under the player object at its local origin.
                AtkSatk=NGUITools.AddChild(PlayerControl.Instance.gameObject,prefab);
                AtkSatk.transform.localPosition=new Vector3(0f,0f,0f);

                    // The prefab is released by name only after the instance has been created from
                    // it.
                    MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() {prefab.name});
            }
            
            });
                break;
            // Big and Small cases differ only in the key loaded; both share the same field.
            case RankTypeCount.BigAtkSatk:
                MonoSingleton<BattleBuffMgr>.Instance.Load("3604", () =>
                {
                    GameObject prefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3604");
                    if (prefab != null)
                    {
                        if (AtkSatk != null)
                        {
                            Destroy(AtkSatk);
                            AtkSatk = null;
                        }
                        AtkSatk = NGUITools.AddChild(PlayerControl.Instance.gameObject, prefab);
                        AtkSatk.transform.localPosition = new Vector3(0f, 0f, 0f);

                        MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() {prefab.name});
                    }
                });
                break;
            case RankTypeCount.SmallDefSdef:
                MonoSingleton<BattleBuffMgr>.Instance.Load("3605", () =>
                {
                    GameObject prefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3605");
                    if (prefab != null)
                    {

                        if (DefSdef != null)
                        {
                            Destroy(DefSdef);
                            DefSdef = null;
                        }
                        DefSdef = NGUITools.AddChild(PlayerControl.Instance.gameObject, prefab);
                        DefSdef.transform.localPosition = new Vector3(0f, 0f, 0f);

                        MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() { prefab.name });
                    }

                });
                break;
            case RankTypeCount.BigDefSdef:
                MonoSingleton<BattleBuffMgr>.Instance.Load("3606", () =>
            {
                    GameObject prefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3606");
                    if (prefab != null)
                    {

                        if (DefSdef != null)
                        {
                            Destroy(DefSdef);
                            DefSdef = null;
                        }
                        DefSdef = NGUITools.AddChild(PlayerControl.Instance.gameObject, prefab);
                        DefSdef.transform.localPosition = new Vector3(0f, 0f, 0f);

                        MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() { prefab.name });
                    }

            });
                break;
            // Same pattern for the exp slot.
            case RankTypeCount.SmallExp:
                MonoSingleton<BattleBuffMgr>.Instance.Load("3607",()=>
            {
                GameObject prefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3607");
                    if (prefab != null)
                    {


                        if (exp != null)
                        {
                            Destroy(exp);
                            exp = null;
                        }
                        exp = NGUITools.AddChild(PlayerControl.Instance.gameObject, prefab);
                        exp.transform.localPosition = new Vector3(0f, 0f, 0f);

                        MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() { prefab.name });
                    }

            });
                break;
            case RankTypeCount.BigExp:
                MonoSingleton<BattleBuffMgr>.Instance.Load("3608",()=>
            {
                GameObject prefab = MonoSingleton<BattleBuffMgr>.Instance.GetPrefab("3608");
                    if (prefab != null)
                    {

                        if (exp != null)
                        {
                            Destroy(exp);
                            exp = null;
                        }
                        exp = NGUITools.AddChild(PlayerControl.Instance.gameObject, prefab);
                        exp.transform.localPosition = new Vector3(0f, 0f, 0f);

                        MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs(new List<string>() { prefab.name });
                    }

            });
                break;
            
        }
    }
    /// <summary>
    /// For each category whose count has run out, removes its rank from listRTC, marks the slot
    /// Reset and destroys the effect. Attack and defence test for exactly 0, exp for 0 or below.
    /// </summary>
    public void endFbx()
    {
            GameData gameData = DataManager.I.currData;
            if (gameData.atkItemCount == 0)
            {
                // List.Remove drops only the first matching entry.
                gameData.listRTC.Remove(gameData.Yatk);
                gameData.Yatk = RankTypeCount.Reset;
                if (AtkSatk != null)
                {
                    Destroy(AtkSatk);
                }
            }
            if (gameData.defItemCount == 0)
            {
                gameData.listRTC.Remove(gameData.Ydef);
                gameData.Ydef = RankTypeCount.Reset;
                if (DefSdef != null)
                {
                    Destroy(DefSdef);
                }
            }
            if (gameData.expCount <= 0)
            {
                gameData.listRTC.Remove(gameData.Yexp);
                gameData.Yexp = RankTypeCount.Reset;
                if (exp != null)
                {
                    Destroy(exp);
                }

            }
    }
    /// <summary>
    /// Replaces every occurrence of oldRank in listRTC with newrank, or appends newrank if there is
    /// none. With listRTC [SmallAtkSatk, SmallExp], old SmallAtkSatk and new BigAtkSatk give
    /// [BigAtkSatk, SmallExp].
    /// </summary>
    private void loadFbx(RankTypeCount newrank,RankTypeCount oldRank)
    {
        GameData gameData = DataManager.I.currData;
        bool found = false;
        for(int i=0;i<gameData.listRTC.Count;i++)
        {
            if(gameData.listRTC[i]==oldRank)
            {
                gameData.listRTC[i]=newrank;
                found = true;
            }
        }
        if (!found)
        {
            gameData.listRTC.Add(newrank);
        }
    }
}
