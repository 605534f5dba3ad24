/*
 * Spawns loot pickups at a defeated monster's position. Initial must run first, because it creates
 * the persistent root object and loads the box prefabs. GenReward computes drop chances from the
 * monster level and rolls one drop set, or ten sets for a boss. Each spawned box gets a
 * BonusCollider that carries gold, an equipment item or a stone type.
 */
using UnityEngine;

public class BonusSystem
{
  private const string BoxClothPrefabPath = "Others/BoxCloth";
  private const string BoxWeaponPrefabPath = "Others/BoxWeapon";
  private const string BoxPrefabPath = "Others/BoxOther";
  private const string StonePrefabPath = "Others/BoxStone";
  private const int MAX_LEVEL = 100;

  public static readonly BonusSystem Instance = new BonusSystem();

  GameObject allRoot;

  Object BoxClothPrefab;
  Object BoxWeaponPrefab;
  Object BoxPrefab;
  Object StonePrefab;

  /// <summary>
  /// Level the cached chances were computed for; -1 forces the first call to compute them.
  /// </summary>
  int lastLevel = -1;

  float goldProb;
  int goldMax;

  float equipProbWhite;
  float equipProbBlue;
  float equipProbYellow;
  float equipProbDarkGold;
  float equipProbPurple;

  float stoneType1;
  float stoneType2;
  float stoneType3;
  float stoneType4;
  float stoneType5;


  public void Initial()
  {
    allRoot = new GameObject("BonusRoot");
    allRoot.AddComponent<DontDestroy>();

    BoxPrefab = Resources.Load(BoxPrefabPath);
    BoxClothPrefab = Resources.Load(BoxClothPrefabPath);
    BoxWeaponPrefab = Resources.Load(BoxWeaponPrefabPath);

    StonePrefab = Resources.Load(StonePrefabPath);
  }

  public void InitDropProbability(int level)
  {
    if (level == lastLevel)
    {
      return;
    }

    lastLevel = level;

    float value = level;

    // Chances rise with level. At level 100 they are white 0.6, blue 1, yellow (100/150)^2 ≈ 0.44,
    // dark gold 0.025 and purple (2/3)^8/10 ≈ 0.0039.
    equipProbWhite = Mathf.Pow(value / 100 / 2, 1) + 0.1f;
    equipProbBlue = Mathf.Pow(value / 100, 1);
    equipProbYellow = Mathf.Pow(value / 150, 2);
    equipProbDarkGold = Mathf.Pow(value / 200, 2) / 10;
    equipProbPurple = Mathf.Pow(value / 150, 8) / 10;

    // Each stone tier gets one fifth of the matching equipment chance, for example 0.12 for tier 1
    // at level 100.
    stoneType1 = equipProbWhite / 5f;
    stoneType2 = equipProbBlue / 5f;
    stoneType3 = equipProbYellow / 5f;
    stoneType4 = equipProbDarkGold / 5f;
    stoneType5 = equipProbPurple / 5f;

    // Gold chance grows slowly with level: level 32 gives 0.32^0.2 ≈ 0.80.
    goldProb = Mathf.Pow(value / 100, 0.2f);
    // The cast truncates the squared ratio before multiplying, so any level below 100 gives
    // goldMax 10, level 100 gives 110, and level 150 gives 2×100+10 = 210.
    goldMax = (int)Mathf.Pow(value / 100, 2) * MAX_LEVEL + 10;
  }

  public void GenReward(Monster m)
  {
    InitDropProbability(m.Level);

    int count = m.M_Type == MonsterType.BOSS ? 10 : 1;

    for (int i = 0; i < count; ++i)
      BaseReward(m);
  }

