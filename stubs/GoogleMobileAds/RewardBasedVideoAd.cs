// Stand-in for the Google Mobile Ads SDK's shared RewardBasedVideoAd: loads succeed at once and Show
// plays out opening, start, reward and closing straight away; each step is written to the log.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        // Never raised: loads do not fail and the viewer never leaves the app.
#pragma warning disable CS0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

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

        // The ad unit id of the last LoadAd; null before the first.
        public string adUnitId { get; private set; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            UnityEngine.Debug.Log("RewardBasedVideoAd.LoadAd " + adUnitId + ": loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // There is no mediation in the stand-in.
        public string MediationAdapterClassName()
        {
            return null;
        }

        public void Show()
        {
            if (!loaded)
            {
                UnityEngine.Debug.Log("RewardBasedVideoAd.Show " + adUnitId + ": not loaded");
                return;
            }
            // Cleared before the events, so a handler may load the next video.
            loaded = false;
            UnityEngine.Debug.Log("RewardBasedVideoAd.Show " + adUnitId + ": opening");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            UnityEngine.Debug.Log("RewardBasedVideoAd.Show " + adUnitId + ": started");
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            Reward reward = new Reward { Type = "reward", Amount = 1 };
            UnityEngine.Debug.Log("RewardBasedVideoAd.Show " + adUnitId + ": rewarded " + reward.Amount + " " + reward.Type);
            OnAdRewarded?.Invoke(this, reward);
            UnityEngine.Debug.Log("RewardBasedVideoAd.Show " + adUnitId + ": closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        // Drops the shared instance and its subscribers so the next run starts fresh.
        internal static void Reset()
        {
            instance = null;
        }
    }
}
