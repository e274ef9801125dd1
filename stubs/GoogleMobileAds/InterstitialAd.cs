// Stand-in for the Google Mobile Ads SDK's InterstitialAd: loads succeed at once and Show plays out
// opening and closing straight away; each step is written to the log.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded;

        // Never raised: loads do not fail and the viewer never leaves the app.
#pragma warning disable CS0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public string adUnitId { get; private set; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            UnityEngine.Debug.Log("InterstitialAd.LoadAd " + adUnitId + ": loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                UnityEngine.Debug.Log("InterstitialAd.Show " + adUnitId + ": not loaded");
                return;
            }
            // Cleared before the events, so a handler may reload or destroy this ad.
            loaded = false;
            UnityEngine.Debug.Log("InterstitialAd.Show " + adUnitId + ": opening");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            UnityEngine.Debug.Log("InterstitialAd.Show " + adUnitId + ": closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            UnityEngine.Debug.Log("InterstitialAd.Destroy " + adUnitId);
        }
    }
}
