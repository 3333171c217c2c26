/*
 * Plays psXL, then the user's attack animation toward the first target with a 0.26 s pause, then
 * psDD. It then hits every 0.76 s while curHitTimes is below maxHitTime, so there are no hits when
 * curHitTimes starts at maxHitTime, and finally calls Finished.
 */
using System.Collections;
using UnityEngine;

public class FxAnim_XD : SkillFxAnim
{
    public override void Play()
    {
        StartCoroutine(CPlay());
    }

    IEnumerator CPlay()
    {
        SetPsOne();
        while (psXL.isPlaying)
        {
            yield return 1;
        }
        fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl(), null);
        yield return new WaitForSeconds(0.26f);
        SetPsTwo();
        while (psDD.isPlaying)
        {
            yield return 1;
        }
        StartCoroutine(DestroyClonePsDD());

        while (curHitTimes < maxHitTime)
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        }

        Finished();
    }
}
