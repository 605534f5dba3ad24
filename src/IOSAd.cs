/*
 * Controls iOS banner and interstitial ads through static AdsMoGoUnity calls, so every instance
 * shares the same banner view. The constructor sets up both ads, and the release methods free
 * them.
 */
using UnityEngine;

public class  IOSAd : AdsPresent {

    public IOSAd(string IOSAPP_ID,AdsMoGoUnity.AdViewType BannerAdtype,float positionX,float positionY,AdsMoGoUnity.AdViewType InterstitialAdtype,int adInterval, bool isfresh){
        AdsMoGoUnity.initAdsMoGoView(IOSAPP_ID, BannerAdtype);
        AdsMoGoUnity.setPosition(positionX, positionY);
        AdsMoGoUnity.initAdsMoGoInterstitial(IOSAPP_ID, InterstitialAdtype, adInterval, isfresh);
        // The banner starts hidden and appears only once showBannerAD is called.
        AdsMoGoUnity.setAdsMoGoViewHidden(true);
    }

    public override void showBannerAD(){
        AdsMoGoUnity.setAdsMoGoViewHidden(false);
    }

    public override void hideBannerAd(){
        AdsMoGoUnity.setAdsMoGoViewHidden(true);
    }

    public override void showInterstitialAd(){
        AdsMoGoUnity.presentAdsMoGoInterstitial();
    }

    public void releaseBanner(){
        AdsMoGoUnity.releaseAdsMoGoView();
    }
    public void releaseInterstitial(){
        AdsMoGoUnity.releaseInterstitial();
    }
}
