/*
 * Chooses an ad platform, loads and shows ads by game zone name, and turns platform callbacks into
 * NotificationCenter messages. zoneIdDictByAdsPlatform maps platform name to zone name to ad unit
 * id and type. InitPlacement fills it in Awake before the AdsAdMob component is added, because
 * that component reads it in its own Awake. A platform sits in adsPlatformDict once registered but
 * enters loadedAdsDict only after a load succeeds. IsReady must run before ShowAds because it sets
 * readyAdsPlatform, and currentZoneId holds the zone last set by IsReady, LoadAd or ShowAds, which
 * every notification reports.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Pairs a platform ad unit id with its ad type; the game's zone name is the dictionary key it is
/// stored under.
/// </summary>
public class AdZoneIdType
{
    public string zoneId;
    public EAdsType adType;

    public AdZoneIdType(string zoneId, EAdsType adType)
    {
        this.zoneId = zoneId;
        this.adType = adType;
    }
}

public class AdsManager : MonoBehaviour
{
    private IAdsPlatform readyAdsPlatform = null;
    /// <summary>
    /// Platform names in the order IsReady and LoadAd try them; only "admob" is listed.
    /// </summary>
    private string[] priority = new string[] { "admob" };
    private Dictionary<string, IAdsPlatform> loadedAdsDict = new Dictionary<string, IAdsPlatform>();
    private Dictionary<string, IAdsPlatform> adsPlatformDict = new Dictionary<string, IAdsPlatform>();
    private string currentZoneId = null;

    public Dictionary<string, Dictionary<string, AdZoneIdType>> zoneIdDictByAdsPlatform = new Dictionary<string, Dictionary<string, AdZoneIdType>>();

    public int interstialAdShowCount = 0;

    private static AdsManager __instance;

    /// <summary>
    /// Returns the scene's AdsManager or creates one on a new GameObject, kept across scene loads;
    /// creating it runs Awake, which adds the AdMob platform.
    /// </summary>
    public static AdsManager Instance
    {
        get
        {
            if(__instance == null)
            {
                __instance = GameObject.FindObjectOfType<AdsManager>();
                if(__instance == null)
                {
                    __instance = new GameObject("AdsManager").AddComponent<AdsManager>();
                }
                DontDestroyOnLoad(__instance.gameObject);
            }
            return __instance;
        }
    }



    void Awake()
    {
        // The count includes this object, so any second AdsManager destroys its own GameObject at
        // once and skips setup.
        if(FindObjectsOfType<AdsManager>().Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        // Must come before AddComponent: AddComponent runs AdsAdMob.Awake immediately, and that
        // reads the zone table.
        InitPlacement();
        interstialAdShowCount = 0;
        gameObject.AddComponent<AdsAdMob>();
    }

    private void OnDestroy()
    {
        // Clears the static only when this object is the cached instance, so a destroyed duplicate
        // leaves it intact.
        if(__instance != null && __instance == this)
        {
            __instance = null;
        }
    }



    private void InitPlacement()
    {

        Dictionary<string, AdZoneIdType> zoneDict = new Dictionary<string, AdZoneIdType>();
        zoneDict.Add("GameStart", new AdZoneIdType("YOUR_ADMOB_INTERSTITIAL_ID", EAdsType.Interstitial));

        Dictionary<string, AdZoneIdType> zoneDictByAmazon = new Dictionary<string, AdZoneIdType>();
        zoneDictByAmazon.Add("GameStart", new AdZoneIdType("YOUR_ADMOB_INTERSTITIAL_ID_AMAZON", EAdsType.Interstitial));

        // Amazon devices get a different interstitial ad unit under the same "GameStart" zone
        // name.
        if (Utility.IsAmazonDevice)
        {
            zoneIdDictByAdsPlatform.Add("admob", zoneDictByAmazon);
        }
        else
        {
            zoneIdDictByAdsPlatform.Add("admob", zoneDict);
        }
    }

    /// <summary>
    /// Example: IsReady("GameStart") after an AdMob load finds "admob" in loadedAdsDict, looks up
    /// that zone's ad unit id and Interstitial type, and asks AdsAdMob whether that interstitial is
    /// loaded; true stores the platform in readyAdsPlatform. A null or unmapped zone falls back to
    /// the parameterless IsReady, and if no platform is ready readyAdsPlatform is reset to null.
    /// </summary>
    public bool IsReady(string zoneId)
    {
        for(int i = 0; i < priority.Length;i++)
        {
            string platformName = priority[i];
            Debug.Log("ads platform check = " + platformName);
            if (loadedAdsDict.ContainsKey(platformName))
            {
                IAdsPlatform platform = loadedAdsDict[platformName];
                if (zoneId != null && zoneIdDictByAdsPlatform.ContainsKey(platformName) && zoneIdDictByAdsPlatform[platformName].ContainsKey(zoneId))
                {
                    currentZoneId = zoneId;
                    AdZoneIdType adZoneIdType = zoneIdDictByAdsPlatform[platformName][zoneId];
                    string placementId = adZoneIdType.zoneId;
                    EAdsType adType = adZoneIdType.adType;
                    if (platform.IsReady(placementId, adType))
                    {
                        readyAdsPlatform = platform;
                        Debug.Log(string.Format("ready platform {0}", platform.Name));
                        return true;
                    }
                    else
                    {
                        Debug.Log(string.Format("not ready platform {0}", platform));
                    }
                }
                else
                {
                    if (platform.IsReady())
                    {
                        readyAdsPlatform = platform;
                        Debug.Log(string.Format("ready platform {0}", platform.Name));
                        return true;
                    }
                    else
                    {
                        Debug.Log(string.Format("not ready platform {0}", platform));
                    }
                }
            }
            else
            {
                Debug.LogWarning("not exist platform name : " + platformName);
            }

        }
        readyAdsPlatform = null;
        return false;
    }

    public void LoadAd(string zoneId)
    {
        Debug.Log("AdsManager.LoadAd :" + zoneId);
        for (int i = 0; i < priority.Length; i++)
        {
            string platformName = priority[i];
            Debug.Log("ads platform check = " + platformName);

            if (adsPlatformDict.ContainsKey(platformName))
            {
                IAdsPlatform platform = adsPlatformDict[platformName];
                
                currentZoneId = zoneId;
                // An unknown zoneId throws KeyNotFoundException here, as the nested lookup is not
                // checked first.
                string placementId = zoneIdDictByAdsPlatform[platformName][zoneId].zoneId;
                platform.Load(placementId);
                continue;
            }
            else
            {
                Debug.LogWarning("not exist platform name : " + platformName);
            }
        }
    }

    /// <summary>
    /// With Conditional, calls to this and the other marked methods are compiled out unless USE_AD
    /// is defined where they are called.
    /// </summary>
    [Conditional("USE_AD")]
    public void ShowAds()
    {
        if (readyAdsPlatform != null)
        {
            readyAdsPlatform.Show();
        }
    }

    [Conditional("USE_AD")]
    public void ShowAds(string zoneId)
    {
        // Uses the platform chosen by the last successful IsReady; a zone with no mapping is
        // handed to the platform as the placement id itself.
        if (readyAdsPlatform != null)
        {
            string adsPlatformName = readyAdsPlatform.Name;
            if(zoneIdDictByAdsPlatform.ContainsKey(adsPlatformName))
            {
                Dictionary<string, AdZoneIdType> zoneIdDict = zoneIdDictByAdsPlatform[adsPlatformName];
                if(zoneIdDict.ContainsKey(zoneId))
                {
                    currentZoneId = zoneId;
                    string placementId = zoneIdDict[zoneId].zoneId;
                    readyAdsPlatform.Show(placementId);
                }
                else
                {
                    currentZoneId = zoneId;
                    readyAdsPlatform.Show(zoneId);
                }
            }
            else
            {
                currentZoneId = zoneId;
                readyAdsPlatform.Show(zoneId);
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("AdPlatformNotReady");
        }
    }

    [Conditional("USE_AD")]
    public void AdsPlatformInitialized(IAdsPlatform platform)
    {
        // Registration lets LoadAd reach the platform, but IsReady does not consider it until a
        // load completes.
        adsPlatformDict[platform.Name] = platform;
    }

    [Conditional("USE_AD")]
    public void AdsLoadComplete(IAdsPlatform platform)
    {
        if (platform == null)
            return;

        loadedAdsDict[platform.Name] = platform;

        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            Dictionary<string, object> logInfo = new Dictionary<string, object>();
            logInfo.Add("state", EAdsReadyState.Ready);
            logInfo.Add("zoneId", currentZoneId);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, logInfo, 0.1f);
        }
    }

    [Conditional("USE_AD")]
    public void AdsLoadFail(IAdsPlatform platform)
    {
        // Any failed load drops the platform from the loaded set, so IsReady skips it until
        // another load succeeds.
        if (loadedAdsDict.ContainsKey(platform.Name))
        {
            loadedAdsDict.Remove(platform.Name);
        }

        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            Dictionary<string, object> fail = new Dictionary<string, object>();
            fail.Add("state", EAdsReadyState.NotReady);
            fail.Add("zoneId", currentZoneId);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_RequestFinished, fail, 0.1f);
        }
    }

    /// <summary>
    /// When watch finished, This callback will be called.
    /// </summary>
    /// <param name="result">Reward Type.</param>
    [Conditional("USE_AD")]
    public void AdsCallbackhandler(EAdsResult result)
    {
        // The switch only logs; listeners learn the result from the WatchFinished message posted
        // below.
        switch (result)
        {
            case EAdsResult.Finished:
                Debug.Log("AdsManager :: Ad Finished. Rewarding player...");
                break;
            case EAdsResult.Skipped:
                Debug.Log("AdsManager :: Ad skipped. Son, I am dissapointed in you");
                break;
            case EAdsResult.Failed:
                Debug.Log("AdsManager :: I swear this has never happened to me before");
                break;
        }

        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            Dictionary<string, object> logInfo = new Dictionary<string, object>();
            logInfo.Add("result", result);
            logInfo.Add("zoneId", currentZoneId);
            SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AdsManager_Ads_WatchFinished, logInfo);
        }
    }
}
