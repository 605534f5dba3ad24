using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Heroes and their fight: heroes spawned by PlayerManager on the level start from their
// dressed models, driven by events and their attack methods, fighting monsters spawned as
// MonsterGenerator does.
public class HeroTests
{
    // A new game's heroes, the picked ones spawned by loading level 1 as the level screen does.
    static Player StartLevel(params PlayerType[] heroes)
    {
        TestWorld.Boot();
        Screens.Add<UI_InGameUI>();
        Screens.Add<UI_DoubleHit>(false);
        GameInfoManager.Instance.StartNewGame();
        PlayerManager.Instance.LoadPlayerInfo();
        foreach (PlayerType type in heroes)
        {
            Dress.Hero(type);
            PlayerManager.Instance.RolesEnable[(int)type] = true;
        }
        TestWorld.Push(GAME_EVENT_ID.GE_LOAD_SCENE, "1", "1");
        Engine.Seconds(11f);
        return PlayerManager.Instance.CurrentPlayer;
    }

    // The keyboard as InputManager reads it on a PC: the stick held for some frames pushes GE_START_MOVE.
    static void Stick(float h, float v, int frames)
    {
        Input.s_Axes["Horizontal"] = h;
        Input.s_Axes["Vertical"] = v;
        Engine.Frames(frames);
    }

    [Fact]
    public void MoveEventsMoveTheCurrentHero()
    {
        Player hero = StartLevel(PlayerType.WARRIOR);
        Vector3 start = hero.transform.position;
        Stick(1f, 0f, 10);
        Assert.True(hero.MyAnimator.GetBool("Run"));
        Vector3 moved = hero.transform.position - start;
        // The camera turns the stick: the hero runs at his move speed along the camera's right.
        Vector3 dir = Camera.main.transform.rotation * Vector3.right;
        dir.y = 0;
        Assert.InRange(Vector3.Angle(moved, dir), 0f, 1f);
        Assert.True(moved.magnitude > 0.5f * hero.GetCalcMoveSpeed() * 9 * Time.deltaTime);
        Stick(0f, 0f, 2);
        Assert.False(hero.MyAnimator.GetBool("Run"));
    }

    static T Touch<T>(float x, float y) where T : FingerEvent, new()
    {
        return new T { Finger = new FingerGestures.Finger(0), Position = new Vector2(x, y) };
    }

    // On a phone FingerGestures sends the finger messages: a finger held on the left half steers the
    // hero until it is lifted, and a second tap at once rolls.
    [Fact]
    public void FingerOnTheLeftHalfSteersTheHeroAndADoubleTapRolls()
    {
        Player hero = StartLevel(PlayerType.WARRIOR);
        Application.platform = RuntimePlatform.Android;
        GameObject input = GameObject.Find("InputManager");
        Vector3 start = hero.transform.position;
        input.SendMessage("OnFingerDown", Touch<FingerDownEvent>(100, 100));
        input.SendMessage("OnFingerMove", Touch<FingerMotionEvent>(200, 100));
        Engine.Frames(10);
        Assert.True(hero.MyAnimator.GetBool("Run"));
        Assert.True(Vector3.Distance(start, hero.transform.position) > 0.5f);
        input.SendMessage("OnFingerUp", Touch<FingerUpEvent>(200, 100));
        Engine.Frames(2);
        Assert.False(hero.MyAnimator.GetBool("Run"));

        input.SendMessage("OnFingerDown", Touch<FingerDownEvent>(100, 100));
        Engine.Frames(2);
        Assert.Equal(300, Assert.IsType<CommandSkill>(hero.aiManager.GetCurrentCmd()).Skill().id);
    }

    // A monster of the first wave's kind within reach before the hero, spawned as MonsterGenerator does.
    static Monster Foe(Player hero, int monsterId = 0)
    {
        Dress.Monster(monsterId);
        Vector3 pos = hero.transform.position + hero.transform.forward * 1.5f;
        return MonsterGenerator.Instance.newNPC(monsterId, pos, AttackTargetType.PLAYER, 1);
    }

