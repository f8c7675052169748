// Stand-in for the game's Chartboost ads wrapper (ChartboostHandler): no ad network is reachable,
// so no ad is shown and a rewarded video always fails (its fail callback runs).
using System;
using UnityEngine;

public static class ChartboostHandler
{
    public const string CosmicKittens_AfterLoseMatch = "AfterLoseMatch";
    public const string CosmicKittens_AfterWinMatch = "AfterWinMatch";

    /// <summary>Would show an interstitial ad at location: none is available.</summary>
    public static void ShowAd(string location)
    {
        Debug.Log("ChartboostHandler: no ad to show at " + location);
    }

    /// <summary>
    /// Would play a rewarded video at location, then call onReward (0 no reward, 1 reward, -1 no
    /// video). No video is available: onFail runs instead.
    /// </summary>
    public static void ShowRewardedVideo(string location, Action<int> onReward, Action onFail)
    {
        Debug.Log("ChartboostHandler: no rewarded video available at " + location);
        if (onFail != null) onFail();
    }
}
