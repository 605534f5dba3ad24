/*
 * Drives banner and interstitial ads by calling named Java methods on the current Unity Android
 * activity. The constructor looks up that activity once and keeps it for every later show and hide
 * call.
 */
using UnityEngine;

public class AndroidAd : AdsPresent
{
    public AndroidJavaClass jc;
    public AndroidJavaObject jo;

    public AndroidAd(string MOGO_id, string LOCATION_top)
    {
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("addBannerAd", MOGO_id, LOCATION_top);

        jo.Call("initInterstitialAd", MOGO_id);
    }

    public override void showBannerAD()
    {
        jo.Call("setMogoVisibility");
    }

    public override void hideBannerAd()
    {
        jo.Call("setMogoVisibilityGone");
    }

    public override void showInterstitialAd()
    {
        jo.Call("showInterstitialAd");
    }
}