    // No luck in the hero's blows: a fixed attack, always a hit, never a critical.
    static void Steady(Player hero)
    {
        PlayerAttribute a = hero.Attribute;
        a.PhysicsAttackMin = a.PhysicsAttackMax = 40;
        a.MagicAttackMin = a.MagicAttackMax = 50;
        a.HitRate = 10;
        a.MissRate = 0;
        a.CriticalHitRate = 0;
    }

    // What the physics reports when the skill reaches the monster: the spell (or its burst) touching
    // its body, or the hero's weapon touching its bones. Returns the HP the monster lost.
    static float Reach(Monster monster, Player hero, int skillId)
    {
        float before = monster.CurrentHP;
        SkillSpell spell = Object.FindObjectsOfType<SkillSpell>().FirstOrDefault(s => s.Owner == hero && s.SkillCfg.id == skillId);
        if (spell != null)
        {
            spell.gameObject.SendMessage("OnTriggerEnter", monster.collider);
            SkillExplosion burst = Object.FindObjectsOfType<SkillExplosion>().FirstOrDefault(s => s.Owner == hero && s.SkillCfg.id == skillId);
            if (burst != null)
                burst.gameObject.SendMessage("OnTriggerEnter", monster.collider);
        }
        else
        {
            WeaponAttach weapon = hero.mWeaponList.First(w => w.Skill != null && w.Skill.id == skillId && w.collider.enabled);
            monster.ragdollRoot.SendMessage("OnTriggerEnter", weapon.collider);
        }
        return before - monster.CurrentHP;
    }

    // The HUD's buttons: the common attack and the three skills of each hero (the summoner's first
    // and third, puppet and betray, have tests of their own).
    public static IEnumerable<object[]> Skills()
    {
        yield return new object[] { PlayerType.WARRIOR, "SpellCommonSkill", 11 };
        yield return new object[] { PlayerType.WARRIOR, "SpellSkill01", 21 };
        yield return new object[] { PlayerType.WARRIOR, "SpellSkill02", 41 };
        yield return new object[] { PlayerType.WIZARD, "SpellCommonSkill", 51 };
        yield return new object[] { PlayerType.WIZARD, "SpellSkill01", 61 };
        yield return new object[] { PlayerType.WIZARD, "SpellSkill02", 71 };
        yield return new object[] { PlayerType.WIZARD, "SpellSkill03", 81 };
        yield return new object[] { PlayerType.SUMMONER, "SpellCommonSkill", 91 };
        yield return new object[] { PlayerType.SUMMONER, "SpellSkill02", 110 };
        yield return new object[] { PlayerType.BOXER, "SpellCommonSkill", 120 };
        yield return new object[] { PlayerType.BOXER, "SpellSkill01", 130 };
        yield return new object[] { PlayerType.BOXER, "SpellSkill02", 131 };
        yield return new object[] { PlayerType.BOXER, "SpellSkill03", 132 };
    }

    static void Press(string button)
    {
        typeof(UI_InGameUI).GetMethod(button).Invoke(UI_InGameUI.Instance, null);
    }

    [Theory]
    [MemberData(nameof(Skills))]
    public void SkillRunsItsCommandAndHurtsTheMonsterItReaches(PlayerType type, string button, int skillId)
    {
        Player hero = StartLevel(type);
        Steady(hero);
        Monster monster = Foe(hero);
        DBC_SKILL_CFG skill = Skill(skillId);
        float mp = hero.CurrentMP;
        Press(button);
        Assert.NotNull(hero.aiManager.GetCurrentCmd());
        Engine.Seconds(skill.readyTime + 0.1f);
        DamageType dmgType;
        float damage = monster.CalcDamage(skill, hero, out dmgType);
        Assert.Equal(System.Convert.ToInt32(damage), Reach(monster, hero, skillId));
        Assert.Equal(mp - skill.consumeMpOnce, hero.CurrentMP, 0.5f);
        System.Threading.Thread.Sleep(80); // the hit's slow-down of the hero lasts 75 ms of wall clock
        Engine.Seconds(skill.lifeTime + 0.2f);
        Assert.True(hero.aiManager.IsFree());
    }

