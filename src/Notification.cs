using System.Collections;
using UnityEngine;

/// <summary>
/// One message sent through NotificationCenter. Instances are pooled, and Dispose clears them on
/// their way back to the pool.
/// </summary>
public class Notification : Pool<Notification>
{
    public string message;
    public GameObject sender;
    public IDictionary userInfo;

    public override void Dispose()
    {
        message = null;
        sender = null;
        userInfo = null;
    }
}
