// Stand-in for the ad plugins (banner, interstitials, the store's rate link): shows no ad, only
// keeps whether the banner shows and prints what is asked for.
using System;

public static class AdNetwork
{
    public static bool BannerShown;
    public static string StoreLink = "market://details?id=com.example.game";

    public static void showAdMob()
    {
        if (!BannerShown)
        {
            Console.WriteLine("Banner shown");
        }
        BannerShown = true;
    }
    public static void stopAdMob()
    {
        if (BannerShown)
        {
            Console.WriteLine("Banner stopped");
        }
        BannerShown = false;
    }
    public static void showAdMobInterstitialBackUnity()
    {
        Console.WriteLine("Interstitial: AdMob");
    }
    public static void ShowChartBoost()
    {
        Console.WriteLine("Interstitial: ChartBoost");
    }
    public static string rateUsLink()
    {
        return StoreLink;
    }
}
