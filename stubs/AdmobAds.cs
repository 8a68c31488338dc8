// Stand-in for the ads service (AdmobAds): each banner, interstitial and ad call prints a line,
// and the stand-in keeps which banners show.
using System;
using System.Collections.Generic;

public class AdmobAds
{
    public static AdmobAds Ads = new AdmobAds();
    public static bool IsAdmobe = true;

    public readonly HashSet<string> banners = new HashSet<string>();

    void Show(string banner)
    {
        banners.Add(banner);
        Console.WriteLine("[ads] show " + banner);
    }

    void Remove(string banner)
    {
        banners.Remove(banner);
        Console.WriteLine("[ads] remove " + banner);
    }

    public void ShowTopCentreBanner() => Show("TopCentre");
    public void RemoveTopCentreBanner() => Remove("TopCentre");
    public void ShowBottomCentreBanner() => Show("BottomCentre");
    public void RemoveBottomCentreBanner() => Remove("BottomCentre");
    public void ShowBottomLargeBannerPortrait() => Show("BottomLargePortrait");
    public void RemoveBottomLargeBannerPortrait() => Remove("BottomLargePortrait");

    public void RemoveAllBanners()
    {
        banners.Clear();
        Console.WriteLine("[ads] remove all banners");
    }

    public void ShowInterstitial() => Console.WriteLine("[ads] interstitial");
    public void LevelCompleteOrPauseAdsCall() => Console.WriteLine("[ads] level complete or pause ad");
    public void LevelFailedAdsCall() => Console.WriteLine("[ads] level failed ad");
}
