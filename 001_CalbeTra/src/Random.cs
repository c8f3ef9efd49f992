/*
 * Wraps one shared System.Random for float and int ranges, a unit value and a random direction.
 * The class is named Random, so the inner generator must be qualified as System.Random.
 */
using GTA;
using GTA.Math;
using System;

public static class Random
{
    static System.Random random = new System.Random();

    public static float Range(float min, float max)
    {
        return (float)(min + random.NextDouble() * (max - min));
    }

    public static int Range(int min, int max)
    {
        // Follows System.Random.Next: min is inclusive and max is exclusive.
        return random.Next(min, max);
    }

    public static float Value
    {
        get
        {
            return (float)random.NextDouble();
        }
    }

    public static Vector3 direction
    {
        get
        {
            // Each axis is drawn from -1 to 1, and the vector is normalized to length 1.
            Vector3 direction = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
            direction.Normalize();

            return direction;
        }
    }
}