    // Runs frames until the attacker's weapon is live in an attack (10 s at most), then reports it
    // touching the target's body, as the physics would.
    static void Strike(Character attacker, Character target)
    {
        WeaponAttach weapon = null;
        for (int i = 0; i < 300 && weapon == null; i++)
        {
            Engine.Frame();
            weapon = attacker.mWeaponList.FirstOrDefault(w => w.Skill != null && w.collider.enabled);
        }
        Assert.NotNull(weapon);
        // The blow always lands: a hero's miss rate is a random draw.
        Player hero = target as Player;
        if (hero != null) hero.Attribute.MissRate = 0f;
        target.ragdollRoot.SendMessage("OnTriggerEnter", weapon.collider);
    }

    static void WaitWeapon(Character attacker)
    {
        for (int i = 0; i < 300 && !attacker.mWeaponList.Any(w => w.Skill != null && w.collider.enabled); i++)
            Engine.Frame();
    }

    [Fact]
    public void WarriorsParryTurnsAHitIntoTheCounter()
    {
        Player hero = StartLevel(PlayerType.WARRIOR);
        Steady(hero);
        Monster monster = Foe(hero);
        float hp = hero.CurrentHP;
        WaitWeapon(monster);
        Press("SpellSkill03");
        Assert.IsType<CommandParry>(hero.aiManager.GetCurrentCmd());
        Strike(monster, hero);
        Assert.Equal(hp, hero.CurrentHP);
        Assert.Equal(Define.Skill_ParryFight, Assert.IsType<CommandParryFight>(hero.aiManager.GetCurrentCmd()).Skill().id);
        Assert.True(hero.Invincible);
        Assert.Equal(0.3f, Time.timeScale);
        Engine.Seconds(0.7f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hero.Invincible);

        // Without the parry the same blow hurts and breaks into the hit state.
        Strike(monster, hero);
        Assert.True(hero.CurrentHP < hp);
        Assert.IsType<CommandState>(hero.aiManager.GetCurrentCmd());
    }

    [Fact]
    public void SummonersPuppetFightsTheMonsters()
    {
        Player hero = StartLevel(PlayerType.SUMMONER);
        Dress.Monster(Define.PuppetID);
        Monster enemy = Foe(hero);
        Press("SpellSkill01");
        Assert.IsType<CallPuppet>(hero.aiManager.GetCurrentCmd());
        Engine.Seconds(1.1f);
        Monster puppet = Assert.Single(MonsterGenerator.Instance.getPuppets(hero));
        Assert.Equal(Define.PuppetID, puppet.MonsterId);
        Assert.False(puppet.IsEnemy());
        float hp = enemy.CurrentHP;
        Strike(puppet, enemy);
        Assert.True(enemy.CurrentHP < hp);

        // A second call replaces the first puppet.
        Engine.Seconds(3f);
        Press("SpellSkill01");
        Engine.Seconds(1.1f);
        Assert.NotSame(puppet, Assert.Single(MonsterGenerator.Instance.getPuppets(hero)));
    }

    [Fact]
    public void SummonersBetrayTurnsTheNearestMonster()
    {
        Player hero = StartLevel(PlayerType.SUMMONER);
        Monster near = Foe(hero);
        Monster far = Foe(hero);
        far.transform.position = hero.transform.position + hero.transform.forward * 4f;
        float defence = near.MonsterConfig.PhysicsDefence;
        Press("SpellSkill03");
        Assert.IsType<BetrayCommand>(hero.aiManager.GetCurrentCmd());
        Assert.Same(near, Assert.Single(MonsterGenerator.Instance.getBetrayed(hero)));
        Assert.False(near.IsEnemy());
        Assert.True(far.IsEnemy());
        Assert.Equal(defence / 2, near.MonsterConfig.PhysicsDefence);
        // The turned monster fights the other one.
        float hp = far.CurrentHP;
        Strike(near, far);
        Assert.True(far.CurrentHP < hp);
    }