  private void BaseReward(Monster m)
  {
    Vector3 start = m.getRealPosition();

    Vector3 pos = RandPos(start);
    if (Utility.Probability(goldProb))
    {
      // The int overload of Range excludes its upper bound, so gold runs from 1 to goldMax−1.
      int gold = UnityEngine.Random.Range(1, goldMax);

      RewardGold(pos, gold);
    }

    #region 装备
    // Rolls go rarest first and stop at the first success, so at most one item drops per set.
    if (Utility.Probability(equipProbPurple))
    {
      pos = RandPos(start);
      RewardEquip(pos, EquipQuality.Purple);
    }
    else if (Utility.Probability(equipProbDarkGold))
    {
      pos = RandPos(start);
      RewardEquip(pos, EquipQuality.DarkGold);
    }
    else if (Utility.Probability(equipProbYellow))
    {
      pos = RandPos(start);
      RewardEquip(pos, EquipQuality.Yellow);
    }
    else if (Utility.Probability(equipProbBlue))
    {
      pos = RandPos(start);
      RewardEquip(pos, EquipQuality.Blue);
    }
    else if (Utility.Probability(equipProbWhite))
    {
      pos = RandPos(start);
      RewardEquip(pos, EquipQuality.White);
    }
    #endregion

    #region 符石

    // Stone tiers roll independently, so several can drop together; the type is the tier index
    // 0–4, plus 5 on a coin flip.
    if (Utility.Probability(stoneType1))
    {
      pos = RandPos(start);
      int stoneType = 0 + (Utility.Probability(0.5f) ? 0 : 5);
      RewardStone(pos, stoneType);
    }

    if (Utility.Probability(stoneType2))
    {
      pos = RandPos(start);
      int stoneType = 1 + (Utility.Probability(0.5f) ? 0 : 5);
      RewardStone(pos, stoneType);
    }

    if (Utility.Probability(stoneType3))
    {
      pos = RandPos(start);
      int stoneType = 2 + (Utility.Probability(0.5f) ? 0 : 5);
      RewardStone(pos, stoneType);
    }

    if (Utility.Probability(stoneType4))
    {
      pos = RandPos(start);
      int stoneType = 3 + (Utility.Probability(0.5f) ? 0 : 5);
      RewardStone(pos, stoneType);
    }

    if (Utility.Probability(stoneType5))
    {
      pos = RandPos(start);
      int stoneType = 4 + (Utility.Probability(0.5f) ? 0 : 5);
      RewardStone(pos, stoneType);
    }

    #endregion
  }

  private Vector3 RandPos(Vector3 center)
  {
    // Drops appear 5 to 7 units above the monster, with one shared jitter on x and z.
    float y = UnityEngine.Random.Range(0f, 2f) + 5;
    float rand = UnityEngine.Random.Range(-0.1f, 0.1f);
    Vector3 pos = new Vector3(center.x + rand, center.y + y, center.z + rand);
    return pos;
  }

  private void RewardEquip(Vector3 pos, EquipQuality quality)
  {
    // Player type and item type are each drawn from the enum values 0–3, since the int Range
    // excludes 4.
    PlayerType pt = (PlayerType)UnityEngine.Random.Range(0, Define.MaxPlayerType);
    ItemType itemType = (ItemType)UnityEngine.Random.Range(0, Define.MaxItemType);

    Item item = EquipManager.Instance.NewEquip(pt, itemType, quality);

    // Cloth and weapon items use their own boxes; other item types use the generic box that gold
    // also uses.
    Object prefab = BoxPrefab;
    if (ItemType.Clothes == itemType)
    {
      prefab = BoxClothPrefab;
    }
    else if (ItemType.Weapon == itemType)
    {
      prefab = BoxWeaponPrefab;
    }

    GameObject go = Object.Instantiate(prefab) as GameObject;
    go.transform.parent = allRoot.transform;
    go.transform.position = pos;

    BonusCollider bc = go.AddComponent<BonusCollider>();
    bc.Item = item;
    bc.Initial();
  }

  public void RewardGold(Vector3 pos, int gold)
  {
    GameObject go = Object.Instantiate(BoxPrefab) as GameObject;
    go.transform.parent = allRoot.transform;
    go.transform.position = pos;

    BonusCollider bc = go.AddComponent<BonusCollider>();
    bc.Gold = gold;
    bc.Initial();
  }

  private void RewardStone(Vector3 pos, int stoneType)
  {
    GameObject go = Object.Instantiate(StonePrefab) as GameObject;
    go.transform.parent = allRoot.transform;
    go.transform.position = pos;

    BonusCollider bc = go.AddComponent<BonusCollider>();
    bc.StoneType = stoneType;
    bc.Initial();
  }

  public int CalcExp(Monster m)
  {
    return m.Level;
  }
}
