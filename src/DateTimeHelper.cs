using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// 世界时间：向时间服务器请求时间戳（两个字符，再是1970年UTC起的毫秒数）。
/// </summary>
public static class DateTimeHelper
{
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    /// <summary>
    /// Asks the world-time server at GameSettings.timeUrl; cb gets its answer on the player loop, or null
    /// when the request fails.
    /// </summary>
    public static void GetTimeStamp(Action<string> cb)
    {
        string url = GameSettings.Current.timeUrl;
        System.Threading.Tasks.Task<string> t = http.GetStringAsync(url);
        // a coroutine waits for the request
        LogicHelper.WaitUntil(() => t.IsCompleted, () =>
        {
            string answer = t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? t.Result : null;
            if (answer == null)
                Debug.LogWarning("[DateTimeHelper] time request failed: " + url);
            if (cb != null) cb(answer);
        });
    }

    /// <summary>
    /// The local date of a stamp (milliseconds since 1970 UTC, without the two leading characters);
    /// an empty or bad stamp gives DateTime.MinValue.
    /// </summary>
    public static DateTime GetWorldDate(string stamp)
    {
        long ms;
        if (!long.TryParse(stamp, out ms))
            return DateTime.MinValue;
        return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
    }

    /// <summary>
    /// True while world and saved lie in the same window between two daily resets (each {hour, minute,
    /// second}); false once a reset has passed between them (the caller then refreshes).
    /// </summary>
    public static bool Cross(DateTime world, DateTime saved, List<int[]> resetTimes)
    {
        return WindowStart(world, resetTimes) == WindowStart(saved, resetTimes);
    }

    // The latest reset at or before t.
    static DateTime WindowStart(DateTime t, List<int[]> resetTimes)
    {
        DateTime best = DateTime.MinValue;
        for (int d = -1; d <= 0; d++)
        {
            if (t.Date == DateTime.MinValue.Date && d < 0) continue;
            DateTime day = t.Date.AddDays(d);
            foreach (int[] r in resetTimes)
            {
                DateTime at = day.AddHours(r[0]).AddMinutes(r[1]).AddSeconds(r[2]);
                if (at <= t && at > best) best = at;
            }
        }
        return best;
    }
}
