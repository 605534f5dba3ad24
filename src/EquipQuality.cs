/*
 * Equipment quality from the lowest to the highest; the rubbish box merges five of one quality
 * into one of the next.
 */
public enum EquipQuality
{
    White = 0,
    Blue = 1,
    Yellow = 2,
    DarkGold = 3,
    Purple = 4,
}
