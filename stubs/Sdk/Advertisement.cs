// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements.Advertisement), an ad service: no ad is
// ever ready.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isReady() { return false; }

        public static void Show() { EngineLoop.Show("ad (Unity Ads): none ready, nothing shown"); }
    }
}
