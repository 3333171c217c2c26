/*
 * Fades an overlay's alpha toward 1 or 0 over duration seconds, one step per frame, starting from
 * its current alpha, then calls finished; ShowPanel only records a flag.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 区域过渡遮罩：Play淡入（true）或淡出（false），播完回调。
/// </summary>
public class AreaTransition : MonoSingleton<AreaTransition>
{
    public float duration = 0.3f;
    public TranTexType texType;
    public bool panelShown;
    public float alpha;

    public void ShowPanel(bool show)
    {
        panelShown = show;
    }

    public void Play(TranTexType type, bool fadeIn, Action finished)
    {
        texType = type;
        StartCoroutine(Fade(fadeIn ? 1f : 0f, finished));
    }

    IEnumerator Fade(float to, Action finished)
    {
        float from = alpha;
        // With duration 0.3, frames of 0.1 s and from 0, alpha runs 0, 0.33, 0.67; a duration of 0
        // or less skips the loop.
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            alpha = Mathf.Lerp(from, to, t / duration);
            yield return null;
        }
        // The loop stops before t reaches duration, so the target is set exactly here.
        alpha = to;
        if (finished != null)
            finished();
    }
}
