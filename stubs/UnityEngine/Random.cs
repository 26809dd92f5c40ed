// Stands in for Unity's engine type UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static int seed
        {
            set { s_random = new System.Random(value); }
        }

        public static float value { get { return (float)s_random.NextDouble(); } }

        // min inclusive, max exclusive (max when min >= max), as Unity's int Range.
        public static int Range(int min, int max)
        {
            return min < max ? s_random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }
    }
}
