// Stand-in for the OneSignal push SDK (a push service): nothing is sent or received; EndInit keeps
// the opened-handler.
public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType;
    public static NotificationOpened notificationOpened;

    public static Builder StartInit(string appId, string googleProjectNumber)
    {
        return new Builder();
    }

    public class Builder
    {
        NotificationOpened handler;

        public Builder HandleNotificationOpened(NotificationOpened notificationOpenedHandler)
        {
            handler = notificationOpenedHandler;
            return this;
        }

        public void EndInit()
        {
            notificationOpened = handler;
        }
    }
}

public class OSNotificationOpenedResult
{
}
