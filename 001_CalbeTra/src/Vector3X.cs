/*
 * Turns a rotation in degrees, X as pitch and Z as heading, into a unit direction; Y is ignored.
 * Example: (0,0,0) gives (0,1,0), and Z = 90 gives (-1,0,0).
 */
using System;
using GTA.Math;

public static class Vector3X
{
    public static Vector3 ToDirection(this Vector3 rotation)
    {
        // Multiplying by pi/180 converts degrees to radians.
        float z = rotation.Z * 0.0174532924F;
        float x = rotation.X * 0.0174532924F;
        float num = Math.Abs((float)Math.Cos(x));
        Vector3 result = new Vector3()
        {
            X =(float)(-(float)Math.Sin(z) * num),
            Y = (float)((float)Math.Cos(z) * num),
            Z = (float)Math.Sin(x)
        };
        return result;
    }
}
