/*
 * Small helpers for angle conversion, interpolation and randomness, plus a conversion from an
 * Euler rotation in degrees to a unit forward vector.
 */
using System;
using GTA;
using GTA.Math;

namespace CalbeTra
{
    public static class MathX
    {
        public const float RadToDeg = 180f / (float)System.Math.PI;
        public const float DegToRad = (float)System.Math.PI / 180f;

        public static float Lerp(float start, float end, float percent)
        {
            // Percent is not clamped: 0 gives start and 1 gives end, while values outside 0..1
            // extrapolate; e.g. Lerp(2, 6, 1.5) = 8.
            return start + percent * (end - start);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            return (float)(min + random.NextDouble() * (max - min));
        }

        public static int Range(int min, int max)
        {
            // Max is exclusive, so Range(0, 3) returns 0, 1 or 2.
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
                Vector3 result = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                result.Normalize(); 
                return result; 
            }
        }
    }

    public static class Vector3X
    {
        public static Vector3 ToDirection(this Vector3 rotation)
        {
            float targetRadiansZ = rotation.Z * MathX.DegToRad;
            float targetRadiansX = rotation.X * MathX.DegToRad;
            // The cosine of pitch X scales the horizontal part, so the result stays unit length;
            // e.g. rotation (0,0,90) gives (-1,0,0), and a pitch of 90 gives (0,0,1).
            float absX = (float)Math.Abs(Math.Cos(targetRadiansX));

            return new Vector3
            {
                X = (float)(-Math.Sin(targetRadiansZ) * absX),
                Y = (float)(Math.Cos(targetRadiansZ) * absX),
                Z = (float)Math.Sin(targetRadiansX)
            };
        }
    }
}
