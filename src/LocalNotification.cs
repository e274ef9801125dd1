/*
 * Saves a dictionary from message text to a generated id, so a notification can later be cancelled
 * by its message. Scheduling and cancelling go through AndroidLocalNotification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public static string LOCAL_NOTIFICATION_FILE_NAME = "schduled_notification_id_data";

	public static void AddPushNotification(DateTime fireDate, string title, string message)
	{
		// The cast keeps only the low 32 bits of the tick count, so the id can be negative.
		string iosIdentifier = ((int)DateTime.Now.Ticks).ToString();

		Dictionary<string, string> dic = Utility.loadDictionary<string, string>(LOCAL_NOTIFICATION_FILE_NAME);
		// Dictionary.Add throws when the same message is already stored, before anything is saved
		// or scheduled.
		dic.Add(message, iosIdentifier);
		Utility.saveDictionary<string, string>(LOCAL_NOTIFICATION_FILE_NAME, dic);
		Debug.Log(string.Format("fire : {0:G}", fireDate));

		AndroidLocalNotification.SendNotification(iosIdentifier, fireDate, title, message, Color.clear);
	}

	public static void RemoveAllPushNotification()
	{
		List<string> ids = new List<string>();
		Dictionary<string, string> dic = Utility.loadDictionary<string, string>(LOCAL_NOTIFICATION_FILE_NAME);
		foreach (var iter in dic.Values)
		{
			ids.Add(iter);
		}

		for (int i = 0; i < ids.Count; i++)
		{
			AndroidLocalNotification.CancelNotification(ids[i]);
		}

		// The saved mapping is cleared only after every stored id has been cancelled.
		Utility.resetSavedData(LOCAL_NOTIFICATION_FILE_NAME);
	}

	public static void RemovePushNotification(string message)
	{
		Dictionary<string, string> dict = Utility.loadDictionary<string, string>(LOCAL_NOTIFICATION_FILE_NAME);
		if (dict.ContainsKey(message))
		{
			AndroidLocalNotification.CancelNotification(dict[message]);

			dict.Remove(message);
		}
		// The dictionary is saved back even when the message was not found.
		Utility.saveDictionary<string, string>(LOCAL_NOTIFICATION_FILE_NAME, dict);
	}
}
