/*
 * Exercises a level at runtime, from loading through waves, combat, loot, the level's end and its
 * hazards. Each test builds its scene through StartLevel, which boots the test world, starts a new
 * game with the warrior, lets the test add objects under a root named Scene, then pushes the
 * load-scene event and runs engine time. The helpers stand in for the physics engine and for play.
 * Touch sends a trigger message carrying the other object's collider, EnterWave touches the newest
 * wave trigger, Swing waits for a monster's attack, and Kill removes a monster's full HP. Every
 * test starts through StartLevel, directly or via CombinedWave, so the shared singletons are reset
 * by TestWorld.Boot first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Monsters and the level: a level loaded as the level screen does, its waves opened by the
// triggers the scene holds (physics messages sent as the engine would), the monsters' fight, loot,
// the level's end and its hazards.
public class LevelTests
{
    // A new game with the warrior picked, level 1 loaded behind the loading screen: the scene root
    // (filled by scene), the in-game screens, the hero and monster art dressed.
    static Player StartLevel(Action<GameObject> scene = null)
    {
        // Boot runs before any singleton is touched, because every later line reads
        // GameInfoManager, PlayerManager or UIManager.
        TestWorld.Boot();
        GameInfoManager.Instance.StartNewGame();
        Dress.Hero(PlayerType.WARRIOR);
        // Each of the monster art ids 0 to 3 gets a weapon child, so Swing can find a WeaponAttach
        // on whichever of these monsters a wave spawns.
        foreach (int id in new[] { 0, 1, 2, 3 }) Weapon(Dress.Monster(id));
        // The loading screen and the HUD start hidden, so a test can watch the level show them.
        // The results screen is added too, for the tests that end the level.
        Screens.Add<UI_Loading>(false);
        Screens.Add<UI_InGameUI>(false);
        Screens.EndGame();
        // The root is named Scene because several tests check that GameObject.Find("Scene")
        // returns null once the level is left. The callback fills it before the load event, so its
        // objects already exist when the level starts.
        GameObject root = new GameObject("Scene");
        scene?.Invoke(root);
        // RolesEnable is indexed by the PlayerType value, and only the warrior is switched on
        // here. The hero returned below is therefore the warrior.
        PlayerManager.Instance.RolesEnable[(int)PlayerType.WARRIOR] = true;
        TestWorld.Push(GAME_EVENT_ID.GE_LOAD_SCENE, "1", "1");
        // Twelve seconds covers the loading screen, which the loading test shows stays up for
        // about 5 + 5.5 + 1.2 = 11.7 seconds before the HUD takes over.
        Engine.Seconds(12f);
        return PlayerManager.Instance.CurrentPlayer;
    }

    /// <summary>
    /// Loads a prefab by resource path. CombinedWave and the crate test add children to the
    /// returned object inside the scene callback, so the parts are on the prefab before the level
    /// starts.
    /// </summary>
    static GameObject Art(string path) => (GameObject)Resources.Load(path);

    // A monster prefab's weapon: a trigger the monster's attacks switch on.
    static void Weapon(GameObject monster)
    {
        // The weapon is a trigger, so its hits arrive as trigger messages. WeaponAttach is the
        // component Swing later looks for among the monster's children.
        GameObject weapon = new GameObject("Weapon", true) { tag = "Weapon" };
        weapon.transform.parent = monster.transform;
        weapon.AddComponent<BoxCollider>().isTrigger = true;
        weapon.AddComponent<WeaponAttach>();
    }

    /// <summary>
    /// Creates a child of parent at pos with a trigger BoxCollider, then adds T. The collider
    /// exists before T is added, so T's setup can already read it.
    /// </summary>
    static T Place<T>(GameObject parent, Vector3 pos) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.parent = parent.transform;
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// SendMessage calls the trigger handler the way the engine would, with the other object's
    /// collider as the argument. The default message is OnTriggerEnter; the marsh test sends
    /// OnTriggerStay. One frame then lets effects that wait for the next update run.
    /// </summary>
    static void Touch(Component trigger, Component other, string message = "OnTriggerEnter")
    {
        trigger.gameObject.SendMessage(message, other.GetComponent<Collider>());
        Engine.Frame();
    }

    // The current wave's trigger entered by the hero: its monsters.
    static List<Monster> EnterWave(Player hero)
    {
        // AllColliders.Last() is the newest wave trigger. The extra frame after the touch gives
        // the spawned monsters time to appear before getAllNpc is read and copied into a list.
        Touch(ColliderGenMonster.AllColliders.Last(), hero);
        Engine.Frame();
        return MonsterGenerator.Instance.getAllNpc().ToList();
    }

    // Frames run until the monster swings its weapon; the weapon's collider.
    static Collider Swing(Monster monster)
    {
        WeaponAttach weapon = monster.GetComponentInChildren<WeaponAttach>();
        // Stops after at most 600 frames. If no swing comes, the assertion below fails instead of
        // the test hanging.
        for (int i = 0; i < 600 && !(weapon.collider.enabled && weapon.Skill != null); i++) Engine.Frame();
        Assert.True(weapon.collider.enabled);
        return weapon.collider;
    }

    static void Kill(Monster monster)
    {
        // Taking MaxHp rather than CurrentHP kills the monster whatever damage it has already
        // taken. The two frames let its death handling run.
        monster.ReduceHp(monster.MaxHp);
        Engine.Frames(2);
    }

    [Fact]
    public void LevelStartSpawnsTheHeroAndOpensTheFirstWave()
    {
        Player hero = StartLevel();
        Assert.Same(GameProcedure.s_ProcMain, GameProcedure.GetActiveProcedure());
        Assert.True(GameInfoManager.Instance.IsGameRuning());
        Assert.True(hero.gameObject.activeInHierarchy);
        Assert.Equal(hero.Attribute.HP, hero.CurrentHP);
        ColliderGenMonster wave = Assert.Single(ColliderGenMonster.AllColliders);
        Assert.Equal(0, wave.LevelCfg.waveId);
        // If the trigger's collider is not a SphereCollider this yields 0, so the assertion fails
        // rather than throwing a cast error.
        Assert.Equal(5f, wave.collider is SphereCollider s ? s.radius : 0f);
        Assert.True(UI_InGameUI.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void WaveTriggersSpawnTheirMonstersWithConfiguredStats()
    {
        MonsterTrigger next = null;
        Player hero = StartLevel(root =>
        {
            // Two waves are left before the hero starts. The test below checks that touching the
            // scene's MonsterTrigger counts this down to 1.
            root.AddComponent<MonsterTrigerManager>().MaxWaveNum = 2;
            next = Place<MonsterTrigger>(root, new Vector3(0, 0, 20));
            next.MyWave = 1;
        });
        List<Monster> first = EnterWave(hero);
        Assert.Equal(3, first.Count);
        Assert.Equal(3, LevelManager.Instance.AllMonsterNum);
        foreach (Monster m in first)
        {
            // Row 0: three skeletons (attribute 10, HP 60+20X, attack 20+5X) of level 1 around (0,0,10).
            Assert.Equal(0, m.MonsterId);
            // At level 1 the row's formulas give 60 + 20 = 80 HP and 20 + 5 = 25 attack.
            Assert.Equal(80f, m.CurrentHP);
            Assert.Equal(25f, m.GetPhysicsAttack());
            Assert.True(Vector3.Distance(m.transform.position, new Vector3(0, 0, 10)) <= 5.5f);
        }
        // After its wave has spawned, the wave trigger has left AllColliders.
        Assert.Empty(ColliderGenMonster.AllColliders);

        Touch(next, hero);
        // A trigger fires only once: its collider goes off, and the waves left drop from 2 to 1.
        Assert.False(next.collider.enabled);
        Assert.Equal(1, MonsterTrigerManager.instance.MaxWaveNum);
        List<Monster> all = EnterWave(hero);
        // Seven is the first wave's 3 monsters plus 4 new ones, and each new monster is a skeleton
        // (id 0) or id 1.
        Assert.Equal(7, all.Count);
        Assert.All(all.Except(first), m => Assert.Contains(m.MonsterId, new[] { 0, 1 }));
    }

    [Fact]
    public void MonsterChasesAndHitsTheHero()
    {
        Player hero = StartLevel();
        Monster monster = EnterWave(hero)[0];
        float start = monster.GetDistance(hero.transform.position);
        Collider weapon = Swing(monster);
        // The monster has closed in on the hero: it ends closer than it started and within 2
        // units.
        Assert.True(monster.GetDistance(hero.transform.position) < Mathf.Min(start, 2f));
        // With MissRate at 0 the hit cannot be dodged, so the HP check below always sees damage.
        hero.Attribute.MissRate = 0f;
        float hp = hero.CurrentHP;
        // The weapon hit is delivered to the hero's ragdoll part, where a monster's blade would
        // enter.
        Touch(hero.ragdollRoot.GetComponent<HitRagdoll>(), weapon);
        // A few percent of the hero's HP (25 x M_Slash 1 - defence 12, or 1.5 times that on a critical).
        Assert.Contains(hp - hero.CurrentHP, new[] { 13f, 19.5f });
    }

    [Fact]
    public void SkeletonDiesAsARagdollOrACutBody()
    {
        Player hero = StartLevel();
        Monster skeleton = EnterWave(hero)[0];
        Kill(skeleton);
        // Its row has no death animation: it falls as a ragdoll, or its cut body replaces it at once.
        if (skeleton == null) Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<LifeTime>());
        else Assert.True(skeleton.EnableRagdoll && !skeleton.MyAnimator.GetBool("Dead"));
        // The `== null` checks use Unity's overloaded equality, which is true once the object is
        // destroyed. After 5.5 seconds the ragdoll has gone as well.
        Engine.Seconds(5.5f);
        Assert.True(skeleton == null);
    }

    [Fact]
    public void KilledMonsterDropsLootThatThePickupPutsInTheTempBag()
    {
        Player hero = StartLevel();
        // Gold is certain from level 100 on (BonusSystem's gold chance is (level/100)^0.2).
        foreach (Monster m in EnterWave(hero)) { m.Level = 100; Kill(m); }
        BonusCollider[] drops = GameObject.Find("BonusRoot").GetComponentsInChildren<BonusCollider>();
        Assert.NotEmpty(drops);
        // Totals are taken before any pickup, because a drop that is picked up is destroyed.
        int gold = drops.Sum(d => d.Gold);
        int items = drops.Count(d => d.Item != null);
        int stones = drops.Count(d => d.StoneType >= 0);
        // A drop that lies where an earlier one was picked up may already have been taken, so
        // destroyed drops are skipped.
        foreach (BonusCollider drop in drops.Where(d => d != null))
        {
            hero.transform.position = drop.transform.position;
            Engine.Frames(2);
            Assert.True(drop == null);
        }
        Assert.Equal(gold, TempBagSystem.Instance.Gold);
        Assert.Equal(items, TempBagSystem.Instance.tempEquips.Count);
        // Each gem drop adds one stone, so the bag's stone counts sum to the number of gem drops.
        Assert.Equal(stones, TempBagSystem.Instance.Stones.Sum());
    }

    [Fact]
    public void LastWaveClearedEndsTheLevelWithResultsAndCommitsTheLoot()
    {
        MonsterTrigger last = null;
        Player hero = StartLevel(root =>
        {
            root.AddComponent<MonsterTrigerManager>().MaxWaveNum = 1;
            last = Place<MonsterTrigger>(root, new Vector3(0, 0, 20));
            last.MyWave = 1;
        });
        // Touching the trigger first takes the waves left from 1 to 0, so clearing this wave
        // counts as clearing the level.
        Touch(last, hero);
        foreach (Monster m in EnterWave(hero)) Kill(m);
        Assert.True(UI_InGameUI.Instance.countDown.gameObject.activeSelf);
        // Eleven seconds lets the countdown run out and the results show.
        Engine.Seconds(11f);
        UI_EndGame end = UIManager.Instance.GetComponentInChildren<UI_EndGame>();
        Assert.True(end.WinGo.activeSelf);
        Assert.InRange(RatingSystem.Instance.LevelStar, 1, 3);
        Assert.Equal(RatingSystem.Instance.LevelStar, GameInfoManager.Instance.GetLevelStar(1));
        // Clearing level 1 opens level 2.
        Assert.Equal(1, GameInfoManager.Instance.Infos.levelsEnable[2]);

        // Loot stays in the temp bag until Finish. Finish adds it to the saved gold and removes
        // the scene, and reloading the save proves the sum was written to disk.
        int gold = GameInfoManager.Instance.Infos.Gold, loot = TempBagSystem.Instance.Gold;
        end.Finish();
        Engine.Frame();
        Assert.Equal(gold + loot, GameInfoManager.Instance.Infos.Gold);
        Assert.Same(GameObject.Find("Scene"), null);
        GameInfoManager.Instance.LoadGameInfo();
        Assert.Equal(gold + loot, GameInfoManager.Instance.Infos.Gold);
    }

    [Fact]
    public void PauseStopsTheGameAndExitLeavesTheLevelDroppingItsLoot()
    {
        Player hero = StartLevel();
        List<Monster> monsters = EnterWave(hero);
        // Pausing stops time (timeScale 0) and marks the game as not running. Closing the pause
        // screen restores timeScale to 1.
        UI_InGameUI.Instance.ShowPauseUI();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(GameInfoManager.Instance.IsGameRuning());
        UI_InGameUI.Instance.ClosePauseUI();
        Assert.Equal(1f, Time.timeScale);

        int gold = GameInfoManager.Instance.Infos.Gold;
        // Fifty gold sits in the temp bag when the player exits, and the saved gold stays
        // unchanged, so leaving through Exit drops the loot.
        TempBagSystem.Instance.AddGold(50);
        UI_InGameUI.Instance.Exit();
        Engine.Frame();
        Assert.Null(PlayerManager.Instance.CurrentPlayer);
        // The hero and every monster from the wave are destroyed, and Unity's null equality
        // reports them as null.
        Assert.True(hero == null && monsters.All(m => m == null));
        Assert.Null(GameObject.Find("Scene"));
        Assert.False(UI_InGameUI.Instance.gameObject.activeSelf);
        Assert.Equal(gold, GameInfoManager.Instance.Infos.Gold);
    }

    [Fact]
    public void TowerLosesHpToHitsAndItsFallLosesTheLevel()
    {
        Tower tower = null;
        Player hero = StartLevel(root =>
        {
            tower = Place<Tower>(root, new Vector3(0, 0, 5));
            // The bone has a Rigidbody and a HitRagdoll whose Parent is the tower, so a weapon hit
            // on the bone lowers the tower's HP.
            GameObject bone = new GameObject("Bip01");
            bone.transform.parent = tower.transform;
            bone.AddComponent<Rigidbody>();
            bone.AddComponent<HitRagdoll>().Parent = tower;
        });
        Assert.Equal(2000f, tower.CurrentHP);
        Collider weapon = Swing(EnterWave(hero)[0]);
        Touch(tower.GetComponentInChildren<HitRagdoll>(), weapon);
        Assert.True(tower.CurrentHP < 2000f);

        // Taking exactly the current HP brings the tower to zero.
        tower.ReduceHp(tower.CurrentHP);
        tower.ReduceHp(10f);                // a further hit pushes no second fall
        Engine.Frames(2);
        Assert.True(tower.IsDead());
        Assert.Null(GameObject.Find("Scene"));
        UI_EndGame end = UIManager.Instance.GetComponentInChildren<UI_EndGame>();
        Assert.True(end.FailGo.activeSelf);
        // The fail screen shows the failure score, and a single TypewriterEffect under it shows it
        // was set up once despite the second hit.
        Assert.Single(end.lblFailScoreData.GetComponentsInChildren<TypewriterEffect>());   // shown once

        // Leaving from the fail screen hides it and puts the game back in the menu state.
        end.ExitLevel();
        Engine.Frame();
        Assert.False(end.gameObject.activeSelf);
        Assert.Equal(GameStats.MENU, GameInfoManager.Instance.CurrentGameStats());
    }

    [Fact]
    public void ThornsRiseAndHurtAndTheirFenceGoesAtTheLevelEnd()
    {
        ThornManager thorns = null;
        Thorn thorn = null;
        Player hero = StartLevel(root =>
        {
            // ThornManager's fields are filled with bare objects, and its thorns list holds only
            // the placed thorn, so that thorn is the one that rises.
            thorn = Place<Thorn>(root, Vector3.zero);
            thorns = root.AddComponent<ThornManager>();
            thorns.boxFencing = new GameObject("Fence");
            thorns.box = new GameObject("Box");
            thorns.thorns = new[] { thorn.gameObject };
            thorns.particles = new[] { new GameObject("ThornParticle").AddComponent<ParticleSystem>() };
            thorns.thornEffects = new[] { new GameObject("ThornWarning") };
            thorns.ThornSound = new GameObject("ThornSound");
            thorns.ThornSound.AddComponent<AudioSource>();
        });
        // The loop waits at most 150 frames for the thorn to reach a height of 1, then the
        // assertion checks it got there.
        for (int i = 0; i < 150 && thorn.transform.position.y < 1f; i++) Engine.Frame();
        Assert.True(thorn.gameObject.activeSelf && thorn.transform.position.y >= 1f);
        hero.Attribute.MissRate = 0f;
        float hp = hero.CurrentHP;
        Touch(thorn, hero);
        Assert.True(hero.CurrentHP < hp);

        TestWorld.Push(GAME_EVENT_ID.GE_FINISH_LEVEL);
        // The finish-level event destroys both the fence and the box, which Unity's null equality
        // reports as null.
        Assert.True(thorns.boxFencing == null && thorns.box == null);
    }

    [Fact]
    public void MarshSlowsAndTheShrineBuffsTheHeroAndATrapExpires()
    {
        Marsh marsh = null;
        BuffPool shrine = null;
        Trap trap = null;
        Player hero = StartLevel(root =>
        {
            marsh = Place<Marsh>(root, Vector3.zero);
            shrine = Place<BuffPool>(root, Vector3.zero);
            shrine.effect = new GameObject("ShrineEffect");
            trap = Place<Trap>(root, Vector3.zero);
        });
        // Six stay messages, each followed by a frame, build up to the slow buff 113.
        for (int i = 0; i < 6; i++) Touch(marsh, hero, "OnTriggerStay");
        Assert.True(hero.buffManager.BuffExist(113));

        Assert.True(shrine.effect.activeSelf);
        // Touching the shrine spends it, so its effect goes off. It grants one of the buffs 200 to
        // 202 and clears the slow.
        Touch(shrine, hero);
        Assert.False(shrine.effect.activeSelf);
        Assert.Contains(new[] { 200, 201, 202 }, id => hero.buffManager.BuffExist(id));
        Assert.False(hero.buffManager.BuffExist(113));

        // After 50 seconds the trap has removed itself.
        Engine.Seconds(50f);
        Assert.True(trap == null);
    }

    [Fact]
    public void CrateAndPropBrokenByAnAttackGiveGold()
    {
        BoxReward crate = null;
        Damager prop = null;
        Collider attack = null;
        Player hero = StartLevel(root =>
        {
            crate = Place<BoxReward>(root, new Vector3(0, 0, 6));
            // The crate is named Box01, like the Model/Box01 prefab whose Pieces child is set up
            // with a mesh collider, renderer and body just below.
            crate.gameObject.name = "Box01";
            crate.gameObject.AddComponent<MeshRenderer>();
            GameObject pieces = new GameObject("Pieces", true);
            pieces.transform.parent = Art("Model/Box01").transform;
            pieces.AddComponent<MeshCollider>();
            pieces.AddComponent<MeshRenderer>();
            pieces.AddComponent<Rigidbody>();
            prop = Place<Damager>(root, new Vector3(6, 0, 0));
            prop.allRigidbodys = new[] { new GameObject("Piece").AddComponent<Rigidbody>() };
            // This collider belongs to no character. Only its ATK_PLAYER layer marks it as a hero
            // attack.
            attack = new GameObject("HeroAttack") { layer = (int)GameLayer.ATK_PLAYER }.AddComponent<BoxCollider>();
        });
        Touch(crate, attack);
        Assert.True(crate == null);
        BonusCollider drop = Assert.Single(GameObject.Find("BonusRoot").GetComponentsInChildren<BonusCollider>());
        // Breaking the crate leaves exactly one drop worth 1 to 10 gold, and stepping onto it puts
        // that gold in the temp bag.
        Assert.InRange(drop.Gold, 1, 10);
        hero.transform.position = drop.transform.position;
        Engine.Frames(2);
        Assert.Equal(drop.Gold, TempBagSystem.Instance.Gold);

        int gold = GameInfoManager.Instance.Infos.Gold;
        // The prop only switches its collider off when hit. The single Gold coin it leaves adds
        // straight to the saved gold when touched, not to the temp bag.
        Touch(prop, attack);
        Assert.False(prop.collider.enabled);
        Gold coin = UnityEngine.Object.FindObjectsOfType<Gold>().Single();
        Touch(coin, hero);
        Assert.Equal(gold + coin.goldNum, GameInfoManager.Instance.Infos.Gold);
    }

    // A level with a monster combiner whose skeletons wear the given skinned parts, its first
    // wave entered and given the combiner's wall-clock wait.
    static (DynamicCombineMonster, List<Monster>) CombinedWave(params string[] parts)
    {
        DynamicCombineMonster combine = null;
        Player hero = StartLevel(root =>
        {
            foreach (string name in parts)
            {
                // Each named part becomes a SkinnedMeshRenderer child of the skeleton prefab, so
                // every skeleton the wave spawns carries these parts.
                GameObject skin = new GameObject(name, true);
                skin.transform.parent = Art("Monster/Skeleton").transform;
                skin.AddComponent<SkinnedMeshRenderer>();
            }
            combine = root.AddComponent<DynamicCombineMonster>();
            combine.meshbakerMonster = new GameObject("MonsterBaker").AddComponent<MB2_MeshBaker>();
            combine.meshbakerDeadbody = new GameObject("DeadBaker").AddComponent<MB2_MeshBaker>();
        });
        List<Monster> monsters = EnterWave(hero);
        // The combiner's wait is measured in wall-clock time, not engine time, so the test sleeps
        // for real before running a frame.
        Thread.Sleep(600);
        Engine.Frame();
        return (combine, monsters);
    }

    [Fact]
    public void NewMonstersAreCombinedIntoOneMeshUntilTheyDieOrTheLevelEnds()
    {
        (DynamicCombineMonster combine, List<Monster> monsters) = CombinedWave("Skin");
        Assert.All(monsters, m => Assert.True(m.IsCombined));
        // Three skeletons with one part each give 3 bones. After the kill there are 2, and the
        // finish-level event empties the mesh.
        Assert.Equal(3, combine.meshbakerMonster.meshCombiner.GetBones().Length);

        Kill(monsters[0]);
        Assert.False(monsters[0].IsCombined);
        Assert.Equal(2, combine.meshbakerMonster.meshCombiner.GetBones().Length);
        TestWorld.Push(GAME_EVENT_ID.GE_FINISH_LEVEL);
        Assert.Empty(combine.meshbakerMonster.meshCombiner.GetBones());
    }

    [Fact]
    public void KilledMonsterLeavesTheCombinedMeshWithAllItsParts()
    {
        (DynamicCombineMonster combine, List<Monster> monsters) = CombinedWave("Body", "Head");
        // Three skeletons with two parts each give 6 bones. The dead one takes both of its parts
        // with it, leaving 4.
        Assert.Equal(6, combine.meshbakerMonster.meshCombiner.GetBones().Length);

        Kill(monsters[0]);
        Assert.Equal(4, combine.meshbakerMonster.meshCombiner.GetBones().Length);
    }

    [Fact]
    public void TrapPassesOverAColliderThatIsNoCharacter()
    {
        Trap trap = null;
        StartLevel(root => trap = Place<Trap>(root, Vector3.zero));
        Collider wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // Error output is captured, and the finally block restores it even if the message throws.
        // The empty result shows the trap wrote nothing for the wall.
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try { trap.gameObject.SendMessage("OnTriggerStay", wall); }
        finally { Console.SetError(console); }
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void ADropsLabelGoesWithItWhenPickedUpOrClearedByTheLevel()
    {
        Player hero = StartLevel();
        // Labels already in the scene are counted first, so the checks below are relative.
        int labels = UnityEngine.Object.FindObjectsOfType<UIFollowTarget>().Length;
        // Two five-gold drops are placed 40 units apart, and each brings its own follow label.
        BonusSystem.Instance.RewardGold(hero.transform.position + new Vector3(20, 0, 0), 5);
        BonusSystem.Instance.RewardGold(hero.transform.position + new Vector3(-20, 0, 0), 5);
        Assert.Equal(labels + 2, UnityEngine.Object.FindObjectsOfType<UIFollowTarget>().Length);
        // The hero is moved onto one drop only. Picking it up removes its label, and
        // GE_DESTROY_BONUS then clears the remaining drop along with its label.
        hero.transform.position = GameObject.Find("BonusRoot").GetComponentInChildren<BonusCollider>().transform.position;
        Engine.Frames(2);
        Assert.Equal(5, TempBagSystem.Instance.Gold);
        Assert.Equal(labels + 1, UnityEngine.Object.FindObjectsOfType<UIFollowTarget>().Length);
        TestWorld.Push(GAME_EVENT_ID.GE_DESTROY_BONUS);
        Engine.Frame();
        Assert.Equal(labels, UnityEngine.Object.FindObjectsOfType<UIFollowTarget>().Length);
    }
}
