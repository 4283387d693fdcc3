// Stand-in for the Unity engine's Mathf and Random (not the real engine); Random is a seedable System.Random.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Abs(float v) { return Math.Abs(v); }
        public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public sealed class Random
    {
        // Seeded from the clock at launch, as the engine does; InitState fixes it.
        static System.Random rng = new System.Random(Environment.TickCount);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // min inclusive, max exclusive (min when max <= min).
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }
    }
}
