/*
 * Fills the rating labels once on start. Time, combo count and damage taken each show a localized
 * caption and value, then the stars they earned. NGUI [RRGGBB] colour tags make captions black,
 * values blue and stars red. The total star count and the new-record marker follow.
 */
using UnityEngine;

public class UpdateRatingStarWin : MonoBehaviour {

    public UILabel timeStar;
    public UILabel doubleHitStar;
    public UILabel behitDamageStar;
    public UILabel ResultStar;
    public UILabel newRecord;
	// Use this for initialization
    void Start()
    {
        string mTime = Localization.instance.Get("Record_Time");
        string mBehit = Localization.instance.Get("Record_Behit");
        string mDoubleHit = Localization.instance.Get("Record_DoubleHit");
        string mStar = Localization.instance.Get("Record_Star");
        string mAllStar = Localization.instance.Get("Record_AllStar");

        // The time is formatted to two decimals, so 12.345 seconds shows as 12.35.
        timeStar.text = "[000000]" + mTime + "[0000FF]" + RatingSystem.Instance.GetCostTimeSec().ToString("F2") + "\n" + "[000000]" + mStar + "[FF0000]" + RatingSystem.Instance.TimeStar;
        doubleHitStar.text = "[000000]" + mDoubleHit + "[0000FF]" + RatingSystem.Instance.GetDoubleHitNum() + "\n" + "[000000]" + mStar + "[FF0000]" + RatingSystem.Instance.DoubleHitStar;
        behitDamageStar.text = "[000000]" + mBehit + "[0000FF]" + RatingSystem.Instance.GetHitDamage() + "\n" + "[000000]" + mStar + "[FF0000]" + RatingSystem.Instance.BeHitDamageStar;
        ResultStar.text = "[000000]" + mAllStar + "[FF0000]" + RatingSystem.Instance.LevelStar;
        // The new-record label is visible only when RatingSystem reports a new record.
        newRecord.gameObject.SetActive(RatingSystem.Instance.IsNewRecord);
	}
	
}
