/*
 * Chains three particle stages, psXL, psDD and psSJ, waiting each time for the stage to stop. The
 * user's attack animation and a 0.26 s pause come between the first two. It then hits every 0.76 s
 * until curHitTimes reaches maxHitTime and calls Finished.
 */
using System.Collections;
using UnityEngine;

public class FxAnim_XDS : SkillFxAnim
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
        SetPsThree();
        while (psSJ.isPlaying)
        {
            yield return 1;
        }
        StartCoroutine(DestroyClonePsSJ());

        while (curHitTimes < maxHitTime)
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        }

        Finished();
    }

    // 2，1.5，1区分乘数
    float TimeMultiple(float time)
    {
        // Scales a duration by a factor chosen by its size. For example, 2.5 gives 2.0, exactly
        // 1.5 gives 1.05, and 1.0 gives 0.6. A NaN input fails every comparison and returns 0.
        float timeResult = 0.0f;
        if (time >= 2.0f)
        {
            timeResult = 0.8f * time;
        }
        else if (time >= 1.5f && time < 2.0f)
        {
            timeResult = 0.7f * time;
        }
        else if (time < 1.5f)
        {
            timeResult = 0.6f * time;
        }
        return timeResult;
    }
}
