/*
 * Checks CustomMotion's timed effects against the engine's simulated clock, which runs 30 frames a
 * second. Each call waits a frame, moves its value in equal steps over the duration, ends exactly
 * on the target value and calls back once. StopAll halts TScale's coroutine, but LinearMove still
 * reaches its end.
 */
using System;
using UnityEngine;
using Xunit;

// CustomMotion's effects through the player loop.
public class CustomMotionTests
{
    /// <summary>
    /// A new component for each test, since xUnit builds a new instance per test.
    /// </summary>
    readonly CustomMotion motion;

    public CustomMotionTests()
    {
        Engine.Reset();
        motion = new GameObject("CustomMotion").AddComponent<CustomMotion>();
    }

    [Fact]
    public void TPos_MovesTheTargetOverTheDurationThenCallsBack()
    {
        Transform target = new GameObject("target").transform;
        int calls = 0;
        motion.TPos(target, 1f, new Vector3(3f, 0f, 0f), () => calls++);

        Assert.Equal(Vector3.zero, target.localPosition);   // the first step waits a frame
        Engine.Frame();
        // At 30 frames a second, one frame covers 1/30 of the one-second move: 3 / 30 = 0.1.
        Assert.Equal(0.1f, target.localPosition.x, 4);      // 1/30 of the way

        Assert.True(Engine.RunUntil(() => calls > 0, 2f));
        Assert.Equal(new Vector3(3f, 0f, 0f), target.localPosition);
        // The callback comes about one second of simulated time in.
        Assert.InRange(Time.time, 0.99f, 1.1f);
        // Running half a second more shows the callback is not called again.
        Engine.Run(0.5f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void WaitTime_CallsBackOnTheFirstFrameThatReachesTheTime()
    {
        bool called = false;
        motion.WaitTime(0.5f, () => called = true);

        Engine.Run(0.5f);       // frames at 0 .. 0.4667 s
        Assert.False(called);
        Engine.Frame();         // the frame at 0.5 s
        Assert.True(called);
    }

    [Fact]
    public void EveryOtherCall_ReachesItsValueAndCallsBack_StopAllStopsTheCoroutines()
    {
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform, c = new GameObject("c").transform;
        Transform d = new GameObject("d").transform, e = new GameObject("e").transform;
        UISprite s1 = new GameObject("s1").AddComponent<UISprite>(), s2 = new GameObject("s2").AddComponent<UISprite>();
        UILabel label = new GameObject("label").AddComponent<UILabel>();
        ParticleSystem ps = new GameObject("ps").AddComponent<ParticleSystem>();
        ps.Play();
        int calls = 0;
        Action done = () => calls++;
        motion.TScale(a, 0.5f, new Vector3(2f, 2f, 2f), done);
        motion.TUIAlpha(s1.transform, 0.5f, 0.25f, done);
        motion.TUINumberValueI(label, "{0} pts", 0.5f, 0, 10, done);
        motion.TUIFillAmount(s1, 0.5f, 0.5f, done);
        motion.TUIFillAmountAndColor(s2, 0.5f, 0f, new Color(1f, 0f, 0f, 1f), Color.white, done);
        motion.LinearPathAndLookAt(b, new[] { new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 1f) }, new Vector3(5f, 0f, 5f), 0.5f, done);
        motion.WaitParticle(ps, done);
        motion.LinearMove(c, new Vector3(0f, 3f, 0f), 0.5f, done);
        motion.MoveAndLookAt(d, new Vector3(4f, 0f, 0f), new Vector3(4f, 0f, -10f), 0.5f, done);
        motion.LinearLookAt(e, new Vector3(0f, 0f, -5f), 0.5f, done);

        // The nine half-second effects are done by 0.9 s; WaitParticle waits for the particle
        // system to stop.
        Engine.Run(0.9f);
        Assert.Equal(9, calls);     // the particle system plays for a second
        Engine.Run(0.3f);
        Assert.Equal(10, calls);
        Assert.Equal(new Vector3(2f, 2f, 2f), a.localScale);
        Assert.Equal(new object[] { 0.25f, 0.5f, "10 pts", 0f, 0f }, new object[] { s1.alpha, s1.fillAmount, label.text, s2.fillAmount, s2.color.g });
        Assert.Equal(new[] { new Vector3(1f, 0f, 1f), new Vector3(0f, 3f, 0f), new Vector3(4f, 0f, 0f) }, new[] { b.position, c.position, d.position });
        Assert.Equal(1f, Math.Abs(d.rotation.y), 4);   // turned to face -z
        Assert.Equal(1f, Math.Abs(e.rotation.y), 4);

        // Both effects are restarted and then StopAll runs. TScale never leaves 2, while
        // LinearMove reaches Vector3.zero and adds its one callback.
        motion.TScale(a, 0.5f, Vector3.one, done);
        motion.LinearMove(c, Vector3.zero, 0.5f, done);
        motion.StopAll();
        Engine.Run(1f);
        Assert.Equal(11, calls);    // only the tween went on
        Assert.Equal(new[] { new Vector3(2f, 2f, 2f), Vector3.zero }, new[] { a.localScale, c.position });
    }
}
