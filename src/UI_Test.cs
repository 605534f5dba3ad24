using UnityEngine;
using System;

public class UI_Test : MonoBehaviour
{
    public UILabel resultLabel;
    // Use this for initialization
    void Start()
    {

    }

    void Print(string msg)
    {
        resultLabel.text = msg;
    }

    public void WriteJsonEquipment()
    {
        Equipment equip = EquipManager.Instance.NewEquip(PlayerType.BOXER, ItemType.Clothes, EquipQuality.White);

        string str = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(equip);

        Print(str);
    }

    public void ReadJsonEquipment()
    {
        Equipment equip = EquipManager.Instance.NewEquip(PlayerType.BOXER, ItemType.Clothes, EquipQuality.White);

        string str = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(equip);

        Equipment em2 = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<Equipment>(str);

        Print(em2 == null ? "失败！" : ("成功，GUID:" + em2.Guid));

    }
}
