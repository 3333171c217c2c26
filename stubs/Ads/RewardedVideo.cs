// Stand-in for the ad SDK's rewarded video: a video is always ready, and showing one reports it watched to the
// end (the SDK's finished callback) on the next frame.
using System;
using UnityEngine;

namespace Ads
{
    public static class RewardedVideo
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(Action<bool> finished)
        {
            Engine.Post(() => finished(true));
        }
    }
}
