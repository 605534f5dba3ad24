/*
 * Boots the config database from DBStruct's table list and loader, then reads tables back through
 * GetDataBase, the Dicts rows and Search_Index_EQU. Between them, the tests check that every
 * listed table has rows and that the ids callers pass by constant or enum resolve to rows. They
 * also check that a monster row turns its level into stats, and that unknown ids or unloaded
 * tables give null. Every test calls Boot first and works on the process-wide instance it returns.
 */
using DBC;
using DBSystem;
using Xunit;

// The config tables as the boot loads them (GameProcedure hands DBStruct's list and loader to
// CDataBaseSystem), read back the way the game's callers read them.
public class DatabaseTests
{
    /// <summary>
    /// Runs Initial on the shared singleton with the listed tables and the resource loader, then
    /// returns that same instance.
    /// </summary>
    static CDataBaseSystem Boot()
    {
        CDataBaseSystem.Instance.Initial(DBStruct.s_dbToLoad, DBStruct.GetResources);
        return CDataBaseSystem.Instance;
    }

    [Fact]
    public void BootLoadsEveryShippedTableUnderTheIdsTheCallersUse()
    {
        CDataBaseSystem db = Boot();
        foreach (_DATABASE_DEFINE define in DBStruct.s_dbToLoad)
        {
            // The file name is the assertion message, so a failure names the table that came up
            // empty.
            Assert.True(db.GetDataBase(define.StructEnum).Dicts.Count > 0, define.FileName);
        }
        // Dicts is keyed by row id, so row 0 of the scene-monster table must come back typed as
        // DBC_SCENE_MONSTERS_CFG, not as a base row.
        Assert.IsType<DBC_SCENE_MONSTERS_CFG>(db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENE_MONSTERS).Dicts[0]);
        // Each lookup uses an id the game passes in: a Define constant, a plain number or the
        // SceneSkill enum cast to int.
        Assert.NotNull(db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL).Search_Index_EQU<DBC_SKILL_CFG>(Define.Skill_ParryFight));
        Assert.NotNull(db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_BUFF).Search_Index_EQU<DBC_BUFF_CFG>(Define.BuffStun));
        Assert.NotNull(db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_PARTICLE).Search_Index_EQU<DBC_PARTICLE>(5));
        Assert.NotNull(db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP).Search_Index_EQU<DBC_EQUIP>(100));
        // The quality table is read by count, so exactly 20 rows must load.
        Assert.Equal(20, db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP_QUALITH).Dicts.Count);
        Assert.NotNull(db.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL).Search_Index_EQU<DBC_SKILL_CFG>((int)SceneSkill.SCENE_SKILL_THORN_LEVEL_PLANE));
    }

    [Fact]
    public void MonsterInitialComputesStatsFromItsTemplateFormulas()
    {
        DBC_MONSTER_CFG skeleton = Boot().GetDataBase((int)DB_TABLE_STRUCT.TABLE_MONSTER).Search_Index_EQU<DBC_MONSTER_CFG>(0);
        // Initial works on the row object itself, taking level 3 as X: 60+3*20 = 120 HP, 20+3*5 =
        // 35 attack, 2+3 = 5 defence.
        skeleton.Initial(3);
        // Template 10: hp "60+X*20", phyAttack "20+X*5", phyDefence "2+X", missRate "0.02".
        Assert.Equal(120, skeleton.HP);
        Assert.Equal(35f, skeleton.PhysicsAttack);
        Assert.Equal(5f, skeleton.PhysicsDefence);
        // Compared to 4 decimal places, since 0.02 is not exact as a float.
        Assert.Equal(0.02f, skeleton.MissRate, 4);
        Assert.Equal(3, skeleton.Level);
    }

    [Fact]
    public void SkillFindsItsParticleAndMissingIdsGiveNull()
    {
        COMMON_DBC skills = Boot().GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL);
        // Skill 51 points to particle 5, and that row's runType is 0.
        DBC_PARTICLE fireball = skills.Search_Index_EQU<DBC_SKILL_CFG>(51).GetParticle();
        Assert.Equal(5, fireball.id);
        Assert.Equal(0, fireball.runType);
        // Skill 11 exists but has no particle, so GetParticle returns null. The unknown skill 9999
        // and the unloaded table 2 also give null, not an exception.
        Assert.Null(skills.Search_Index_EQU<DBC_SKILL_CFG>(11).GetParticle());
        Assert.Null(skills.Search_Index_EQU<DBC_SKILL_CFG>(9999));
        Assert.Null(CDataBaseSystem.Instance.GetDataBase(2));
    }
}
