/*
 * Plays a skill effect: an optional attack animation by the user toward the first target, then the
 * psSJ stage, then repeated hits, then Finished.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class FxAnim_S : SkillFxAnim
{
	/// <summary>
	/// Effect objects with these names skip the attack animation and its 0.26 s wait and go
	/// straight to psSJ.
	/// </summary>
	private static List<string> notAtkSkill = new List<string>()
    {
        "skillfx1048",
        "skillfx1069",
        "skillfx1089"
    };
    public override void Play()
    {
        StartCoroutine(this.ModelOne());
    }

    IEnumerator ModelOne()
    {
        if (notAtkSkill.IndexOf(gameObject.name) == -1)
        {
            fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl(), null);
            yield return new WaitForSeconds(0.26f);
        }
        SetPsThree();

        while (psSJ.isPlaying)
        {
            yield return 1;
        }
        StartCoroutine(DestroyClonePsSJ());

        // Because this is a do-while, HitTarget runs at least once even when curHitTimes already
        // equals maxHitTime.
        do
        {
            HitTarget();
            yield return new WaitForSeconds(0.76f);
        } while (curHitTimes < maxHitTime);

        Finished();
    }

}
