/*
 * Runs the game's own classes under xUnit, and every test starts from TestWorld.Boot or
 * TestWorld.Reset because the event system, procedures and game info are shared singletons that
 * would otherwise carry state from test to test. Time moves only through Engine.Frame, Frames and
 * Seconds, so each effect a test checks comes from the frames it runs. Events are checked through
 * handler lambdas that append to a string log. Procedures, components and the save are checked by
 * their state after a set number of frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game's core running on the engine from stubs/: the event system, the procedure
// switch, a script's frame callbacks, a coroutine job and the save kept in PlayerPrefs.
public class EngineTests
{
    // Events no code of the game handles, so only the test's handlers see them.
    const GAME_EVENT_ID A = GAME_EVENT_ID.GE_GAME_INITIAL, B = GAME_EVENT_ID.GE_ESCAPE_KEY;

    /// <summary>
    /// Builds a handler that logs the event id, a colon and its arguments joined by commas:
    /// PushEvent(A, "1", "2") logs "GE_GAME_INITIAL:1,2", and PushEvent(B) with no arguments logs
    /// "GE_ESCAPE_KEY:".
    /// </summary>
    static CEventSystem.EventHandler Recorder(List<string> log)
    {
        return (id, args) => log.Add(id + ":" + string.Join(",", args));
    }

    [Fact]
    public void PushedEventsWaitForTheNextTickAndRunInPushOrder()
    {
        TestWorld.Boot();
        var log = new List<string>();
        CEventSystem events = CEventSystem.Instance;
        // The final log never shows this text, even though B gets handlers later, so the test
        // expects an event with no handler at push time to be dropped rather than kept.
        events.PushEvent(B, "dropped: nobody registered B before the push");
        events.RegisterEventHandle(A, Recorder(log));
        events.RegisterEventHandle(B, Recorder(log));
        // A handler pushing another event: dispatched in the same Tick, after the queue ahead of it.
        events.RegisterEventHandle(B, (id, args) => events.PushEvent(A, "from B"));
        events.PushEvent(A, "1", "2");
        events.PushEvent(B);
        // Pushing alone dispatches nothing; only the frame's tick does.
        Assert.Empty(log);
        Engine.Frame();
        Assert.Equal(new[] { "GE_GAME_INITIAL:1,2", "GE_ESCAPE_KEY:", "GE_GAME_INITIAL:from B" }, log);
        Engine.Frame();
        // The first frame emptied the queue, including the event pushed during dispatch, so the
        // second frame adds nothing.
        Assert.Equal(3, log.Count);
    }

    [Fact]
    public void HandlersAreKeptOnceAndReadAtDispatchTime()
    {
        TestWorld.Boot();
        var log = new List<string>();
        CEventSystem.EventHandler first = Recorder(log), second = (id, args) => log.Add("second");
        CEventSystem events = CEventSystem.Instance;
        events.RegisterEventHandle(A, first);
        // The same delegate registered twice is expected to be called once, giving a single
        // "GE_GAME_INITIAL:7".
        events.RegisterEventHandle(A, first);
        events.RegisterEventHandle(A, second);
        events.PushEvent(A, 7);
        // Removed after the push but before the frame, "second" is never logged, so handlers are
        // looked up when the event is dispatched, not when it is pushed.
        events.UnRegistEventHandle(A, second);
        Engine.Frame();
        Assert.Equal(new[] { "GE_GAME_INITIAL:7" }, log);

        // A throwing handler discards the events still queued behind it.
        events.RegisterEventHandle(B, (id, args) => { throw new InvalidOperationException("handler fault"); });
        events.PushEvent(B);
        events.PushEvent(A, 8);
        // Engine.Frame must not let the handler's exception out, or the test would stop here; the
        // A event with 8 queued behind it never reaches the log.
        Engine.Frame();
        events.PushEvent(A, 9);
        // A fresh push after the fault is dispatched normally, so the fault loses only the events
        // that were queued at the time.
        Engine.Frame();
        Assert.Equal(new[] { "GE_GAME_INITIAL:7", "GE_GAME_INITIAL:9" }, log);
    }

    // Records what the procedure switch calls on it.
    class Probe : GameProcedure
    {
        public readonly List<string> Calls = new List<string>();
        public override void Init() { Calls.Add("Init"); }
        /// <summary>
        /// Calls the base tick first, so the probe still does whatever GameProcedure's own tick
        /// does while recording the call.
        /// </summary>
        public override void Tick() { base.Tick(); Calls.Add("Tick"); }
        public override void Release() { Calls.Add("Release"); }
    }

    [Fact]
    public void ProcedureSwitchesOnTheNextTickActiveReleasingTheOldAndInitialisingTheNew()
    {
        // Reset rather than Boot, so the handler is registered before BootScene.Create and counts
        // the menu's very first GE_ENTER_MENU.
        TestWorld.Reset();
        int menuEntered = 0;
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_ENTER_MENU, (id, args) => menuEntered++);
        BootScene.Create();
        Engine.Frames(2);
        Assert.Same(GameProcedure.s_ProcMenu, GameProcedure.GetActiveProcedure());
        Assert.Equal(1, menuEntered); // the menu's Init pushed GE_ENTER_MENU, its Tick dispatched it

        // The menu's start-game handler only asks for the switch; it happens on the next tick.
        TestWorld.Push(GAME_EVENT_ID.GE_START_GAME, "1");
        // Right after the push, main already reads as active while menu is still the previous
        // procedure; only the next frame makes main the previous one.
        Assert.Same(GameProcedure.s_ProcMain, GameProcedure.GetActiveProcedure());
        Assert.Same(GameProcedure.s_ProcMenu, GameProcedure.GetPreProcedure());
        Engine.Frame();
        Assert.Same(GameProcedure.s_ProcMain, GameProcedure.GetPreProcedure());

        var probe = new Probe();
        GameProcedure.SetActiveProc(probe);
        Engine.Frames(2);
        // Setting the same probe again and then null leaves it running: the expected calls show
        // one Init and a tick in each of the three frames.
        GameProcedure.SetActiveProc(probe);
        GameProcedure.SetActiveProc(null);
        Engine.Frame();
        GameProcedure.SetActiveProc(GameProcedure.s_ProcMenu);
        // This frame releases the probe and inits the menu, whose GE_ENTER_MENU raises the count
        // from 1 to 2.
        Engine.Frame();
        Assert.Equal(new[] { "Init", "Tick", "Tick", "Tick", "Release" }, probe.Calls);
        Assert.Equal(2, menuEntered);
    }

    [Fact]
    public void LifeTimeDestroysItsCopyOnceItsTimeHasPassed()
    {
        TestWorld.Boot();
        Engine.Seconds(5f); // Start takes the time the copy appeared, not 0
        GameObject prefab = Resources.Load("Effects/Flash") as GameObject;
        // The component goes on the loaded asset, so each copy CreateGameObject makes from it
        // carries a one-second life.
        prefab.AddComponent<LifeTime>().MaxLifeTime = 1f;
        GameObject flash = GameObjectManager.Instance.CreateGameObject("Effects/Flash");
        // Created at 5 s with a 1 s life, the copy must still be active at 5.9 s and gone by 6.1
        // s.
        Engine.Seconds(0.9f);
        Assert.True(flash != null && flash.activeSelf);
        Engine.Seconds(0.2f);
        // Unity's overloaded == makes a destroyed object compare equal to null.
        Assert.True(flash == null);
        Assert.NotNull(prefab.GetComponent<LifeTime>()); // the asset stays

        prefab.GetComponent<LifeTime>().MaxLifeTime = -1f; // -1 lives for ever
        GameObject forever = GameObjectManager.Instance.CreateGameObject("Effects/Flash");
        // Thirty seconds is far past any positive life, so survival here comes only from the -1.
        Engine.Seconds(30f);
        Assert.True(forever != null);
    }

    [Fact]
    public void TitleScreenKeepsItsSceneLoadedByCoroutineWhileItIsShown()
    {
        TestWorld.Boot();
        GameObject scene = new GameObject("Scene"); // the root of the level "Landed" would load
        UI_Login login = Screens.Add<UI_Login>(); // OnEnable starts LoadScene's by-name load
        Assert.Null(scene.GetComponent<CombineScene>());
        // Three frames give the coroutine time to finish the load and add CombineScene to the
        // scene root.
        Engine.Frames(3);
        Assert.NotNull(scene.GetComponent<CombineScene>());

        // Hiding the screen is expected to deactivate the scene at once and destroy it one frame
        // later.
        login.gameObject.SetActive(false);
        Assert.False(scene.activeSelf);
        Engine.Frame();
        Assert.True(scene == null);
    }

    [Fact]
    public void SkinnedMeshCombinerMapsEachPartsUvsIntoItsOwnAtlasRect()
    {
        TestWorld.Boot();
        GameObject model = new GameObject("Model");
        for (int i = 0; i < 2; i++)   // two one-triangle parts, each with a 1x1 texture
        {
            GameObject part = new GameObject("Part" + i);
            part.transform.parent = model.transform;
            SkinnedMeshRenderer smr = part.AddComponent<SkinnedMeshRenderer>();
            smr.sharedMesh = new Mesh { vertices = new Vector3[3], uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) } };
            smr.sharedMaterial = new Material { mainTexture = new Texture2D(1, 1) };
        }
        model.AddComponent<SkinnedMeshCombiner>();
        Engine.Frame();
        // The atlas holds the parts side by side: x 0 to 0.5, then 0.5 to 1.
        Vector2[] uv = model.GetComponent<SkinnedMeshRenderer>().sharedMesh.uv;
        // Each part's uv x runs 0, 1, 0; halving it gives 0, 0.5, 0 for part 0, and adding 0.5
        // gives 0.5, 1, 0.5 for part 1.
        Assert.Equal(new[] { 0f, 0.5f, 0f, 0.5f, 1f, 0.5f }, Array.ConvertAll(uv, v => v.x));
    }

    // A one-triangle part of model, skinned to its own bone beside it, with the given main texture.
    static SkinnedMeshRenderer CombinedPart(GameObject model, int i, Texture texture)
    {
        Transform bone = new GameObject("Bone" + i).transform;
        bone.parent = model.transform;
        // Bone i sits at (0, i, 0) and part i at (i, 0, 1), so no part shares an origin with its
        // bone and each bind pose must carry the offset.
        bone.localPosition = new Vector3(0, i, 0);
        GameObject part = new GameObject("Part" + i);
        part.transform.parent = model.transform;
        part.transform.localPosition = new Vector3(i, 0, 1);
        SkinnedMeshRenderer smr = part.AddComponent<SkinnedMeshRenderer>();
        // Default BoneWeight values give every vertex boneIndex0 zero, which points at the part's
        // single bone.
        smr.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, boneWeights = new BoneWeight[3],
                                    uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) } };
        smr.bones = new[] { bone };
        smr.sharedMaterial = new Material { mainTexture = texture };
        return smr;
    }

    [Fact]
    public void SkinnedMeshCombinerGivesAPartWithoutATextureItsOwnAtlasRect()
    {
        TestWorld.Boot();
        GameObject model = new GameObject("Model");
        CombinedPart(model, 0, new Texture2D(4, 4));
        // The textureless part still gets the right half of the atlas, and the combined material
        // still gets a texture.
        CombinedPart(model, 1, null);
        model.AddComponent<SkinnedMeshCombiner>();
        Engine.Frame();
        SkinnedMeshRenderer r = model.GetComponent<SkinnedMeshRenderer>();
        Assert.Equal(new[] { 0f, 0.5f, 0f, 0.5f, 1f, 0.5f }, Array.ConvertAll(r.sharedMesh.uv, v => v.x));
        Assert.NotNull(r.sharedMaterial.mainTexture);
    }

    [Fact]
    public void SkinnedMeshCombinerKeepsThePartsInPlaceOnAMovedAndTurnedModel()
    {
        TestWorld.Boot();
        GameObject model = new GameObject("Model");
        // Moving the model and turning it 90 degrees about y makes a combine that ignored the
        // model's transform miss the recorded world positions.
        model.transform.position = new Vector3(5, 0, 2);
        model.transform.rotation = Quaternion.Euler(0, 90, 0);
        var world = new List<Vector3>();
        for (int i = 0; i < 2; i++)
        {
            SkinnedMeshRenderer part = CombinedPart(model, i, new Texture2D(1, 1));
            // World positions are recorded part by part in vertex order, and the check compares
            // them index for index with the combined mesh.
            foreach (Vector3 v in part.sharedMesh.vertices) world.Add(part.transform.localToWorldMatrix.MultiplyPoint3x4(v));
        }
        model.AddComponent<SkinnedMeshCombiner>();
        Engine.Frame();
        // Skinned at rest as the engine does: each vertex by its bone's bind pose, then the bone to world.
        SkinnedMeshRenderer r = model.GetComponent<SkinnedMeshRenderer>();
        Mesh mesh = r.sharedMesh;
        for (int k = 0; k < world.Count; k++)
        {
            // Only boneIndex0 is read, because each part is skinned to one bone.
            int b = mesh.boneWeights[k].boneIndex0;
            // The bind pose takes the vertex into the bone's space and the bone's
            // localToWorldMatrix takes it back to world.
            Vector3 skinned = (r.bones[b].localToWorldMatrix * mesh.bindposes[b]).MultiplyPoint3x4(mesh.vertices[k]);
            Assert.True((skinned - world[k]).magnitude < 1e-4f, k + ": " + skinned + " is not " + world[k]);
        }
    }

    [Fact]
    public void SaveKeptInPlayerPrefsComesBackAfterARestart()
    {
        TestWorld.Boot();
        GameInfoManager game = GameInfoManager.Instance;
        // A fresh boot is expected to find no save.
        Assert.False(game.CheckSaveExist());
        game.StartNewGame();
        game.AddGold(123);
        int gold = game.Infos.Gold;
        int items = game.Bags.Items.Count;
        Engine.Quit(); // MainBehaviour saves on quit

        // Reset clears the engine's state, so the save location is carried over by hand, letting
        // the rebooted game read what was saved on quit.
        string saveFolder = Engine.PersistentDataPath;
        TestWorld.Reset();
        Engine.PersistentDataPath = saveFolder;
        BootScene.Create();
        Engine.Frames(2);
        game = GameInfoManager.Instance;
        // Booting again does not load the save by itself; the gold comes back only after
        // LoadGameInfo.
        Assert.NotEqual(gold, game.Infos.Gold);
        Assert.True(game.CheckSaveExist());
        game.LoadGameInfo();
        Assert.Equal(gold, game.Infos.Gold);
        // The new game's bag is expected to start with 8 items.
        Assert.Equal(8, items);
        Assert.Equal(items, game.Bags.Items.Count);
        Assert.Equal(100, game.Infos.W_Attribute.Clothes.EquipCfg.id);
    }

    [Fact]
    public void DelayedEventsRunOnceEachInPushOrder()
    {
        TestWorld.Boot();
        var log = new List<string>();
        CEventSystem events = CEventSystem.Instance;
        events.RegisterEventHandle(A, Recorder(log));
        // Reflection reaches the private allEventHandlers map to switch on delayProcess, because
        // the test has no other way to set it.
        var defines = (Dictionary<GAME_EVENT_ID, EVENT_DEFINE>)typeof(CEventSystem).GetField("allEventHandlers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(events);
        defines[A].delayProcess = true;
        events.PushEvent(A, "1");
        events.PushEvent(A, "2");
        // Five frames leave room for delayed dispatch, and each event is still logged once, in
        // push order.
        Engine.Frames(5);
        Assert.Equal(new[] { "GE_GAME_INITIAL:1", "GE_GAME_INITIAL:2" }, log);
    }
}
