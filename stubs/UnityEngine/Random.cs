// Stand-in for the Unity engine's Random: seedable (Engine.Reset seeds it with 0), so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed;
        static System.Random s_Rng = new System.Random(0);

        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // max is exclusive; an empty range gives min.
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

        // Both ends inclusive.
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }
    }
}
