// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the rewarded video singleton; a load fails unless a test filled it with StandInFill
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Unlike the SDK, adUnitId and the request are ignored, a StandInFill reward serves only the
    /// next LoadAd, and Show plays nothing: one posted callback raises opening, started, rewarded
    /// with a copy of that reward, and closed.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        // テストが与えた次の広告の報酬 (代役だけのもの)
        private static Reward fill;

        private Reward loadedReward;

        static RewardBasedVideoAd()
        {
            AdEvents.Resetting += () =>
            {
                instance = null;
                fill = null;
            };
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        // 広告を押してアプリを離れる人はいないので、起きない
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        // Stand-in only (not in the SDK): the next load gets an ad that gives this reward when shown.
        public static void StandInFill(Reward reward)
        {
            fill = reward;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Reward reward = fill;
            fill = null;
            AdEvents.Post(() =>
            {
                if (reward == null)
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = AdEvents.NoFillMessage });
                    return;
                }
                loadedReward = reward;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loadedReward != null;
        }

        // 開いて、最後まで見て報酬を受け取り、閉じる
        public void Show()
        {
            Reward reward = loadedReward;
            if (reward == null)
            {
                return;
            }
            loadedReward = null;
            AdEvents.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward { Type = reward.Type, Amount = reward.Amount });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
