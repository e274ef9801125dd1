/*
 * Registers with the scene's NotificationCenter in Awake, under its message or, when that is
 * empty, its sender. It relays each notification to every script on its GameObject as an
 * OnNotification message and removes the registration in OnDestroy.
 */
using UnityEngine;

public class NotificationObserver : MonoBehaviour
{
	//=========================================================================
	// public
	//=========================================================================
	public string message;
	public GameObject sender;

	//=========================================================================
	// Unity
	//=========================================================================
	void Awake()
	{
		if (string.IsNullOrEmpty(message) && sender == null)
		{
			Debug.LogWarning(gameObject.name + ": NotificationObserver requires message or sender");
			return;
		}

		if (NotificationCenter.Instance == null)
		{
			Debug.LogWarning(gameObject.name + ": NotificationObserver requires NotificationCenter");
			return;
		}

		NotificationCenter.Instance.AddObserver(Internal_OnNotification, message, sender);
	}

	void OnDestroy()
	{
		if (NotificationCenter.Instance != null)
		{
			NotificationCenter.Instance.RemoveObserver(Internal_OnNotification);
		}
	}

	void Internal_OnNotification(Notification notification)
	{
		// The notification is recycled into the pool after dispatch, so receivers should copy what
		// they need instead of storing the object.
		SendMessage("OnNotification", notification, SendMessageOptions.DontRequireReceiver);
	}
}
