// Stand-in for the analytics SDK (GameAnalyticsSDK.GameAnalytics): prints one line per event.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName) => Debug.Log("Analytics: " + eventName);
        public static void NewDesignEvent(string eventName, float eventValue) => Debug.Log("Analytics: " + eventName + " " + eventValue);
    }
}
