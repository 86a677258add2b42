// Stand-in for Unity's UnityEngine.Random (CoreModule): engine-wide random numbers over a seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        // Inclusive of both ends for floats.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);

        // Max is exclusive for ints; an empty range returns min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? _random.Next(minInclusive, maxExclusive)
            : maxExclusive < minInclusive ? _random.Next(maxExclusive + 1, minInclusive + 1) : minInclusive;

    }
}
