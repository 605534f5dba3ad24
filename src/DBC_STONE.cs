/*
 * Data row for a socket stone: its sprite name plus attack and defence values.
 */
using UnityEngine;


public class DBC_STONE
{
    public int    id;                      //ID
    public string name;                    //名字          
    public string spriteName;              //图片
    public int    attack;                  //攻击力
    public int    defence;                 //防御力
}
