using UnityEngine;
using Xunit;

// CustomMotion's effects through the player loop.
public class CustomMotionTests
{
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
        Assert.Equal(0.1f, target.localPosition.x, 4);      // 1/30 of the way

        Assert.True(Engine.RunUntil(() => calls > 0, 2f));
        Assert.Equal(new Vector3(3f, 0f, 0f), target.localPosition);
        Assert.InRange(Time.time, 0.99f, 1.1f);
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
}
