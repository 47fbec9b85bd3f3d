// Stand-in for the ad service, not the real one: no ad is ever shown, and a reward video counts
// as watched to the end at once.
using UnityEngine.Events;

public class ManagerAds
{
    public static ManagerAds Instance = new ManagerAds();
    public static UnityAction callbackVideo;
    public BannerView bannerView = new BannerView();

    public void ShowFull() { }

    public void ShowRewardBasedVideo() => callbackVideo?.Invoke();
}

public class BannerView
{
    public void Show() { }
    public void Hide() { }
}
