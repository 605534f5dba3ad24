// Stand-in for the Unity engine's Application. The platform is WindowsPlayer: a player (not the
// editor), so MainBehaviour picks 30 fps, and not a phone, so InputManager reads the keyboard state
// that Input holds (nothing pressed unless a test or the host sets it) instead of waiting for
// FingerGestures touches. A test may set another platform. Levels are not written: LoadLevelAsync
// loads nothing and is done on the next frame.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WP8Player = 21
    }

    public enum SystemLanguage { Chinese = 6, English = 10 }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }

        public static AsyncOperation LoadLevelAsync(string levelName) { return new AsyncOperation(); }

        public static void Quit() { Engine.QuitRequested = true; }

        internal static void Reset()
        {
            platform = RuntimePlatform.WindowsPlayer;
            targetFrameRate = -1;
        }
    }
}
