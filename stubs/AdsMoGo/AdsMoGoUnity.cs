/*
 * Stand-in for the AdsMoGo ads plug-in's Unity bridge (AdsMoGoUnity). No ad is shown: every call
 * does nothing.
 */
public class AdsMoGoUnity
{
    public enum AdViewType { }

    public static void initAdsMoGoView(string appId, AdViewType type) { }

    public static void setPosition(float x, float y) { }

    public static void initAdsMoGoInterstitial(string appId, AdViewType type, int interval, bool isFresh) { }

    public static void setAdsMoGoViewHidden(bool hidden) { }

    public static void presentAdsMoGoInterstitial() { }

    public static void releaseAdsMoGoView() { }

    public static void releaseInterstitial() { }
}
