/*
 * A gem socketed into equipment. Its type (0 to 9) is its row in the gem table, which gives its
 * picture and the attack and defence it adds.
 */
using DBSystem;

public class Stone
{
    public int StoneType;
    public int Attack;
    public int Defence;
    public DBC_STONE CFG;

    public Stone(int stoneType)
    {
        StoneType = stoneType;
        CFG = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_STONE).Search_Index_EQU<DBC_STONE>(stoneType);
        Attack = CFG.attack;
        Defence = CFG.defence;
    }
}
