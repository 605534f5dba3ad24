/*
 * Holds the player's equipment keyed by Guid and stores it in PlayerPrefs as a count plus one
 * serialized string per slot index. Load clears the bag, reads slots 0 to count-1, and pushes each
 * equipped item into the matching hero's attributes in GameInfoManager. Gem changes save the whole
 * bag at once, while adding, deleting and equip toggles leave saving to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBagInfo {

    private static string ItemSaveKey = "GameItems_";
    private static string ItemNumSaveKey = "GameItems_Num_";

    public Dictionary<string, Equipment> Items;
    public GameBagInfo()
    {
        LogManager.Log("Initial Bag.");
        Items = new Dictionary<string, Equipment>();
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Slot keys are handed out afresh in dictionary order on every save; if a larger bag was saved
    /// before, its higher slots stay stored but are never read, since Load stops at the count
    /// (saving 5 items then 3 writes count 3 and slots 0 to 2).
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString(ItemNumSaveKey, Items.Count.ToString());
        int index = 0;

        foreach (Equipment item in Items.Values)
        {
            string itemInfo = GameInfoManager.Serialize(item);
            PlayerPrefs.SetString(ItemSaveKey + index, itemInfo);
            index++;
        }
    }
    public void Load()
    {
        Clear();

        // When no count has ever been saved, the bag stays empty.
        string itemNum = PlayerPrefs.GetString(ItemNumSaveKey);
        if (!string.IsNullOrEmpty(itemNum))
        {
            int count = System.Convert.ToInt32(itemNum);
            for (int i = 0; i < count; i++)
            {
                Equipment item = null;
                string itemInfo = PlayerPrefs.GetString(ItemSaveKey + i);
                // Items that come back null are skipped, but the loop still moves on to the next
                // index.
                item = GameInfoManager.Desrialize(item, itemInfo);
                if (item != null)
                {
                    // Dictionary.Add throws if two saved entries share a Guid.
                    Items.Add(item.Guid, item);
                    if (item.IsEquiped)
                    {
                        RefreshEquipInfo(item);
                    }
                }
            }
        }
    }

    private void RefreshEquipInfo(Equipment item)
    {
        GameBaseInfo info = GameInfoManager.Instance.Infos;
        // The hero is chosen from the item's EquipedRoleType; any other type changes no attributes.
        switch (item.EquipedRoleType)
        {
            case PlayerType.WARRIOR:
                info.W_Attribute.ChangeEquip(item);
                break;

            case PlayerType.WIZARD:
                info.Wi_Attribute.ChangeEquip(item);
                break;

            case PlayerType.SUMMONER:
                info.S_Attribute.ChangeEquip(item);
                break;

            case PlayerType.BOXER:
                info.B_Attribute.ChangeEquip(item);
                break;
        }
    }

    public void AddItem(Item item)
    {
        if ((item != null) && (item is Equipment))
        {
            // Non-Equipment items are ignored silently, and Dictionary.Add throws if that Guid is
            // already in the bag.
            Items.Add(item.Guid, item as Equipment);
        }
    }

    public bool DelItem(Item item)
    {
        if ((item != null) && Items.ContainsKey(item.Guid))
        {
            Items.Remove(item.Guid);
            // The bag-update event fires only when something was actually removed.
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);
            return true;
        }
        return false;
    }

    internal void ToggleEquipIsSet(string guid, bool isSet, PlayerType rType)
    {
        Equipment equip;
        // An unknown guid is ignored without error.
        if (Items.TryGetValue(guid, out equip))
        {
            equip.IsEquiped = isSet;
            equip.EquipedRoleType = rType;
        }
    }

    public Equipment GetEquip(string guid)
    {
        Equipment equip;
        if (Items.TryGetValue(guid, out equip))
        {
            return equip;
        }
        return null;
    }

    internal bool AddStone(string guid, int slotIndex, int stoneIndex)
    {
        Equipment equip;
        // Needs a known guid and an empty slot below Stones.Length; otherwise it returns false and
        // nothing is saved.
        if (Items.TryGetValue(guid, out equip) && equip.Stones.Length > slotIndex)
        {
            if (equip.Stones[slotIndex] == null)
            {
                Stone stone = new Stone(stoneIndex);
                equip.AddStone(slotIndex, stone);

                Save();

                return true;
            }
        }
        return false;
    }

    internal bool ReduceStone(string guid, int slotIndex)
    {
        Equipment equip;
        // Mirrors AddStone: succeeds and saves only when the slot exists and holds a stone.
        if (Items.TryGetValue(guid, out equip) && equip.Stones.Length > slotIndex )
        {
            if (equip.Stones[slotIndex] != null)
            {
                equip.RemoveStone(slotIndex);

                Save();

                return true;
            }
        }
        return false;
    }
}
