using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Who a skill effect plays for and whom to tell when it is done.
/// </summary>
public class FxAnimInfo
{
    public BattlePkm user;
    public List<BattlePkm> targets;
    public Action finished;
}

/// <summary>
/// A skill's effect: the charge (psXL) at the user, the projectile (psDD) and the hit (psSJ) at the
/// targets, the hits, then Finished, after which the battle lands the skill's damage. The FxAnim_*
/// kinds order these steps; a second target gets a clone of the projectile and hit particles.
/// </summary>
public class SkillFxAnim : MonoBehaviour
{
    public FxAnimInfo fxAnimInfo;
    public ParticleSystem psXL;
    public ParticleSystem psDD;
    public ParticleSystem psSJ;
    public int curHitTimes;
    public int maxHitTime = 1;

    List<ParticleSystem> clonesDD = new List<ParticleSystem>();
    List<ParticleSystem> clonesSJ = new List<ParticleSystem>();

    public List<BattlePkm> GetTarget()
    {
        return fxAnimInfo.targets;
    }

    /// <summary>
    /// Starts from the user's place with no hits counted.
    /// </summary>
    public virtual void Play()
    {
        curHitTimes = 0;
        transform.position = fxAnimInfo.user.GetControl().transform.position;
    }

    /// <summary>
    /// The charge plays at the user.
    /// </summary>
    public void SetPsOne()
    {
        psXL.transform.position = fxAnimInfo.user.GetControl().transform.position;
        psXL.Play();
    }

    /// <summary>
    /// The projectile plays from the user toward each target.
    /// </summary>
    public void SetPsTwo()
    {
        PlayAtTargets(psDD, clonesDD, false);
    }

    /// <summary>
    /// The hit plays at each target.
    /// </summary>
    public void SetPsThree()
    {
        PlayAtTargets(psSJ, clonesSJ, true);
    }

    void PlayAtTargets(ParticleSystem ps, List<ParticleSystem> clones, bool atTarget)
    {
        List<BattlePkm> targets = GetTarget();
        for (int i = 0; i < targets.Count; i++)
        {
            ParticleSystem p = ps;
            if (i > 0)
            {
                p = Instantiate(ps.gameObject).GetComponent<ParticleSystem>();
                p.transform.parent = transform;
                clones.Add(p);
            }
            Vector3 at = targets[i].GetControl().transform.position;
            p.transform.position = atTarget ? at : fxAnimInfo.user.GetControl().transform.position;
            p.transform.LookAt(at);
            p.Play();
        }
    }

    public IEnumerator DestroyClonePsDD()
    {
        return DestroyClones(clonesDD);
    }

    public IEnumerator DestroyClonePsSJ()
    {
        return DestroyClones(clonesSJ);
    }

    IEnumerator DestroyClones(List<ParticleSystem> clones)
    {
        while (clones.Exists(c => c != null && c.isPlaying))
            yield return null;
        foreach (ParticleSystem c in clones)
        {
            if (c != null)
                Destroy(c.gameObject);
        }
        clones.Clear();
    }

    /// <summary>
    /// One hit lands on every target.
    /// </summary>
    public void HitTarget()
    {
        curHitTimes++;
        foreach (BattlePkm t in GetTarget())
            t.GetControl().PlayHit();
    }

    /// <summary>
    /// The effect is done: it goes away and the battle goes on.
    /// </summary>
    public void Finished()
    {
        Destroy(gameObject);
        Action cb = fxAnimInfo.finished;
        fxAnimInfo.finished = null;
        if (cb != null)
            cb();
    }
}
