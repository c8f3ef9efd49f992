/*
 * Collects log lines in a static buffer that Write appends to a dated file and then clears. The
 * drawing helpers wrap native calls that draw lines, rectangles, boxes and spheres using a
 * colour's RGBA channels. Log can be called from anywhere, but text reaches disk only when Write
 * runs, which Core does once per tick.
 */
using System;
using System.Drawing;
using System.IO;
using GTA;
using GTA.Math;
using GTA.Native;

namespace CalbeTra
{
    public class Debug
    {
        /// <summary>
        /// Shared by all callers of Log; it is null until the first message, which string
        /// concatenation treats as empty.
        /// </summary>
        private static string buffer;

        public void Write()
        {
            if (!string.IsNullOrEmpty(buffer))
            {
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                // The date is part of the file name, so flushes after midnight go to a new file.
                File.AppendAllText("ScriptHookVDotNet-" + date + ".log", buffer);
                buffer = string.Empty;
            }
        }

        public static void Log(string message)
        {
            buffer += "[" + DateTime.Now.ToString("T") + "] " + message + "\n";
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            Function.Call(Hash.SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE, 1);
            Function.Call(Hash.DRAW_LINE, 
                start.X, start.Y, start.Z, 
                end.X, end.Y, end.Z, 
                (int)color.R, (int)color.G, (int)color.B, (int)color.A);
        }

        public static void DrawRect(Vector3 center, float width, float height, Color color)
        {
            Function.Call(Hash.SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE, 1);

            Function.Call(Hash.DRAW_RECT,
                              center.X, center.Y,
                              width, height, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
        }

        public static void DrawCube(Vector3 center, Vector3 size, Color color)
        {
            // The box is given by two opposite corners, each half the size from the centre; e.g.
            // centre (0,0,0) and size (2,4,6) give corners (-1,-2,-3) and (1,2,3).
            Vector3 start = center - size * 0.5f;
            Vector3 end = center + size * 0.5f;

            Function.Call(Hash.DRAW_BOX,
                              start.X, start.Y, start.Z,
                              end.X, end.Y, end.Z, (int)color.R, (int)color.G, (int)color.B, (int)color.A);
        }

        public static void DrawSphere(Vector3 center, float radius, Color color)
        {
            Function.Call(Hash.SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE, 1);

            Function.Call(Hash.DRAW_DEBUG_SPHERE,
                               center.X, center.Y, center.Z,
                               radius,
                               (int)color.R, (int)color.G, (int)color.B, (int)color.A);
        }
    }
}
