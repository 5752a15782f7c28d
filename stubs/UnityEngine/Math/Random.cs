// Stand-in for Unity's Random (UnityEngine): Range, value, seedable with InitState
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        // 同じ種からは同じ並びになる
        public static void InitState(int seed)
        {
            // This uses System.Random, so a seed gives a different sequence than the same seed
            // gives in Unity.
            generator = new System.Random(seed);
        }

        // 0 以上 1 以下
        public static float value => (float)(generator.Next(0, 16777217) / 16777216.0);

        // min 以上 max 未満 (max <= min なら min)
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return generator.Next(minInclusive, maxExclusive);
        }

        // min 以上 max 以下
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
