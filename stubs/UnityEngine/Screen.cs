// Stand-in for the Unity engine's Screen: a 1280x720 landscape screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static int sleepTimeout { get; set; }
    }
}
