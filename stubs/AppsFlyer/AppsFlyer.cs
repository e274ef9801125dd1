// Stand-in for the AppsFlyer SDK's AppsFlyer class: nothing is sent; each call is written to the log.
public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        UnityEngine.Debug.Log("AppsFlyer.setAppsFlyerKey " + key);
    }

    public static void setAppID(string appleAppId)
    {
        UnityEngine.Debug.Log("AppsFlyer.setAppID " + appleAppId);
    }

    public static void init(string devKey, string callbackObjectName)
    {
        UnityEngine.Debug.Log("AppsFlyer.init " + devKey + " " + callbackObjectName);
    }
}
