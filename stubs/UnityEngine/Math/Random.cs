// Stand-in for Unity's Random (engine not available here).
using System;

namespace UnityEngine
{
    // Xorshift128 as Unity's generator; seeded from the clock at start, or by the seed property.
    public static class Random
    {
        private static uint s_X, s_Y, s_Z, s_W;
        private static int s_Seed;

        static Random()
        {
            seed = Environment.TickCount;
        }

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_X = (uint)value;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        // In [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // In [min, max): max is excluded; with max < min the result is in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
            }
            return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
        }

        private static uint NextUInt()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y;
            s_Y = s_Z;
            s_Z = s_W;
            s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
            return s_W;
        }
    }
}
