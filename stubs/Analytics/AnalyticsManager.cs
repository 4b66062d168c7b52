// Stand-in for the analytics service: each event is logged instead of being sent.
using UnityEngine;

public enum AnalyticsEventType
{
    Notification,
    ServerError
}

public static class AnalyticsManager
{
    public static void SendMainMenuEventAdjust(AnalyticsEventType type, string value)
    {
        Debug.LogFormat("Analytics main menu {0}: {1}", type, value);
    }

    public static void SendTutorialEventAdjust(string id, string duration)
    {
        Debug.LogFormat("Analytics tutorial {0}: {1}", id, duration);
    }

    public static void SendPvpEventAdjust(AnalyticsEventType type, string value)
    {
        Debug.LogFormat("Analytics pvp {0}: {1}", type, value);
    }
}
