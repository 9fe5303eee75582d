/*
 * Static helpers for random values. The Range overloads reseed from a cryptographic random source
 * on every call, and RandomByWeight picks an index with probability proportional to its weight.
 */
using UnityEngine;

public class CCRandom
{
    public static bool Bool
    {
        get
        {
            return Random.Range(0.0f, 2.0f) >= 1.0f;
        }
    }

    /// <summary>
    /// Overwrites Unity's global Random seed, which also affects later calls to Bool and
    /// RandomByWeight.
    /// </summary>
    public static int Range(int min, int max) { Random.seed = GetRandomSeed(); return Random.Range(min, max); }
    public static float Range(float min, float max) { Random.seed = GetRandomSeed(); return Random.Range(min, max); }

    public static int Range() { System.Random random = new System.Random(GetRandomSeed()); return random.Next(); }

    public static int GetRandomSeed()
    {
        var bytes = new byte[4];
        var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
        rng.GetBytes(bytes);
        return System.BitConverter.ToInt32(bytes, 0);
    }

    public static int RandomByWeight(params int[] weightList)
    {
        int length = weightList.Length;
        int[] buffer = new int[length];

        int total = 0;
        int result = 0;
        // buffer holds running totals. E.g. weights 1,3 give 1,4, so a draw in 0..3 returns 0 for
        // 0 and 1 for 1..3. An empty list returns 0.
        for (int i = 0; i < length; i++)
        {
            total += weightList[i];
            buffer[i] = total;
        }

        int randValue = Random.Range(0, total);
        for (int i = 0; i < length; i++)
        {
            if (randValue < buffer[i])
            {
                result = i;
                break;
            }
        }

        return result;
    }
};
