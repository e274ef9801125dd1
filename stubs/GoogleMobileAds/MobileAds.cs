// Stand-in for the Google Mobile Ads SDK's MobileAds class: nothing is contacted; the call is written to the log.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            UnityEngine.Debug.Log("MobileAds.Initialize " + appId);
        }
    }
}