    [Fact]
    public void RollKeyRollsTheHeroForward()
    {
        Player hero = StartLevel(PlayerType.WARRIOR);
        Vector3 start = hero.transform.position;
        Input.s_KeysUp.Add(KeyCode.LeftShift);
        Engine.Frames(2);
        CommandSkill roll = Assert.IsType<CommandSkill>(hero.aiManager.GetCurrentCmd());
        Assert.Equal(300, roll.Skill().id);
        // One tick a frame: the half-second roll is still running after 0.3 s.
        Engine.Seconds(0.3f);
        Assert.Same(roll, hero.aiManager.GetCurrentCmd());
        Engine.Seconds(0.3f);
        Assert.Equal(4f, Vector3.Distance(start, hero.transform.position), 0.3f);
        Assert.True(hero.aiManager.IsFree());
    }

    [Fact]
    public void WizardsRollCarriesHimForward()
    {
        Player wizard = StartLevel(PlayerType.WIZARD);
        Vector3 start = wizard.transform.position;
        Input.s_KeysUp.Add(KeyCode.LeftShift);
        Engine.Frames(2);
        Assert.IsType<WizardRollSkill>(wizard.aiManager.GetCurrentCmd());
        Engine.Seconds(0.5f);
        Assert.Equal(4f, Vector3.Distance(start, wizard.transform.position), 0.3f);
        Assert.True(wizard.aiManager.IsFree());
    }

    [Fact]
    public void ChangeRoleHandsControlToTheNextHero()
    {
        Player warrior = StartLevel(PlayerType.WARRIOR, PlayerType.BOXER);
        Stick(1f, 0f, 5);
        Stick(0f, 0f, 1);
        Vector3 at = warrior.transform.position;
        Press("ChangeRole");
        Engine.Frame();
        Player boxer = PlayerManager.Instance.CurrentPlayer;
        Assert.Equal(PlayerType.BOXER, PlayerManager.Instance.CurrentPlayerType);
        Assert.Equal(PlayerType.BOXER, boxer.Attribute.RoleType);
        Assert.False(warrior.gameObject.activeSelf);
        Assert.Equal(at, boxer.transform.position);
        Stick(1f, 0f, 5);
        Assert.Equal(at, warrior.transform.position);
        Assert.NotEqual(at, boxer.transform.position);
        // The next turn wraps round to the warrior.
        Press("ChangeRole");
        Assert.Same(warrior, PlayerManager.Instance.CurrentPlayer);
    }

    [Fact]
    public void HpPotionHealsWhatIsMissingFromTheStock()
    {
        Player hero = StartLevel(PlayerType.WARRIOR);
        GameInfoManager.Instance.Infos.BloodBottle = 50;
        hero.CurrentHP = hero.MaxHp - 30;
        Press("DrinkHpBottle");
        Assert.Equal(hero.MaxHp, hero.CurrentHP);
        Assert.Equal(20, GameInfoManager.Instance.Infos.BloodBottle);
        // Only what is left in stock is drunk.
        hero.CurrentHP = hero.MaxHp - 30;
        Press("DrinkHpBottle");
        Assert.Equal(hero.MaxHp - 10, hero.CurrentHP);
        Assert.Equal(0, GameInfoManager.Instance.Infos.BloodBottle);
    }

    [Fact]
    public void BulletTimeDrainsItsEnergyAndRestoresTime()
    {
        StartLevel(PlayerType.WARRIOR);
        Assert.Equal(15f, BulletTimeSystem.Instance.TimeEnergy);
        Press("SpellSkillSpecial");
        Assert.Equal(0.1f, Time.timeScale);
        Engine.Frames(30 * 5);
        Assert.InRange(BulletTimeSystem.Instance.TimeEnergy, 9.5f, 10.5f);
        Engine.Frames(30 * 11);
        Assert.False(BulletTimeSystem.Instance.IsPlaying);
        Assert.Equal(1f, Time.timeScale);
        // Too little energy left to start again.
        Press("SpellSkillSpecial");
        Assert.False(BulletTimeSystem.Instance.IsPlaying);
    }

