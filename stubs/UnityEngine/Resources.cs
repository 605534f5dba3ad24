// Stand-in for the Unity engine's Resources. A text file `<ResourcesPath>/<path>.<any ext>` loads as a
// TextAsset. Missing art is a blank placeholder of the asked type, the same object for the same path
// every time: a bare GameObject named after the path's last part (untyped loads too), `new T()` for
// another Object type, and for a component type a GameObject holding that component. Placeholder
// GameObjects are assets: outside the scene until instantiated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                Object text;
                if (s_Loaded.TryGetValue(path + "|text", out text)) return text;
                string dir = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, path));
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, last + ".*") : new string[0];
                if (files.Length > 0)
                {
                    Array.Sort(files, StringComparer.Ordinal);
                    text = new TextAsset { name = last, text = File.ReadAllText(files[0]) };
                    s_Loaded[path + "|text"] = text;
                    return text;
                }
            }
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)
                || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                Object o;
                if (!s_Loaded.TryGetValue(path, out o)) s_Loaded[path] = o = new GameObject(last, true);
                if (!typeof(Component).IsAssignableFrom(systemTypeInstance)) return o;
                var go = (GameObject)o;
                return go.GetComponent(systemTypeInstance) ?? go.AddComponent(systemTypeInstance);
            }
            Object asset;
            string key = path + "|" + systemTypeInstance.FullName;
            if (!s_Loaded.TryGetValue(key, out asset))
            {
                try { asset = (Object)Activator.CreateInstance(systemTypeInstance, true); }
                catch (MissingMethodException) { asset = (Object)RuntimeHelpers.GetUninitializedObject(systemTypeInstance); }
                asset.name = last;
                s_Loaded[key] = asset;
            }
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset() { s_Loaded.Clear(); }
    }
}
