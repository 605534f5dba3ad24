/*
 * The equipment slots, numbered as the equipment tables' itemType column (1 body, 3 weapon; the
 * old head and shoe places 0 and 2 now hold the necklace and the ring). Head is the old helmet
 * slot that no table row uses any more.
 */
public enum ItemType
{
    Necklace = 0,
    Clothes = 1,
    Ring = 2,
    Weapon = 3,
    Head = 4,
}
