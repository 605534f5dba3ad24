/*
 * Scene hazard that acts as a Character. On start it looks up the thorn skill in the scene-skill
 * database, then applies that skill through OnSkillEnter to any Character entering its trigger,
 * with itself as the source. All its attack and defence values are zero.
 */
using UnityEngine;
using DBSystem;
using DBC;

//scene thorn
public class Thorn : Character {
    DBC_SKILL_CFG thornSkill;
    // Use this for initialization
    void Start() {
        COMMON_DBC dbc = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL);
        if (dbc != null) {
            // If the database is absent, thornSkill stays null and is still passed on contact.
            thornSkill = dbc.Search_Index_EQU<DBC_SKILL_CFG>((int)SceneSkill.SCENE_SKILL_THORN_LEVEL_PLANE);
        }
    }

    // Update is called once per frame
    void Update() {

    }

    void OnTriggerEnter(Collider other) {
        Character character = other.gameObject.GetComponent<Character>();
        if (character != null) {
            character.OnSkillEnter(thornSkill, this);
        }
    }

    public override float GetPhysicsAttack() {
        return 0;
    }
    public override float GetMagicAttack() {
        return 0;
    }

    public override float GetPhysicsDefence() {
        return 0;
    }
    public override float GetMagicDefence() {
        return 0;
    }

}
