// Stand-in for UnityEngine.Random (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // xorshift128 generator; the same seed always gives the same sequence.
    public static class Random
    {
        private static uint s0;
        private static uint s1;
        private static uint s2;
        private static uint s3;
        private static int currentSeed;

        static Random()
        {
            seed = System.Environment.TickCount;
        }

        public static int seed
        {
            get
            {
                return currentSeed;
            }
            set
            {
                currentSeed = value;
                s0 = (uint)value;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // Returns a value in [min, max); if min > max, in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + NextUInt() % (uint)((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - NextUInt() % (uint)((long)min - max));
            }
            return min;
        }

        // Returns a value in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            float t = (NextUInt() & 0x7FFFFFu) / 8388607f;
            return min + (max - min) * t;
        }

        // A point inside the circle of radius 1, every point equally likely.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = Range(0f, 1f) * 2 * System.Math.PI;
                double radius = System.Math.Sqrt(Range(0f, 1f));
                return new Vector2((float)(System.Math.Cos(angle) * radius), (float)(System.Math.Sin(angle) * radius));
            }
        }
    }
}
