/*
 * A single instance, made on first use of Instance, holds a FIFO queue. Each Push method fills
 * only the NotificationInfo fields its unlock type needs and enqueues the result, and
 * PopNotificationScreen takes entries back out. MenuManager reads AnyNotificationScreenPending to
 * show the notification screen instead of the career screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The queue of notifications waiting to be shown on the notification screen, oldest first.
/// </summary>
public class NotificationSystem
{
    private static NotificationSystem instance;

    private Queue<NotificationInfo> pending = new Queue<NotificationInfo>();

    public static NotificationSystem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationSystem();
            }
            return instance;
        }
    }

    public bool AnyNotificationScreenPending
    {
        get { return pending.Count > 0; }
    }

    /// <summary>
    /// Null when none is pending.
    /// </summary>
    public NotificationInfo PopNotificationScreen()
    {
        // Checking Count first avoids the exception Dequeue throws on an empty queue.
        return pending.Count > 0 ? pending.Dequeue() : null;
    }

    public void PushTrackUnlockedNotification(string track)
    {
        NotificationInfo info = new NotificationInfo();
        info.type = UnlockType.Track;
        info.track = track;
        pending.Enqueue(info);
    }

    public void PushSkinUnlockedNotification(string car, string skin)
    {
        NotificationInfo info = new NotificationInfo();
        info.type = UnlockType.Skin;
        info.car = car;
        info.skin = skin;
        pending.Enqueue(info);
    }

    public void PushCarClassUnlockedNotification(VehicleClass vehicleClass)
    {
        NotificationInfo info = new NotificationInfo();
        // Track, car and skin stay empty; ComposeNotificationText reaches this type through its
        // default branch.
        info.type = UnlockType.VehicleClass;
        info.vehicleClass = vehicleClass;
        pending.Enqueue(info);
    }
}
