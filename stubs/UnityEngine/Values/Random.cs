// Stand-in for Unity's Random (engine stand-in; see DESIGN.md). Xorshift128 seeded with 0 at start,
// so runs are repeatable.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        /// <summary>
        /// Unity seeds its generator with a different value each time it starts, so its sequences
        /// change between runs. This stub always starts from seed 0.
        /// </summary>
        static State st = Seeded(0);

        static State Seeded(int seed)
        {
            State s;
            s.s0 = (uint)seed;
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            return s;
        }

        public static void InitState(int seed) { st = Seeded(seed); }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed { get => (int)st.s0; set => InitState(value); }

        public static State state { get => st; set => st = value; }

        static uint Next()
        {
            uint t = st.s0 ^ (st.s0 << 11);
            st.s0 = st.s1;
            st.s1 = st.s2;
            st.s2 = st.s3;
            st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
            return st.s3;
        }

        // 0..1 inclusive.
        public static float value => (Next() & 0x7FFFFF) / 8388607f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (maxExclusive > minInclusive)
            {
                return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
            }
            return minInclusive - (int)(Next() % (uint)(minInclusive - maxExclusive));
        }

        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }

    }
}
