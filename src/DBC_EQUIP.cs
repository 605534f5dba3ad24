using UnityEngine;

public class DBC_EQUIP
{
    public int    id;                      //ID
    public string name;                    //名字  
    public string modelName;               //模型
    public string dropDownModelName;//掉落时的显示模型
    public string iconName;
    public int    itemType;                //0 头盔1 衣服2 鞋子 3武器
    public int    roleType;                //0 通用1 战士2 女法师3 召唤师4 拳王(只能自己用) ，受player的定义影响，无(-1)
    public int    attachType;              //对应init.xml AttachNode节点的value
    public int    hitBehavior;
}
