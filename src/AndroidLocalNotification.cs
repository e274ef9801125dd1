/*
 * Scheduling overloads turn a target time or a delay into whole seconds and pass it to the
 * long-delay overload. That overload sends milliseconds, 0/1 flags and a packed RGB integer to the
 * native plugin's static SetNotification. Scheduling and single cancellation both parse the string
 * id to an int, so the same string must be used to address the same native notification.
 */
using System;
using UnityEngine;

/// <summary>
/// Android bridge to a native notification plugin; each call builds an AndroidJavaClass for the
/// plugin class named below and disposes it after the call.
/// </summary>
class AndroidLocalNotification
{
	static string fullClassName = "com.pribezo.utility.LocalNotificationManager";
	static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

	/// <summary>
	/// Sent to the plugin as its integer value, so these numbers are what the native side receives.
	/// </summary>
	public enum NotificationExecuteMode
	{
		Inexact = 0,
		Exact = 1,
		ExactAndAllowWhileIdle = 2
	}

	public static void SendNotification(string id, DateTime fireDate, string title, string message, Color color)
	{
		// DateTime.Now is local time; a fireDate in the past gives a negative span, which is
		// passed on unchanged.
		TimeSpan timeSpan = fireDate.Subtract(DateTime.Now);

		Debug.Log("id : " + id + " time : " + timeSpan);
		// The cast truncates toward zero, so 90.7 seconds becomes 90.
		SendNotification(id, (int)timeSpan.TotalSeconds, title, message, color, true, true, true, "", NotificationExecuteMode.Inexact);
	}

	public static void SendNotification(string id, TimeSpan delay, string title, string message)
	{
		SendNotification(id, (int)delay.TotalSeconds, title, message, Color.white, true, true, true, "", NotificationExecuteMode.Inexact);
	}

	public static void SendNotification(string id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true,
	                                    string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		int idNumber;

		// A non-numeric id leaves idNumber at 0, so all such ids share native id 0.
		int.TryParse(id, out idNumber);

		AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);

		if (pluginClass != null)
		{
			Debug.Log("pluginClass is not null : SetNotification " + id);
			// Seconds become milliseconds. Colour bytes are packed as r*65536+g*256+b with alpha
			// dropped; for example (255,128,0) gives 16744448.
			pluginClass.CallStatic("SetNotification", idNumber, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "noti_icon",
			                       bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b, (int)executeMode, mainActivityClassName);
			pluginClass.Dispose();
		}
		else
		{
			Debug.Log("pluginClass is null");
		}
	}

	public static void CancelNotification(string id)
	{
		int idNumber;

		// Parsed the same way as in SendNotification, so a matching string reaches the same native
		// id.
		int.TryParse(id, out idNumber);

		AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (pluginClass != null)
		{
			Debug.Log("pluginClass is not null : CancelNotification");
			pluginClass.CallStatic("CancelNotification", idNumber);
			pluginClass.Dispose();
		}
		else
		{
			Debug.Log("pluginClass is null");
		}
	}

	public static void CancelAllNotifications()
	{
		AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (pluginClass != null)
		{
			Debug.Log("pluginClass is null : CancelALL");
			pluginClass.CallStatic("CancelAll");
			pluginClass.Dispose();
		}
		else
		{
			Debug.Log("pluginClass is null");
		}
	}
}
