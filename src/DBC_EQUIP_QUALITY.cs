using UnityEngine;

public class DBC_EQUIP_QUALITY
{
    public int    id;                      //ID
    public string name;                    //装备品质名字  
    public int    itemType;                //0 头部  1身体 2鞋子 3武器
    public int    qualityType;             //0白1绿2 黄3 紫
    public int    baseNumMin;              //最小属性个数
    public int    baseNumMax;              //最大属性个数
    public float  criHitMin;                 //暴击率最小
    public float  criHitMax;                 //暴击率最大
    public float  missMin;                   //闪避率最小
    public float  missMax;                   //闪避率最大
    public int    hpMin;                   //生命值最小
    public int    hpMax;                   //生命值最大
    public int    mpMin;                   //魔法值最小
    public int    mpMax;                   //魔法值最大
    public int    attackMin;               //攻击力最小
    public int    attackMax;               //攻击力最大
    public int    defenceMin;              //防御力最小
    public int    defenceMax;              //防御力最大
    public float  hitRateMin;                //命中最小
    public float  hitRateMax;                //命中最大  
    public int    extraNumMin;             //关联多个属性的最小个数
    public int    extraNumMax;             //关联多个属性的最大个数
    public int    stunMin;                 //晕眩时间最小
    public int    stunMax;                 //晕眩时间最大
    public int    fearMin;                 //恐惧时间最小
    public int    fearMax;                 //恐惧时间最大
    public int    burningMin;              //烈火时间最小
    public int    burningMax;              //烈火时间最大
    public int    slowMin;                 //减速时间最小
    public int    slowMax;                 //减速时间最大
    public int    brokenBodyMin;           //碎体几率最小
    public int    brokenBodyMax;           //碎体几率最大
    public int    slotNumMin;              //封石槽最小个数
    public int    slotNumMax;              //封石槽最大个数
}
