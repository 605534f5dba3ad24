/*
 * Tracks the current hit combo. NewHit records the hit time, raises the count, grants slow-motion
 * energy, refreshes the combo UI and offers the count to RatingSystem as a possible maximum. Tick
 * must run every frame, because only Update ends a combo, after 5 GetTimeNow units without a hit.
 */
using UnityEngine;

// 连击系统
public class DoubleHitSystem
{
    public static readonly DoubleHitSystem Instance = new DoubleHitSystem();

    int hitCount = 0;                   // 连击数
    float lastHitTime = 0;              // 上一次击中时间

    // 判定连击次数分级
    const int BTimeLevel1 = 10;
    const int BTimeLevel2 = 20;
    const int BTimeLevel3 = 40;


    public void Initial()
    {
        // 重置
        ReSet();
    }

    public void Tick()
    {
        Update();
    }

    // 更新连击情况
    public void NewHit()
    {
        lastHitTime = TimeSystem.Instance.GetTimeNow();
        hitCount++;

        BulletTimeReward();

        UIManager.ShowDoubleHit();
        UI_DoubleHit.Instance.ChangeHitNum(hitCount);

        RatingSystem.Instance.ChangeMaxDoubleHit((uint)hitCount);
    }

    void BulletTimeReward()
    {
        if (BulletTimeSystem.Instance.IsPlaying)
            return;

        // The count is raised before this runs, so hits 1 to 9 give 0.005, hits 10 to 19 give
        // 0.01, hits 20 to 39 give 0.05, and hits from 40 on give nothing.
        if (hitCount < BTimeLevel1)
        {
            BulletTimeSystem.Instance.AddPercentEnergy(0.005f);
        }
        else if (hitCount < BTimeLevel2)
        {
            BulletTimeSystem.Instance.AddPercentEnergy(0.01f);
        }
        else if (hitCount < BTimeLevel3)
        {
            BulletTimeSystem.Instance.AddPercentEnergy(0.05f);
        }
    }

    // 获取连击数
    public int MaxHit()
    {
        return hitCount;
    }

    // 更新连击状态
    void Update()
    {
        // 没处于连击状态
        if (lastHitTime <= 0)
            return;

        // E.g. a last hit at 12.0 resets the combo on the first Tick at 17.0 or later.
        float dtTime = TimeSystem.Instance.GetTimeNow() - lastHitTime;
        // 状态超时
        if (dtTime >= Define.DoubleHitKeepTime)
        {
            ReSet();
        }
    }

    public void ReSet()
    {
        hitCount = 0;
        lastHitTime = 0;

        UIManager.HideDoubleHit();
    }
}
