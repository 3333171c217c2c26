using UnityEngine;

/// <summary>
/// Rewarded videos (through the ad SDK): a video watched to the end counts one view in GameData.watch_times
/// and sets playedVideo, which the gift panel reads to refresh its progress.
/// </summary>
public class MoreAppHandler : UISingleton<MoreAppHandler>
{
    public static bool playedVideo;

    public bool HasRewardedVideo()
    {
        return Ads.RewardedVideo.IsReady();
    }

    public void ShowRewardedVideo()
    {
        Ads.RewardedVideo.Show(watched =>
        {
            if (watched)
            {
                DataManager.I.currData.watch_times++;
                playedVideo = true;
            }
        });
    }
}
