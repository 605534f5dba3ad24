using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// Each test starts from a fresh world: the engine's objects and clock, the game's singletons and
// statics as the program first had them, a new PlayerPrefs folder, and unpaid billing; then the
// boot scene as the start makes it.
public static class TestWorld
{
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly List<(FieldInfo, object)> s_Initial = new List<(FieldInfo, object)>();
    static readonly List<object> s_Singletons = new List<object>();

    // The statics as the game's type initializers left them, read before any test runs.
    [ModuleInitializer]
    internal static void Snapshot()
    {
        foreach (Type type in typeof(MainBehaviour).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            foreach (FieldInfo field in type.GetFields(Statics).Where(f => !f.IsLiteral))
            {
                object value = field.GetValue(null);
                if (!field.IsInitOnly) s_Initial.Add((field, value));
                else if (value != null && value.GetType().Assembly == type.Assembly && !type.IsDefined(typeof(CompilerGeneratedAttribute))) s_Singletons.Add(value);
            }
        // The event system first, so the other singletons register their handlers in a clean one.
        s_Singletons.Sort((a, b) => (b is CEventSystem).CompareTo(a is CEventSystem));
    }

    public static void Reset()
    {
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Engine.Reset();
        foreach ((FieldInfo field, object value) in s_Initial)
        {
            field.SetValue(null, value);
            if (value is IList list && !list.IsFixedSize) list.Clear();
            if (value is IDictionary dict) dict.Clear();
        }
        // A readonly singleton is built anew in place, so every reference to it stays good.
        foreach (object singleton in s_Singletons)
        {
            for (Type t = singleton.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    field.SetValue(singleton, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            singleton.GetType().GetConstructor(Fields, Type.EmptyTypes).Invoke(singleton, null);
        }
        typeof(Localization).GetField("mInst", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        PayAiYouXi.Paid = false;
    }

    // The boot scene made and its first frames run: tables loaded, systems initialised, menu active.
    public static GameObject Boot()
    {
        Reset();
        GameObject main = BootScene.Create();
        Engine.Frames(2);
        return main;
    }

    // Pushed events are dispatched on the next tick of the active procedure.
    public static void Push(GAME_EVENT_ID id, params string[] args)
    {
        CEventSystem.Instance.PushEvent(id, new List<string>(args));
        Engine.Frame();
    }
}
