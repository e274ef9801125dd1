/*
 * Holds notifications until code asks for them. Enqueue appends, and each Dequeue overload takes
 * the earliest matching item, removes it and dispatches it at once through
 * NotificationCenter.SendNotification, returning false when nothing matches. Dispatch returns the
 * item to Pool<Notification>, and Clear, which also runs on destroy, returns every item still
 * queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationQueue : SceneSingleton<NotificationQueue>
{
	List<Notification> items = new List<Notification>();

	//=========================================================================
	// interface
	//=========================================================================
	public void Enqueue(Notification notification)
	{
		items.Add(notification);
	}

	public bool Dequeue()
	{
		// The predicate always returns true, so the first and oldest queued item is chosen.
		Notification notification = items.Find(delegate(Notification item)
		{
			return true;
		});

		if (items.Remove(notification))
		{
			NotificationCenter.Instance.SendNotification(notification);

			return true;
		}
		else
		{
			return false;
		}	
	}

	public bool Dequeue(string message)
	{
		Notification notification = items.Find(delegate(Notification item)
		{
			return item.message == message;
		});

		if (items.Remove(notification))
		{
			NotificationCenter.Instance.SendNotification(notification);

			return true;
		}
		else
		{
			return false;
		}	
	}

	public bool Dequeue(GameObject sender)
	{
		Notification notification = items.Find(delegate(Notification item)
		{
			return item.sender == sender;
		});

		if (items.Remove(notification))
		{
			NotificationCenter.Instance.SendNotification(notification);

			return true;
		}
		else
		{
			return false;
		}	
	}

	public bool Dequeue(string message, GameObject sender)
	{
		Notification notification = items.Find(delegate(Notification item)
		{
			// Both must match, so a null sender matches only items whose sender is null.
			return item.message == message && item.sender == sender;
		});

		if (items.Remove(notification))
		{
			NotificationCenter.Instance.SendNotification(notification);

			return true;
		}
		else
		{
			return false;
		}	
	}

	public void Clear()
	{
		items.ForEach(delegate(Notification item)
		{
			Pool<Notification>.Destroy(item);
		});

		items.Clear();
	}

	void OnDestroy()
	{
		Clear();
	}
}
