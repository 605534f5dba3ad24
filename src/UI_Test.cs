/*
 * Test panel that builds a white clothes equipment for the boxer type and serializes it to JSON
 * with JsonFx. One button prints the JSON; the other deserializes it back and prints failure or
 * success along with the read equipment's Guid.
 */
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

        string json = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(equip);

        Print(json);
    }

    public void ReadJsonEquipment()
    {
        Equipment equip = EquipManager.Instance.NewEquip(PlayerType.BOXER, ItemType.Clothes, EquipQuality.White);

        string json = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(equip);

        Equipment readEquip = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<Equipment>(json);

        // A null result is reported as failure.
        Print(readEquip == null ? "失败！" : ("成功，GUID:" + readEquip.Guid));

    }
}
