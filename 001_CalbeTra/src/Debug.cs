/*
 * Collects timestamped log lines in a static buffer that Core's tick writes to the log file once
 * per tick. It also wraps the game natives that draw debug lines, rectangles, boxes and spheres in
 * a given color.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using System.IO;

public class Debug
{
    private static string buffer;

    public void Write()
    {
        if (!string.IsNullOrEmpty(buffer))
        {
            // The path is relative, so the file sits in the process's working directory; clearing
            // the buffer afterwards means each line is written only once.
            File.AppendAllText("ScriptHookVDotNet.log", buffer);
            buffer = string.Empty;
        }
    }

    public static void Log(string message)
    {
        string text = buffer;
        // The buffer starts null, which string concatenation treats as empty, so the first Log
        // needs no setup.
        buffer = text + "[" + DateTime.Now.ToString("T") + "] " + message + "\n";
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        Function.Call(Hash.SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE, 1);
        Function.Call(Hash.DRAW_LINE, start.X, start.Y, start.Z, end.X, end.Y, end.Z, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
    }

    public static void DrawRect(Vector3 center, float width, float height, Color color)
    {
        Function.Call(Hash.SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE, 1);
        // Only X and Y of center are passed; Z is ignored.
        Function.Call(Hash.DRAW_RECT, center.X, center.Y, width, height, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
    }

    public static void DrawCube(Vector3 center, Vector3 size, Color color)
    {
        // Corners are center minus and plus half the size: center (0,0,0) with size (2,4,6) gives
        // (-1,-2,-3) to (1,2,3).
        Vector3 vector = center - size * 0.5f;
        Vector3 vector2 = center + size * 0.5f;
        Function.Call(Hash.DRAW_BOX, vector.X, vector.Y, vector.Z, vector2.X, vector2.Y, vector2.Z, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
    }

    public static void DrawSphere(Vector3 center, float radius, Color color)
    {
        Function.Call(Hash.SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE, 1);
        Function.Call(Hash.DRAW_DEBUG_SPHERE, center.X, center.Y, center.Z, radius, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
    }
}
