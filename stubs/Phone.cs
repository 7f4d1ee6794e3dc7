// Stand-in for the phone side of the Android bridge (the Java class that IAPMain.Start names, found
// by its class name): ads, billing, share and device services. Ads are never ready and show nothing;
// an order makes no payment and calls nothing back; share, rate, gift-code and remove-ads calls are
// logged and kept in Calls; the device switches all answer true.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phone
{
    public static class AdManager
    {
        public static readonly List<string> Calls = new List<string>();

        private static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("phone: " + call);
        }

        public static void order(int index, string paycode, string productName, int price) =>
            Record("order " + index + " " + paycode + " " + productName + " " + price + ": not paid");
        public static void ShareToWeixin(int scene, int currNum, int best) => Record("ShareToWeixin " + scene + " " + currNum + " " + best);
        public static void ShareSuccess(int gold) => Record("ShareSuccess " + gold);
        public static void GoRatePage() => Record("GoRatePage");
        public static void RemoveAllAd() => Record("RemoveAllAd");
        public static void useActivationCode() => Record("useActivationCode");

        public static void RequestRewardAd() => Record("RequestRewardAd");
        public static void ShowRewardAd() => Record("ShowRewardAd");
        public static void RequestInterstitialAd() => Record("RequestInterstitialAd");
        public static void ShowInterstitialAd() => Record("ShowInterstitialAd");
        public static void RequestReliveVideoAd() => Record("RequestReliveVideoAd");
        public static void ShowReliveAd() => Record("ShowReliveAd");
        public static void ShowBannerAd() => Record("ShowBannerAd");
        public static bool IsRewardReady() => false;
        public static bool IsInterstitialAdReady() => false;
        public static bool IsReliveReady() => false;

        public static bool IsCanShare() => true;
        public static bool IsCanRate() => true;
        public static bool IsCanCharge() => true;
        public static bool IsCanGiftcode() => true;

        public static string getDeviceId() => Environment.MachineName;
        public static string GetChannelName() => "default";
    }
}
