using UnityEngine;

/// <summary>
/// One notification for the player: what was unlocked.
/// </summary>
public class NotificationInfo
{
    public UnlockType type;
    public string track = string.Empty;
    public string car = string.Empty;
    public string skin = string.Empty;
    public VehicleClass vehicleClass;

    /// <summary>
    /// The localized text telling what was unlocked; empty when there is no notification.
    /// </summary>
    public static string ComposeNotificationText(NotificationInfo info)
    {
        if (info == null)
        {
            return string.Empty;
        }

        Localization loc = Localization.instance;
        switch (info.type)
        {
            case UnlockType.Track:
                TracksTable.TrackEntry track = GameDatabase.Instance.Tracks[info.track];
                string trackName = track != null ? loc.Get(track.localizedName) : info.track;
                return string.Format(loc.Get("Notification_Track_Unlocked"), trackName);
            case UnlockType.Skin:
                return string.Format(loc.Get("Notification_Skin_Unlocked"), info.skin, loc.Get(info.car));
            default:
                return string.Format(loc.Get("Notification_Class_Unlocked"), info.vehicleClass);
        }
    }
}
