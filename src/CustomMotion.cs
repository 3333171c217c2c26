using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomMotion : MonoBehaviour {
    public static CustomMotion Instance { get; private set; }

    private void Awake() {
        Instance = this;
    }

    private void OnDestroy() {
        Instance = null;
    }

    /// <summary>   移動 </summary>
    public void TPos(Transform target, float duration, Vector3 to, Action finished) {
        StartCoroutine(TPosIn(target, duration, to, finished));
    }

    /// <summary>   移動 </summary>
    IEnumerator TPosIn(Transform target, float duration, Vector3 to, Action finished) {
        // The start value is captured once, so anything else moving the target during the effect
        // is overwritten every frame.
        var from = target.localPosition;

        float count = 0;
        while (true) {
            // Yielding first leaves the target untouched on the calling frame. The first step and
            // the callback come on later frames, even with duration 0.
            yield return null;

            count += Time.deltaTime;
            // Lerp clamps t to 0..1, so the last frame lands exactly on the target value. For
            // example, duration 1 and count 1.02 give t 1.02, used as 1.
            target.localPosition = Vector3.Lerp(from, to, count / duration);
            if (count >= duration)
                break;
        }

        if (finished != null)
            finished();
    }

    /// <summary>   縮放 </summary>
    public void TScale(Transform target, float duration, Vector3 to, Action finished) {
        StartCoroutine(TScaleIn(target, duration, to, finished));
    }

    /// <summary>   縮放 </summary>
    IEnumerator TScaleIn(Transform target, float duration, Vector3 to, Action finished) {
        var from = target.localScale;

        float count = 0;
        while (true) {
            yield return null;

            count += Time.deltaTime;
            target.localScale = Vector3.Lerp(from, to, count / duration);
            if (count >= duration)
                break;
        }

        if (finished != null)
            finished();
    }

    /// <summary>
    /// Only coroutine effects stop, and their callbacks never run. The DOTween path, move and
    /// look-at tweens keep going.
    /// </summary>
    public void StopAll() {
        StopAllCoroutines();
    }
#region UI
    /// <summary>   Alpha淡入淡出，UI用的 </summary>
    public void TUIAlpha(Transform target, float duration, float to, Action finished) {
        StartCoroutine(TUIAlphaIn(target, duration, to, finished));
    }

    /// <summary>   Alpha淡入淡出 ，UI用的</summary>
    IEnumerator TUIAlphaIn(Transform target, float duration, float to, Action finished) {
        // Without a UIWidget the coroutine ends at once and finished is never called.
        UIWidget widget = target.GetComponent<UIWidget>();
        if (widget != null) {
            var from = widget.alpha;

            float count = 0;
            while (true) {
                yield return null;

                count += Time.deltaTime;
                widget.alpha = Mathf.Lerp(from, to, count / duration);
                if (count >= duration)
                    break;
            }

            if (finished != null)
                finished();
        }
    }

    /// <summary>   int數字轉變  </summary>
    /// <param name="target">    要改變的Label </param>
    /// <param name="format">    Label的表示方式，依int轉換 </param>
    public void TUINumberValueI(UILabel target, string format, float duration, int from, int to, Action finished) {
        StartCoroutine(TUINumberValueIIn(target, format, duration, from, to, finished));
    }

    /// <summary>   int數字轉變 </summary>
    IEnumerator TUINumberValueIIn(UILabel target, string format, float duration, int from, int to, Action finished) {
        float count = 0;
        while (true) {
            yield return null;

            count += Time.deltaTime;
            // The cast truncates toward zero. For example, 0 to 10 at t 0.55 shows 5, and the
            // clamped last frame shows exactly to. format receives the int as {0}.
            int res = (int)Mathf.Lerp(from, to, count / duration);
            target.text = string.Format(format, res);
            if (count >= duration)
                break;
        }

        if (finished != null)
            finished();
    }

    /// <summary>   Fill漸進 </summary>
    public void TUIFillAmount(UISprite target, float duration, float to, Action finished) {
        StartCoroutine(TUIFillAmountIn(target, duration, to, finished));
    }

    /// <summary>   Fill漸進 </summary>
    IEnumerator TUIFillAmountIn(UISprite target, float duration, float to, Action finished) {
        float from = target.fillAmount;

        float count = 0;
        while (true) {
            yield return null;

            count += Time.deltaTime;

            target.fillAmount = Mathf.Lerp(from, to, count / duration);
            if (count >= duration)
                break;
        }

        if (finished != null)
            finished();
    }

    /// <summary>   Fill、color漸進 </summary>
    public void TUIFillAmountAndColor(UISprite target, float duration, float to, Color lowColor, Color fullColor, Action finished) {
        StartCoroutine(TUIFillAmountAndColorIn(target, duration, to, lowColor, fullColor, finished));
    }

    /// <summary>   Fill、color漸進 </summary>
    IEnumerator TUIFillAmountAndColorIn(UISprite target, float duration, float to, Color lowColor, Color fullColor, Action finished) {
        float from = target.fillAmount;

        float count = 0;
        while (true) {
            yield return null;
            count += Time.deltaTime;

            target.fillAmount = Mathf.Lerp(from, to, count / duration);
            // Colour follows the current fill, not elapsed time. Fill 0 gives lowColor, 1 gives
            // fullColor, and 0.25 gives a quarter of the way between.
            target.color = Color.Lerp(lowColor, fullColor, target.fillAmount);
            if (count >= duration)
                break;
        }

        if (finished != null)
            finished();
    }

#endregion
    /// <summary>  跟著路徑動畫走  </summary>
    /// <param name="target">   目標 </param>
    /// <param name="path">     路線 </param>
    /// <param name="lookAt">   路上一直看著的方向，一般是最後一個點  </param>
    /// <param name="duration"> 花費的時間 </param>
    /// <param name="finished">       結束要做的事 </param>
    public void LinearPathAndLookAt(Transform target, Vector3[] path, Vector3 lookAt, float duration, Action finished) {
        // This is a DOTween tween, not a coroutine, so StopAll does not stop it. SetLookAt keeps
        // the target facing the fixed point lookAt.
        target.DOPath(path, duration, PathType.Linear, PathMode.Full3D)
            .SetEase(Ease.Linear)
            .SetLookAt(lookAt)
            .OnComplete(() => {
                if (finished != null)
                    finished();
            });
    }

    /// <summary>   等待 Particle 播放完需耗費時間  </summary>
    /// <param name="ps">粒子系統</param>
    public void WaitParticle(ParticleSystem ps, Action finished) {
        StartCoroutine(WaitParticleIn(ps, finished));
    }

    /// <summary>   等待 Particle 播放完需耗費時間 </summary>
    IEnumerator WaitParticleIn(ParticleSystem ps, Action finished) {
        // If the system is not playing when called, finished runs at once inside WaitParticle. A looping
        // system never ends by itself, so finished waits until it is stopped.
        while (ps.isPlaying)
            yield return null;

        if (finished != null)
            finished();
    }

    /// <summary>   等待時間 </summary>
    public void WaitTime(float time, Action finished) {
        StartCoroutine(WaitTimeIn(time, finished));
    }

    /// <summary>   等待時間 </summary>
    IEnumerator WaitTimeIn(float time, Action finished) {
        // WaitForSeconds uses scaled time, as the Time.deltaTime loops do, so a time scale of 0
        // holds every effect.
        yield return new WaitForSeconds(time);
        if (finished != null)
            finished();
    }

    /// <summary>   線性移動 </summary>
    public void LinearMove(Transform target,Vector3 to, float duration, Action finished) {
        target.DOMove(to, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
            if (finished != null)
                finished();
        });
    }

    /// <summary>   線型轉向 </summary>
    /// <param name="target">    轉向目標 </param>
    /// <param name="towards">   看向的位置 </param>
    /// <param name="duration">  時間 </param>
    /// <param name="finished">        結束時要作的事 </param>
    public void LinearLookAt(Transform target, Vector3 towards, float duration, Action finished) {
        target.DOLookAt(towards, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
            if (finished != null)
                finished();
        });
    }

    /// <summary>   移動時轉向 </summary>
    /// <param name="tarPos">   目的地 </param>
    /// <param name="lookAt">   看向的位置 </param>
    public void MoveAndLookAt(Transform target, Vector3 tarPos, Vector3 lookAt, float duration, Action finished) {
        StartCoroutine(MoveAndLookAtIn(target, tarPos, lookAt, duration, finished));
    }

    /// <summary>   移動時轉向 Routine</summary>
    IEnumerator MoveAndLookAtIn(Transform target, Vector3 moPos, Vector3 laPos, float duration, Action finished) {
        // This temporary object sits at the destination and only supplies the rotation that faces
        // laPos from there; it is destroyed as soon as that is read.
        GameObject go = new GameObject("lookat");
        go.transform.position = moPos;
        Quaternion startR = target.rotation;
        go.transform.LookAt(laPos);
        Quaternion endR = go.transform.rotation;
        Destroy(go);

        // DOTween moves the position while this loop turns the rotation over the same duration. finished
        // follows the rotation loop, not the tween's completion.
        target.DOMove(moPos, duration)
            .SetEase(Ease.Linear);

        float count = 0;
        while (true) {
            yield return null;

            count += Time.deltaTime;
            target.rotation = Quaternion.Lerp(startR, endR, count / duration);

            if (count >= duration) {
                break;
            }
        }

        if (finished != null)
            finished();
    }
}
