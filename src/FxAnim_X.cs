/*
 * Calls base Play, then plays psXL and calls Finished once it stops, with no attack or hits.
 */
using UnityEngine;
using System.Collections;

public class FxAnim_X : SkillFxAnim
{
    public override void Play()
    {
        base.Play();
        StartCoroutine(this.CPlay());
    }

    IEnumerator CPlay()
    {
        SetPsOne();
        while (psXL.isPlaying)
        {
            yield return 1;
        }
        Finished();
    }
}
