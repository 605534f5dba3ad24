/*
 * Keeps a count of scrapped items for each of five quality levels and merges them. RecvRubbish
 * takes an item out of the bag and raises the count for its quality. StartCombine and
 * StartCombineAll spend five of one quality per new item of the next quality, add the results to
 * the bag and save both the bag and the counts. Counts persist in PlayerPrefs under the key prefix
 * plus the quality index. Every change pushes an event, so the UI refreshes on the next
 * CEventSystem Tick.
 */
using UnityEngine;

public class RubbishBoxSystem
{
    public static readonly RubbishBoxSystem Instance = new RubbishBoxSystem();

    const int equipQualityNum = 5;
    const string RubbishKey = "RubbishBoxNum_";

    int[] rubbishNums = new int[equipQualityNum];

    public void Initial()
    {
    }

    public void LoadData()
    {
        // 读取不同品质的废品箱数量
        for (int i = 0; i < equipQualityNum; i++)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts with every
            // box empty.
            rubbishNums[i] = PlayerPrefs.GetInt(RubbishKey + i);
        }
    }

    public void SaveData()
    {
        for (int i = 0; i < equipQualityNum; i++)
        {
            PlayerPrefs.SetInt(RubbishKey + i, rubbishNums[i]);
        }
    }

    public void ResetData()
    {
        // 重置为那个初始值
        rubbishNums = new int[equipQualityNum];

        // 写入保存
        SaveData();
    }

    /// <summary>
    /// 取得合成数目最大的废品箱
    /// </summary>
    /// <returns></returns>
    public int GetMaxBoxNum()
    {
        // Starts at 0, so the result is 0 when every box is empty.
        int maxNum = 0;
        for (int i = 0; i < equipQualityNum; i++)
        {
            maxNum = maxNum < rubbishNums[i] ? rubbishNums[i] : maxNum;
        }

        return maxNum;
    }

    /// <summary>
    /// 取得不同品级废品箱的数量
    /// </summary>
    /// <returns>废品箱数量</returns>
    internal int GetWhiteNum()
    {
        return rubbishNums[(int)EquipQuality.White];
    }

    internal int GetBlueNum()
    {
        return rubbishNums[(int)EquipQuality.Blue];
    }

    internal int GetYellowNum()
    {
        return rubbishNums[(int)EquipQuality.Yellow];
    }

    internal int GetDarkGoldNum()
    {
        return rubbishNums[(int)EquipQuality.DarkGold];
    }

    internal int GetPurpleNum()
    {
        return rubbishNums[(int)EquipQuality.Purple];
    }

    // 合成关卡给出的装备
    public void RecvRubbish(Equipment equip)
    {
        if (equip == null)
        {
            LogManager.LogError("装备为空！");
            return;
        }

        // 根据equip品级加数目
        int qualityNum = (int)equip.Quality;
        // Only the upper bound is checked; a quality of 5 or more is rejected before the item
        // leaves the bag.
        if (qualityNum >= equipQualityNum)
        {
            LogManager.LogError("装备品质等级溢出！");
            return;
        }

        // 先删除在增加
        GameInfoManager.Instance.Bags.DelItem(equip);
        // The count is not saved here; it reaches PlayerPrefs only with a later SaveData or
        // combine.
        rubbishNums[qualityNum]++;

        // 发布事件刷新UI
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_RUBBISH_BOX_UPDATE);
    }


    // 发起合成
    internal Equipment StartCombine(EquipQuality currQuality)
    {
        int qualityNum = (int)currQuality;
        // 判断当前废品箱是否满
        if (rubbishNums[qualityNum] < Define.MinCombineNum)
        {
            return null;
        }

        // E.g. 7 items of quality 0 leave 2 in the box and yield one item of quality 1.
        rubbishNums[qualityNum] -= Define.MinCombineNum;

        // 判断下一级废品箱是否可将对应的装备返回
        EquipQuality nextQuality = EquipQuality.White;
        // Index 4 or above merges into Purple instead of a next level.
        if (qualityNum >= (int)EquipQuality.Purple)
            nextQuality = EquipQuality.Purple;
        else
            nextQuality = (EquipQuality)(++qualityNum);

        // 创建装备
        Equipment equipNew = EquipManager.Instance.NewEquip(nextQuality);

        // 返回给背包
        GameInfoManager.Instance.Bags.AddItem(equipNew);
        GameInfoManager.Instance.Bags.Save();
        SaveData();

        // 发布事件刷新UI
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_RUBBISH_BOX_UPDATE);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);
        return equipNew;
    }

    /// <summary>
    /// 开始合成当前废品箱
    /// </summary>
    /// <param name="currQuality">当前废品箱的品质</param>
    /// <returns>合成的装备数量</returns>
    public int StartCombineAll(EquipQuality currQuality)
    {
        // 判断当前废品箱是否满
        if (rubbishNums[(int)currQuality] < Define.MinCombineNum)
        {
            return 0;
        }

        int qualityNum = (int)currQuality;
        // E.g. 13 items give 2 merges and leave 3 behind; the bag is saved once, after all new
        // items are added.
        int combineNum = rubbishNums[qualityNum] / Define.MinCombineNum;
        // 判断下一级废品箱是否可将对应的装备返回
        EquipQuality nextQuality = EquipQuality.White;
        if (qualityNum >= (int)EquipQuality.Purple)
            nextQuality = EquipQuality.Purple;
        else
            nextQuality = (EquipQuality)(++qualityNum);

        rubbishNums[(int)currQuality] -= Define.MinCombineNum * combineNum;
        for (int i = 0; i < combineNum; i++)
        {
            // 创建装备
            Equipment equipNew = EquipManager.Instance.NewEquip(nextQuality);

            // 返回给背包
            GameInfoManager.Instance.Bags.AddItem(equipNew);
        }
        GameInfoManager.Instance.Bags.Save();
        SaveData();

        // 发布事件刷新UI
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_RUBBISH_BOX_UPDATE);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);

        return combineNum;
    }
}
