/*
 * Connects the Google Mobile Ads SDK to AdsManager as the "admob" platform. On Awake it registers
 * with the manager and reads the manager's zone table for "admob". From that table it creates and
 * loads one InterstitialAd for each interstitial ad unit and loads the shared rewarded video
 * instance. Show and Load pick interstitial or rewarded by whether the ad unit id is a key of
 * interstitialAdDict. One set of SDK event handlers serves both ad kinds, tells them apart by the
 * sender's type, reports loads, failures, rewards and closes to the manager, and reloads each ad
 * after it closes.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsAdMob : MonoBehaviour, IAdsPlatform
{
    private AdsManager manager;
    private RewardBasedVideoAd rewardBasedVideoAd;
    /// <summary>
    /// Keyed by ad unit id, not by the game's zone name; each value is the live InterstitialAd for
    /// that unit.
    /// </summary>
    private Dictionary<string, InterstitialAd> interstitialAdDict;
    private string appId = "YOUR_ADMOB_APP_ID";

    public string Name
    {
        get { return "admob"; }
    }

    public AdsManager AdsManager
    {
        set { manager = value; }
    }

    /// <summary>
    /// Copies the AdZoneIdType values registered under "admob" into an array; the zone-name keys
    /// are dropped because only ad unit ids and ad types are used here.
    /// </summary>
    private AdZoneIdType[] GetZoneIdTypes()
    {
        if(!manager.zoneIdDictByAdsPlatform.ContainsKey(Name))
        {
            UnityEngine.Debug.LogWarning("adcolony zoneid not exist!!");
            return null;
        }

        Dictionary<string, AdZoneIdType> zoneIdDict = manager.zoneIdDictByAdsPlatform[Name];
        AdZoneIdType[] zoneIdArray = new AdZoneIdType[zoneIdDict.Count];
        
        int i = 0;
        foreach(var zoneId in zoneIdDict.Values)
        {
            zoneIdArray[i] = zoneId;
            i++;
        }
        return zoneIdArray;
    }


    void Awake()
    {
        // The manager must be set first because registration and GetZoneIdTypes both read it;
        // AdsManager adds this component to its own GameObject, so GetComponent finds it there.
        this.AdsManager = GetComponent<AdsManager>();
        manager.AdsPlatformInitialized(this);

        MobileAds.Initialize(appId);
        AdZoneIdType[] adZoneIdTypes = GetZoneIdTypes();

        // The rewarded video object is the SDK's single shared instance, so its handlers are
        // attached once and each load passes the ad unit id explicitly.
        this.rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        this.interstitialAdDict = new Dictionary<string, InterstitialAd>();

        this.rewardBasedVideoAd.OnAdLoaded += this.HandleOnAdLoaded;
        this.rewardBasedVideoAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        this.rewardBasedVideoAd.OnAdOpening += this.HandleOnAdOpening;
        this.rewardBasedVideoAd.OnAdStarted += this.HandleOnAdStarted;
        this.rewardBasedVideoAd.OnAdRewarded += this.HandleOnAdRewarded;
        this.rewardBasedVideoAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
        this.rewardBasedVideoAd.OnAdClosed += this.HandleOnAdClosed;

        bool isSetReward = false;
        string rewardPlacementId = "";
        // Each interstitial entry gets its own object and an immediate load; for rewarded entries
        // only the id is remembered, so with several rewarded entries only the last one is loaded.
        for (int i = 0;i < adZoneIdTypes.Length; i++)
        {
            AdZoneIdType zoneIdType = adZoneIdTypes[i];
            if (zoneIdType.adType == EAdsType.Interstitial)
            {
                InterstitialAd interstitialAd = new InterstitialAd(zoneIdType.zoneId);
                interstitialAd.OnAdLoaded += this.HandleOnAdLoaded;
                interstitialAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
                interstitialAd.OnAdOpening += this.HandleOnAdOpening;
                interstitialAd.OnAdClosed += this.HandleOnAdClosed;
                interstitialAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

                this.interstitialAdDict.Add(zoneIdType.zoneId, interstitialAd);
                LoadInterstitialAd(zoneIdType.zoneId);
            }
            else if(zoneIdType.adType == EAdsType.RewardedVideo)
            {
                isSetReward = true;
                rewardPlacementId = zoneIdType.zoneId;
            }
        }
        if(isSetReward)
        {
            LoadVideoAd(rewardPlacementId);
        }
    }

    private void LoadVideoAd(string placementId)
    {
        AdRequest request = new AdRequest.Builder()
                                            .AddTestDevice("YOUR_TEST_DEVICE_ID")
                                            .Build();
        this.rewardBasedVideoAd.LoadAd(request, placementId);
    }

    /// <summary>
    /// Does nothing when the id has no registered interstitial, so only ids added in Awake or
    /// HandleOnAdClosed can be loaded.
    /// </summary>
    private void LoadInterstitialAd(string placementId)
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
                            .AddTestDevice("YOUR_TEST_DEVICE_ID")
                            .AddTestDevice("YOUR_SECOND_TEST_DEVICE_ID")
                            .Build();

        if (interstitialAdDict.ContainsKey(placementId))
        {
            interstitialAdDict[placementId].LoadAd(request);
        }
    }

    /// <summary>
    /// Always false, so AdsManager's zone-less fallback in IsReady never selects this platform.
    /// </summary>
    public bool IsReady()
    {
        UnityEngine.Debug.LogWarning("AdMob not support this method [IsReady()]. you must use zoneId!!");
        return false;
    }

    /// <summary>
    /// For interstitials the ad stored for that id decides; for rewarded video placementId is
    /// ignored and the shared instance's load state decides.
    /// </summary>
    public bool IsReady(string placementId, EAdsType adType)
    {
        UnityEngine.Debug.Log("AdsAbmob Ad IsReady()");
        if (adType == EAdsType.Interstitial)
        {
            if (interstitialAdDict.ContainsKey(placementId))
            {
                InterstitialAd interstitialAd = interstitialAdDict[placementId];
                if (interstitialAd != null)
                {
                    UnityEngine.Debug.Log("AdsAbmob Ad IsReady return " + interstitialAd.IsLoaded());
                    return interstitialAd.IsLoaded();
                }
            }
               
        }
        else if (adType == EAdsType.RewardedVideo)
        {
            if (rewardBasedVideoAd.IsLoaded())
            {
                return true;
            }
        }

        return false;
    }

    public void Show()
    {
        UnityEngine.Debug.LogWarning("AdMob not support this method [Show()]. you must use zoneId!!");
    }

    /// <summary>
    /// Any id not registered as an interstitial is shown as rewarded video, including zone names
    /// AdsManager passes through unmapped.
    /// </summary>
    public void Show(string placement)
    {
        UnityEngine.Debug.Log("AdsAbmob Show() :" + placement);

        if (interstitialAdDict.ContainsKey(placement))
        {
            InterstitialAd interstitialAd = interstitialAdDict[placement];
            if (interstitialAd != null)
            {
                UnityEngine.Debug.Log("AdsAbmob interstitialAd - Show() :" + placement);
                interstitialAd.Show();
            }
        }
        else
        {
            UnityEngine.Debug.Log(string.Format("AdsAbmob rewardBasedVideoAd - Show({0}::Mediation{1}", placement, rewardBasedVideoAd.MediationAdapterClassName()));
            rewardBasedVideoAd.Show();
        }
    }

    /// <summary>
    /// Same dispatch as Show: an unregistered id starts a rewarded video load with that id.
    /// </summary>
    public void Load(string placementId)
    {
        if (interstitialAdDict.ContainsKey(placementId))
        {
            LoadInterstitialAd(placementId);
        }
        else
        {
            LoadVideoAd(placementId);
        }
    }

    #region Video Ad Listener

    /// <summary>
    /// Reports a load to the manager whichever ad finished, which puts "admob" into the manager's
    /// loaded set.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        if (sender is RewardBasedVideoAd)
        {
            RewardBasedVideoAd video = (RewardBasedVideoAd)sender;
            UnityEngine.Debug.Log("RewardVideo ad loaded.:" + video.adUnitId);
        }
        else
        {
            InterstitialAd ad = (InterstitialAd)sender;
            UnityEngine.Debug.Log("InterstitialAd ad loaded." + ad.adUnitId);
            
        }

        this.manager.AdsLoadComplete(this);
    }

    /// <summary>
    /// A failure of any single ad takes "admob" out of the manager's loaded set, even while other
    /// ads stay loaded.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        UnityEngine.Debug.Log("RewardVideo Failed to load: " + args.Message);
        manager.AdsLoadFail(this);
    }

    public void HandleOnAdOpening(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("RewardVideo ad opening.");
    }

    public void HandleOnAdStarted(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("RewardVideo ad started playing.");
    }

    public void HandleOnAdRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        UnityEngine.Debug.Log("User rewarded with: " + amount.ToString() + " " + type);

        // A reward reports Finished; the close that follows still reports Skipped through
        // HandleOnAdClosed.
        this.manager.AdsCallbackhandler(EAdsResult.Finished);
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        UnityEngine.Debug.Log("RewardVideo ad LeavingApplication.");
    }

    /// <summary>
    /// Reloads the ad that closed so the next show has content, then reports Skipped for every
    /// close.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        if(sender is RewardBasedVideoAd)
        {
            UnityEngine.Debug.Log("RewardVideo ad did closed.");

            RewardBasedVideoAd rewardedAd = (RewardBasedVideoAd)sender;
            LoadVideoAd(rewardedAd.adUnitId);

        }
        else
        {
            UnityEngine.Debug.Log("############# Interstitial ad did closed.");
            InterstitialAd ad = (InterstitialAd)sender;
            string zoneId = ad.adUnitId;
            UnityEngine.Debug.Log("Interstitial ad zoneid is " + zoneId);
            // The old entry is removed and destroyed before a fresh InterstitialAd for the same
            // unit is built, because an SDK interstitial object is shown only once; removing first
            // keeps the later Add from throwing on the same key.
            interstitialAdDict.Remove(zoneId);
            ad.Destroy();

            InterstitialAd interstitialAd = new InterstitialAd(zoneId);
            interstitialAd.OnAdLoaded += this.HandleOnAdLoaded;
            interstitialAd.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
            interstitialAd.OnAdOpening += this.HandleOnAdOpening;
            interstitialAd.OnAdClosed += this.HandleOnAdClosed;
            interstitialAd.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
            interstitialAdDict.Add(zoneId, interstitialAd);
            LoadInterstitialAd(zoneId);
        }

        this.manager.AdsCallbackhandler(EAdsResult.Skipped);
    }

    #endregion

}
