/// <summary>
/// Notification permission states: undetermined, denied or authorized.
/// </summary>
public enum OSNotificationPermission {
  NotDetermined,
  Denied,
  Authorized
}
