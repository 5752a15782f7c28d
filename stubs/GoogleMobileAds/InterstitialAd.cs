// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): an interstitial ad; a load fails unless a test filled it with StandInFill
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Unlike the SDK, adUnitId and the request are ignored, each StandInFill serves only the next
    /// LoadAd, results arrive through AdEvents.Post rather than from the network, and Show raises
    /// OnAdOpening and OnAdClosed together with no ad on screen.
    /// </summary>
    public class InterstitialAd
    {
        // テストが与えた次の広告 (代役だけのもの)
        private static bool fill;

        private bool loaded;
        private bool destroyed;

        static InterstitialAd()
        {
            AdEvents.Resetting += () =>
            {
                fill = false;
            };
        }

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        // 広告を押してアプリを離れる人はいないので、起きない
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        // Stand-in only (not in the SDK): the next load of an interstitial gets an ad.
        public static void StandInFill()
        {
            fill = true;
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                return;
            }
            bool filled = fill;
            fill = false;
            AdEvents.Post(() =>
            {
                if (destroyed)
                {
                    return;
                }
                if (!filled)
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = AdEvents.NoFillMessage });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        // 開いて、閉じる
        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            loaded = false;
            AdEvents.Post(() =>
            {
                if (destroyed)
                {
                    return;
                }
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
