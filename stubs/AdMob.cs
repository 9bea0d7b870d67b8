// Stand-in for the AdMob ad service. No ad can be shown here: ShowVideoBanner reports the rewarded
// video as not shown, unless a test's own call has made one video available.
using System;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static AdMob Instance;

    public static event Action OnRewardedVideoShown;
    public static event Action OnRewardedVideoNotShown;

    public bool useRewardBasedVideo = true;
    bool videoAvailable;

    void Awake()
    {
        Instance = this;
    }

    public void ShowVideoBanner()
    {
        bool shown = videoAvailable;
        videoAvailable = false;
        if (shown)
            OnRewardedVideoShown?.Invoke();
        else
            OnRewardedVideoNotShown?.Invoke();
    }

    /// <summary>For tests only: the game and the start never call this.</summary>
    public void MakeVideoAvailableForTest()
    {
        videoAvailable = true;
    }
}
