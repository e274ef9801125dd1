/*
 * Runs a scene-wide message hub. Observers register a delegate under a message string, or under a
 * sender object when the message is empty, and each list stays sorted by ascending priority.
 * SendNotification dispatches at once through ProcessNotification. PostNotification instead stores
 * the notification with an absolute RealTime wake time, and Update checks that time every frame.
 * Notifications built here come from Pool<Notification>, and ProcessNotification returns each
 * dispatched one to that pool, so observers must not keep a reference after their callback
 * returns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
// interface requirement
//=============================================================================
public class NotificationCenter : SceneSingleton<NotificationCenter>
{
	//=========================================================================
	// public
	//=========================================================================
	public string currentMessage = "";
	public List<string> messageLogList = new List<string>();

	//=========================================================================
	// private
	//=========================================================================
	protected Dictionary<string, List<Observing>> messageObservings = new Dictionary <string, List<Observing>>();
	/// <summary>
	/// Holds registrations whose message is empty; a registration with a non-empty message goes
	/// into messageObservings, even when a sender is also given.
	/// </summary>
	protected Dictionary<System.Object, List<Observing>> senderObservings = new Dictionary <System.Object, List<Observing>>();
	protected List<Delaying> delayings = new List <Delaying>();
	/// <summary>
	/// Scratch list that PurgeAllNotifications uses so it can remove entries from delayings without
	/// changing the list it is enumerating.
	/// </summary>
	protected List<Delaying> disposables = new List <Delaying>();

	//=========================================================================
	// delegate
	//=========================================================================
	public delegate void Observer(Notification notification);

	//=========================================================================
	// interface
	//=========================================================================
	public void AddObserver(Observer observer, string message, GameObject sender = null)
	{
		Observing observing = null;
		List<Observing> observings = null;

		// A non-empty message takes precedence: the registration is stored under the message only,
		// and dispatch by message does not compare its sender.
		if (!string.IsNullOrEmpty(message))
		{
			observing = new Observing(observer, message, sender);

			if (messageObservings.ContainsKey(message))
			{
				observings = messageObservings[message];
			}
			else
			{
				observings = new List<Observing>();
				messageObservings[message] = observings;
			}

			observings.Add(observing);
		}
		else if (sender != null)
		{
			observing = new Observing(observer, message, sender);

			if (senderObservings.ContainsKey(sender))
			{
				observings = senderObservings[sender];
			}
			else
			{
				observings = new List<Observing>();
				senderObservings[sender] = observings;
			}

			observings.Add(observing);
		}
		else
		{
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
			return;
		}

		// Sorting after each insert keeps the list in ascending priority order; this overload
		// always uses priority 0.
		observings.Sort(SortObserving);
	}

	/// <summary>
	/// Follows the same rules as the overload above, but with an explicit priority; lower values
	/// are called earlier, so priorities 5, -1 and 0 run in the order -1, 0, 5.
	/// </summary>
	public void AddObserver(Observer observer, string message, GameObject sender, int priority)
	{
		Observing observing = null;
		List<Observing> observings = null;

		if (!string.IsNullOrEmpty(message))
		{
			observing = new Observing(observer, message, sender, priority);

			if (messageObservings.ContainsKey(message))
			{
				observings = messageObservings[message];
			}
			else
			{
				observings = new List<Observing>();
				messageObservings[message] = observings;
			}

			observings.Add(observing);
		}
		else if (sender != null)
		{
			observing = new Observing(observer, message, sender, priority);

			if (senderObservings.ContainsKey(sender))
			{
				observings = senderObservings[sender];
			}
			else
			{
				observings = new List<Observing>();
				senderObservings[sender] = observings;
			}

			observings.Add(observing);
		}
		else
		{
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
			return;
		}

		observings.Sort(SortObserving);
	}

	/// <summary>
	/// Removes every registration whose delegate equals observer, in both registries. Delegates
	/// made from the same method on the same object compare equal, so a method group passed to
	/// AddObserver can be removed the same way. Empty lists remain in the dictionaries.
	/// </summary>
	public void RemoveObserver(Observer observer)
	{
		// Matches are collected first and removed afterwards, because removing from a list while
		// foreach enumerates it throws; the list is cleared for reuse after each registration
		// list.
		List<Observing> removeObservings = new List<Observing>();

		foreach (var observings in messageObservings.Values)
		{
			foreach (var observing in observings)
			{
				if (observing.observer == observer)
				{
					removeObservings.Add(observing);
				}
			}

			foreach (var observing in removeObservings)
			{
				observings.Remove(observing);
			}

			removeObservings.Clear();
		}

		foreach (var observings in senderObservings.Values)
		{
			foreach (var observing in observings)
			{
				if (observing.observer == observer)
				{
					removeObservings.Add(observing);
				}
			}

			foreach (var observing in removeObservings)
			{
				observings.Remove(observing);
			}

			removeObservings.Clear();
		}
	}

	int SortObserving(Observing a, Observing b)
	{
		if (a.priority > b.priority)
		{
			return 1;
		}
		else if (a.priority < b.priority)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Dispatches synchronously, and the notification goes back to Pool&lt;Notification&gt;
	/// afterwards, so the caller gives up ownership.
	/// </summary>
	public void SendNotification(Notification notification)
	{
		ProcessNotification(notification);
	}

	public void SendNotification(string message)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		SendNotification(notification);
	}

	public void SendNotification(string message, IDictionary userInfo)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		SendNotification(notification);
	}

	public void PostNotification(string message)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		// Waking 0.00001 seconds ahead means Update dispatches the notification on a later frame,
		// since Time.unscaledTime stays fixed for the rest of the current frame.
		float awakeTime = RealTime.time + 0.00001f;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	/// <summary>
	/// Queues a notification the caller built; it goes back to Pool&lt;Notification&gt; once Update
	/// dispatches it.
	/// </summary>
	public void PostNotification(Notification notification, float delay)
	{
		float awakeTime = RealTime.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PostNotification(string message, IDictionary userInfo)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		float awakeTime = RealTime.time + 0.00001f;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PostNotification(string message, float delay)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		float awakeTime = RealTime.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	public void PostNotification(string message, IDictionary userInfo, float delay)
	{
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		float awakeTime = RealTime.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	/// <summary>
	/// Drops every pending delayed notification without dispatching it; these notifications are not
	/// passed to Pool&lt;Notification&gt;.Destroy.
	/// </summary>
	public void PurgeAllNotifications()
	{
		foreach (var delaying in delayings)
		{
			disposables.Add(delaying);
		}

		foreach (var delaying in disposables)
		{
			delayings.Remove(delaying);
		}

		disposables.Clear();
	}

	//=========================================================================
	// private
	//=========================================================================
	void ProcessNotification(Notification notification)
	{
		// currentMessage keeps this message after dispatch. The two lookups are exclusive:
		// sender-keyed observers run only when the message is empty or has no registered
		// observers.
		currentMessage = notification.message;

		// find by message
		if (!string.IsNullOrEmpty(notification.message) && messageObservings.ContainsKey(notification.message))
		{
			NotifyObservings(messageObservings[notification.message], notification);
		}
		// find by sender
		else if (notification.sender != null && senderObservings.ContainsKey(notification.sender))
		{
			NotifyObservings(senderObservings[notification.sender], notification);
		}

		// Runs after all observers have returned, whether or not any matched; the same object may
		// then be handed out by the next Pool<Notification>.Instantiate.
		Pool<Notification>.Destroy(notification);
	}

	void NotifyObservings(List<Observing> observings, Notification notification)
	{
		// Count is read again on every step, so observers may add or remove registrations
		// during dispatch without an enumeration exception; when the list shifts down under
		// the current observer, i steps back so the next one is not skipped.
		for (int i = 0; i < observings.Count; ++i)
		{
			Observing observing = observings[i];
			observing.observer(notification);
			if (i < observings.Count && observings[i] != observing)
			{
				--i;
			}
		}
	}

	//=========================================================================
	// class
	//=========================================================================
	protected class Observing
	{
		/// <summary>
		/// One registration: the delegate plus the message, sender and priority it was added with;
		/// SortObserving orders lists by priority.
		/// </summary>
		public Observer observer;
		public string message;
		public GameObject sender;
		public int priority;

		public Observing(Observer observer, string message, GameObject sender)
		{
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			this.priority = 0;
		}

		public Observing(Observer observer, string message, GameObject sender, int priority)
		{
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			this.priority = priority;
		}

		public bool Observe(string message, GameObject sender)
		{
			bool messageAvailable = this.message.Equals(message);
			bool senderAvailable = this.sender == sender;

			if (string.IsNullOrEmpty(this.message) && this.sender == null)
			{
				return false;
			}
			else if (string.IsNullOrEmpty(this.message))
			{
				return senderAvailable;
			}
			else if (this.sender == null)
			{
				return messageAvailable;
			}
			else
			{
				return senderAvailable && messageAvailable;
			}
		}
	}

	/// <summary>
	/// Pairs a posted notification with the absolute RealTime.time at which Update may dispatch it.
	/// </summary>
	protected class Delaying
	{
		public Notification notification;
		public float awakeTime;

		public Delaying(Notification notification, float awakeTime)
		{
			this.notification = notification;
			this.awakeTime = awakeTime;
		}
	}

	//=========================================================================
	// Unity
	//=========================================================================
	void Update()
	{
		// Due entries are dispatched and then removed in place, and stepping i back after RemoveAt
		// keeps the entry that shifts into slot i from being skipped. Entries that observers post
		// during dispatch are appended, and because Count is read again, they are checked in this
		// same pass.
		for (int i = 0; i < delayings.Count; ++i)
		{
			Delaying delaying = delayings[i];

			if (delaying.awakeTime <= RealTime.time)
			{
				ProcessNotification(delaying.notification);
				delayings.RemoveAt(i);
				--i;
			}
		}

	}
}
