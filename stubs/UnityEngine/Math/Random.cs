// Stand-in for UnityEngine.Random (Unity engine): draws from System.Random, seeded by the setting
// GAME_SEED when it is set, so a run can repeat exactly.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng;

        private static System.Random Rng
        {
            get
            {
                if (_rng == null)
                {
                    string seed = PlayerLoop.Setting("GAME_SEED", null);
                    if (string.IsNullOrEmpty(seed))
                    {
                        _rng = new System.Random();
                    }
                    else
                    {
                        _rng = new System.Random(int.TryParse(seed, out int n) ? n : StableHash(seed));
                    }
                }
                return _rng;
            }
        }

        private static int StableHash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s)
                {
                    h = (h ^ c) * 16777619;
                }
                return h;
            }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An int in [min, max): max is excluded; min when they are equal; swapped when max is lower.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? Rng.Next(min, max) : Rng.Next(max, min);
        }
    }
}
