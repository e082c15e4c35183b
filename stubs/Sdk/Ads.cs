// Stand-ins for the AppLovin and AdColony ad SDKs, ad services: an ad is always there; it is shown
// (printed) and closed a second of game time later. AppLovin then tells its listener object
// "HIDDENINTER" by SendMessage, as the SDK does.
using UnityEngine;

public static class AppLovin
{
    static string s_listener;

    public static void SetUnityAdListener(string gameObjectName) { s_listener = gameObjectName; }

    public static bool HasPreloadedInterstitial() { return true; }

    public static void ShowInterstitial()
    {
        EngineLoop.Show("ad (AppLovin): interstitial shown");
        EngineLoop.After(1f, () =>
        {
            EngineLoop.Show("ad (AppLovin): interstitial closed");
            GameObject listener = s_listener == null ? null : GameObject.Find(s_listener);
            if (listener != null) listener.SendMessage("onAppLovinEventReceived", "HIDDENINTER");
        });
    }
}

public static class AdColony
{
    public static bool IsVideoAvailable(string zoneId) { return true; }

    public static void ShowVideoAd(string zoneId)
    {
        EngineLoop.Show("ad (AdColony): video shown in zone \"" + zoneId + "\"");
        EngineLoop.After(1f, () => EngineLoop.Show("ad (AdColony): video closed"));
    }
}
