/*
 * Base type for advert back-ends; each call does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class AdsPresent
{
    public virtual void showBannerAD()
    {
    }

    public virtual void hideBannerAd()
    {
    }

    public virtual void showInterstitialAd()
    {
    }
}
