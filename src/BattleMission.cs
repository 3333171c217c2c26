/*
 * Mission that advances on battles with one monster. HandleParam drops any param that isn't a
 * MonsterID for the tracked monsterId and adds a step for each match. Once the inherited state
 * reaches 3, it queues a confirmation box and calls FinishCount.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
public class BattleMission : Mission 
{
    public int monsterId;

    public void Init(int pkmId)
    {
        monsterId = pkmId;
    }

    public override void HandleParam(MissionParam mp)
    {
        var m = mp as MonsterID;
        // A param of another type casts to null, so it drops out here just like a different id.
        if (m == null||monsterId!=m.monsterId) return;

        AddStep();
        if (state >= 3)
        {
            // The box waits until BattleMgr stops battling, but FinishCount below runs at once,
            // without waiting.
            LogicHelper.WaitUntil(() => !MonoSingleton<BattleMgr>.Instance.battling,
                () =>
                {
                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k130009"), null);
                });
            FinishCount();
        }

    }


    /// <summary>
    /// Empty here; subclasses override it to act when the count completes.
    /// </summary>
    public virtual void FinishCount()
    {
        
    }
}

public class MonsterID : MissionParam
{
    public int monsterId;
}