    [Fact]
    public void HitsCountAsACombo()
    {
        Player hero = StartLevel(PlayerType.WIZARD);
        Steady(hero);
        Monster monster = Foe(hero, 3);
        for (int i = 0; i < 3; i++)
        {
            Press("SpellCommonSkill");
            Engine.Seconds(0.3f);
            Reach(monster, hero, 51);
            Engine.Seconds(0.6f);
        }
        Assert.Equal(3, DoubleHitSystem.Instance.MaxHit());
        Assert.True(UI_DoubleHit.Instance.gameObject.activeSelf);
        Assert.Equal("3", UI_DoubleHit.Instance.lblHitNum.text);
        // Five seconds without a hit end the combo.
        Engine.Seconds(5f);
        Assert.Equal(0, DoubleHitSystem.Instance.MaxHit());
        Assert.False(UI_DoubleHit.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void HeroHitToDeathLeavesTheFightAndRevives()
    {
        Player warrior = StartLevel(PlayerType.WARRIOR, PlayerType.WIZARD);
        Monster monster = Foe(warrior);
        warrior.CurrentHP = 1;
        Strike(monster, warrior);
        Assert.True(warrior.IsDead());
        Assert.True(warrior.EnableRagdoll);
        Engine.Seconds(2.2f);
        // The next living hero takes over where the dead one fell.
        Assert.Equal(PlayerType.WIZARD, PlayerManager.Instance.CurrentPlayerType);
        Assert.False(warrior.gameObject.activeSelf);

        PlayerManager.Instance.ReLive();
        Assert.False(warrior.IsDead());
        Assert.Equal(warrior.MaxHp, warrior.CurrentHP);
        Assert.False(warrior.EnableRagdoll);
        Press("ChangeRole");
        Assert.Same(warrior, PlayerManager.Instance.CurrentPlayer);
    }

    // The wizard's laser (particle 7, a ray of run type 4 with speed 20) flies at that speed
    // toward the locked monster, however far it stands.
    [Theory]
    [InlineData(3f)]
    [InlineData(8f)]
    public void LaserFliesAtItsConfiguredSpeedAtAnyDistance(float distance)
    {
        Player wizard = StartLevel(PlayerType.WIZARD);
        // The laser's art carries the body that flies it.
        GameObject laser = (GameObject)Resources.Load("Particles/Skills/Wizard_Laser");
        laser.AddComponent<Rigidbody>();
        Monster monster = Foe(wizard);
        monster.transform.position = wizard.transform.position + wizard.transform.forward * distance;
        Press("SpellSkill02");
        Engine.Seconds(Skill(71).readyTime + 0.1f);
        SkillSpell spell = Object.FindObjectsOfType<SkillSpell>().First(s => s.Owner == wizard && s.SkillCfg.id == 71);
        Assert.Equal(20f, spell.GetComponent<Rigidbody>().velocity.magnitude, 0.01f);
    }

    // A scene's trap applies its skill with no source: whoever stands in it is hurt, hero or
    // monster, by the least damage as no attacker's attack counts.
    [Fact]
    public void TrapWithNoSourceHurtsWhoeverStandsInIt()
    {
        Player hero = StartLevel(PlayerType.WARRIOR);
        Monster monster = Foe(hero);
        hero.Attribute.MissRate = 0f;
        float heroHp = hero.CurrentHP, monsterHp = monster.CurrentHP;
        foreach (Character stander in new Character[] { hero, monster })
        {
            Trap trap = new GameObject("Trap").AddComponent<Trap>();
            trap.skill = Skill((int)SceneSkill.SCENE_SKILL_THORN_LEVEL_PLANE);
            trap.gameObject.SendMessage("OnTriggerStay", stander.collider);
        }
        Assert.Equal(heroHp - 1, hero.CurrentHP);
        Assert.Equal(monsterHp - 1, monster.CurrentHP);
    }

    static DBC_SKILL_CFG Skill(int id)
    {
        return DBSystem.CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL).Search_Index_EQU<DBC_SKILL_CFG>(id);
    }

    [Fact]
    public void BoxersRollIsHisOwnSkill()
    {
        Player boxer = StartLevel(PlayerType.BOXER);
        Input.s_KeysUp.Add(KeyCode.LeftShift);
        Engine.Frames(2);
        CommandSkill roll = Assert.IsType<CommandSkill>(boxer.aiManager.GetCurrentCmd());
        Assert.Equal("B_Roll", roll.Skill().name);
        Assert.NotSame(PlayerManager.Instance.wiRoll2, roll.Skill());
    }
}
