/*
 * Ids of the configuration tables, as DBStruct loads them and every caller names them. The values
 * are fixed, and some numbers are left unused.
 */
public enum DB_TABLE_STRUCT
{
    TABLE_SCENE_MONSTERS = 0,
    TABLE_MONSTER = 1,
    TABLE_SKILL = 3,
    TABLE_CAMERA = 4,
    TABLE_BUFF = 5,
    TABLE_SCENECONFIG = 6,
    TABLE_ATTRIBUTE_TEMPLATE = 7,
    TABLE_ANIMATION = 8,
    TABLE_PARTICLE = 10,
    TABLE_EQUIP = 11,
    TABLE_STONE = 12,
    TABLE_PRELOAD = 13,
    TABLE_EQUIP_QUALITH = 15,
}
