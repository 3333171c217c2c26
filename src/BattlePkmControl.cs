using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The shown creature of a BattlePkm: where it stands, its attack run and its hit reaction.
/// </summary>
public class BattlePkmControl : MonoBehaviour
{
    public BattlePkm pkm;
    public bool attacking;
    public int hitTimes;

    public const float AtkAnimTime = 0.4f;

    /// <summary>
    /// Runs half way to the target and back, then calls back.
    /// </summary>
    public void PlayAtkAnim(BattlePkmControl target, Action cb)
    {
        StartCoroutine(AtkAnim(target, cb));
    }

    IEnumerator AtkAnim(BattlePkmControl target, Action cb)
    {
        attacking = true;
        Vector3 home = transform.position;
        Vector3 to = target != null ? Vector3.Lerp(home, target.transform.position, 0.5f) : home;
        float t = 0f;
        while (t < AtkAnimTime)
        {
            t += Time.deltaTime;
            float k = t / AtkAnimTime;
            transform.position = Vector3.Lerp(home, to, k < 0.5f ? k * 2f : (1f - k) * 2f);
            yield return null;
        }
        transform.position = home;
        attacking = false;
        if (cb != null)
            cb();
    }

    /// <summary>
    /// One hit of a skill's effect lands on this creature.
    /// </summary>
    public void PlayHit()
    {
        hitTimes++;
    }
}
