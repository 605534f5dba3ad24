/*
 * Gives the weapon a kinematic, gravity-free Rigidbody with continuous collision detection, adding
 * one if absent, so Unity reports its collisions while animation rather than physics moves it.
 */
using UnityEngine;

//装备在武器上的组件,用于武器的碰撞消息
public class WeaponAttach : MonoBehaviour {

    //这个武器对应的角色对象，用于报告碰撞事件
    public Character Owner;
    private DBC_SKILL_CFG skill;

    public DBC_SKILL_CFG Skill
    {
        get { return skill; }
        set { skill = value; }
    }
    // Use this for initialization
    void Start () {

        Rigidbody rg = this.gameObject.GetComponent<Rigidbody>();

        if(null == rg)
        {
            rg = this.gameObject.AddComponent<Rigidbody>();
        }
        rg.useGravity = false;
        rg.isKinematic = true;
        
        rg.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    }
}
