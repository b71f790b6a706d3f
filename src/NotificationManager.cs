/*
 * Initializes OneSignal at start with an opened-notification handler and shows notifications that
 * arrive while the app is in the foreground.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
            .HandleNotificationOpened(HandleNotificationOpened).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
