/*
 * A component that holds the advert presenter, a static instance slot and the app IDs for each
 * platform.
 */
using UnityEngine;

public class InitializeAd : MonoBehaviour
{
    public AdsPresent adsPresent;
    public static InitializeAd instance;
    public string AndroidAppID = "YOUR_ANDROID_APP_ID";
    public string IOSAppID = "YOUR_IOS_APP_ID";
    public string IPadAppId = "YOUR_IPAD_APP_ID";
}
