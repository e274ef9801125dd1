/*
 * Holds the notification names that NotificationCenter posts and observers subscribe to.
 */
using UnityEngine;

public class Message {
	
	public static string Change_Language_Option = "ChangeLanguageOption";
	public static string AdsManager_Ads_WatchFinished = "AdsManager_Ads_WatchFinished";
	public static string AdsManager_Ads_RequestFinished = "AdsManager_Ads_RequestFinished";

}
