// Stand-in for the GameAnalytics SDK (an analytics service): nothing is reported.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
        }
    }
}
