// Stand-in for the OneSignal push-notification plug-in (old static API): prints one line.
using UnityEngine;

public static class OneSignal
{
    public static void RegisterForPushNotifications()
    {
        Debug.Log("[push] registered for push notifications");
    }
}
