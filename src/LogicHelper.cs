using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs callbacks later on the player loop (coroutines of a hidden runner object).
/// </summary>
public static class LogicHelper
{
    public static void WaitUntil(Func<bool> condition, Action cb)
    {
        Runner.Instance.StartCoroutine(Until(condition, cb));
    }

    public static void WaitOneFrame(Action cb)
    {
        Runner.Instance.StartCoroutine(OneFrame(cb));
    }

    public static void WaitForSeconds(Action cb, float seconds)
    {
        Runner.Instance.StartCoroutine(Seconds(cb, seconds));
    }

    // Runs the callback now when there is one.
    public static void ExcuteCB(Action cb)
    {
        if (cb != null)
        {
            cb();
        }
    }

    static IEnumerator Until(Func<bool> condition, Action cb)
    {
        while (!condition())
        {
            yield return null;
        }
        ExcuteCB(cb);
    }

    static IEnumerator OneFrame(Action cb)
    {
        yield return null;
        ExcuteCB(cb);
    }

    static IEnumerator Seconds(Action cb, float seconds)
    {
        yield return new UnityEngine.WaitForSeconds(seconds);
        ExcuteCB(cb);
    }

    // The hidden object whose coroutines run the waits.
    public class Runner : MonoSingleton<Runner>
    {
    }
}
