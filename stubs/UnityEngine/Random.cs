// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static int currentSeed = System.Environment.TickCount;
        static System.Random rng = new System.Random(currentSeed);

        public static int seed
        {
            get { return currentSeed; }
            set { currentSeed = value; rng = new System.Random(value); }
        }

        // Integers: min inclusive, max exclusive (min when min >= max).
        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        // Floats: both ends inclusive.
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
    }
}
