// The engine stand-in's own driver (not Unity API): the host and the tests run frames through it.
// One Frame(): time advances; pending Starts; FixedUpdate for each fixed step that fits the time
// passed; EngineFrame hooks; Update; coroutines; LateUpdate; then the objects destroyed during the
// frame go (OnDisable, OnDestroy). Awake and OnEnable run when a component is added to an active
// object or its object becomes active. A component added during a frame gets its Start before the
// next phase (LateUpdate of the same frame) and its first Update on the next frame, as in Unity.
// Messages are found by name, private ones too; an exception in one is logged and the loop goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_Pending = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        // Where Resources.Load reads text files: `Resources` beside the assemblies by default.
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Application.persistentDataPath (PlayerPrefs keep their file there).
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");

        public static void Frame()
        {
            Time.Advance();
            if (Time.fixedDeltaTime > 0f)
            {
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    RunStarts();
                    Broadcast("FixedUpdate");
                    Time.s_InFixed = false;
                }
            }
            RunStarts();
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (Runs(b))
                {
                    try { b.EngineFrame(); }
                    catch (Exception e) { Debug.LogError(e.ToString()); }
                }
            Broadcast("Update");
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) c.m_Done = true;
                else if (c.Ready) c.Step();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            RunStarts();
            Broadcast("LateUpdate");
            while (s_Pending.Count > 0)
            {
                Object[] now = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (Object o in now) DestroyNow(o);
            }
            Input.EndFrame();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        // Runs frames until `seconds` of game time passed; while time is stopped (timeScale 0) it
        // stops once that much unscaled time passed.
        public static void Seconds(float seconds)
        {
            double end = Time.s_Time + seconds - 1e-6, realEnd = Time.s_Real + seconds - 1e-6;
            while (Time.s_Time < end && (Time.timeScale > 0f || Time.s_Real < realEnd)) Frame();
        }

        // Destroys every object (OnDisable, OnDestroy run), resets time, input, Random and the
        // Resources placeholders, clears the quit flag and reloads PlayerPrefs from their file.
        public static void Reset()
        {
            foreach (GameObject g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.transform.m_Parent == null) DestroyNow(g);
            s_Pending.Clear();
            s_Coroutines.Clear();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Time.Reset();
            Application.Reset();
            Input.Reset();
            Random.seed = 0;
            Resources.Reset();
            QuitRequested = false;
            PlayerPrefs.Load();
        }

        // The application quits: OnApplicationQuit to every MonoBehaviour, and the flag is set.
        public static void Quit()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b is MonoBehaviour && !b.m_Destroyed && b.m_Awoken) Send((MonoBehaviour)b, "OnApplicationQuit", null, false);
            QuitRequested = true;
        }

        static bool Runs(Behaviour b)
        {
            return !b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (!b.m_Started && b is MonoBehaviour && Runs(b))
                {
                    b.m_Started = true;
                    Send((MonoBehaviour)b, "Start", null, false);
                }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.m_Started && b is MonoBehaviour && Runs(b)) Send((MonoBehaviour)b, message, null, false);
        }

        // Awake once the object is active; OnEnable / OnDisable as "enabled on an active object"
        // changes; a deactivated object's coroutines stop.
        internal static void UpdateState(Behaviour b)
        {
            if (b.m_Destroyed || b.gameObject.m_Asset) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active) b.m_Awoken |= !(b is MonoBehaviour); // the engine's own components need no Awake
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(mb, "Awake", null, false);
                if (b.m_Destroyed) return;
                active = b.gameObject.activeInHierarchy;
            }
            bool on = active && b.m_Enabled && b.m_Awoken;
            if (on != b.m_EnableSent)
            {
                b.m_EnableSent = on;
                Send(mb, on ? "OnEnable" : "OnDisable", null, false);
            }
            if (!active) StopCoroutines(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants())
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour) UpdateState((Behaviour)c);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == mb) c.m_Done = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject)
            {
                var go = (GameObject)obj;
                if (go.m_Asset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                List<GameObject> all = go.SelfAndDescendants();
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c);
                foreach (GameObject g in all) g.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Objects.RemoveAll(g => g.m_Destroyed);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
                ((Component)obj).gameObject.m_Components.Remove((Component)obj);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour)
            {
                var mb = (MonoBehaviour)c;
                if (mb.m_EnableSent) { mb.m_EnableSent = false; Send(mb, "OnDisable", null, false); }
                if (mb.m_Awoken) Send(mb, "OnDestroy", null, false);
                StopCoroutines(mb);
            }
            c.m_Destroyed = true;
        }

        // Calls the message on one behaviour if its class (or a base class) has it; true if it had.
        internal static bool Send(MonoBehaviour b, string name, object value, bool hasValue)
        {
            MethodInfo m = hasValue ? (Method(b.GetType(), name, 1) ?? Method(b.GetType(), name, 0)) : Method(b.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
            return true;
        }

        static MethodInfo Method(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            s_Methods[key] = found;
            return found;
        }
    }
}
