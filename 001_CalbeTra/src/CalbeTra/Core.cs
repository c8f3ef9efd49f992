/*
 * Runs the mod's per-frame loop. At construction it finds script classes by reflection and creates
 * them. On each tick it flushes buffered log text, updates the menu, then calls Update on each
 * active script with the last frame's duration. The time scale lives in a static field that is
 * pushed to the game whenever the property is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GTA;
using GTA.Native;
using CalbeTra.ModMenu;

namespace CalbeTra
{
    public class Core : Script
    {
        public static float TimeScale
        {
            get
            {
                return timeScale;
            }

            set
            {
                timeScale = value;
                // Reads return the cached field, so writing the field directly (as the constructor
                // does) does not change the game.
                Game.TimeScale = timeScale;

            }
        }

        private static float timeScale;

        private readonly Debug debug = new Debug();
        private readonly MainMenu menu = new MainMenu();

        public Core()
        {
            timeScale = 1f;
            // Zero means no wait between ticks.
            Interval = 0;
            Tick += CoreTick;
            LoadScriptObjects();
        }

        private CoreScript[] scriptInstances;

        private void LoadScriptObjects()
        {
            var domain = Assembly.GetAssembly(typeof(Script)).GetType("GTA.ScriptDomain").GetProperty("CurrentDomain", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
            var appDomain = (AppDomain)domain.GetType().GetProperty("AppDomain").GetValue(domain, null);
            var list = new List<CoreScript>();

            foreach (var assembly in appDomain.GetAssemblies())
            {
                foreach (var type in assembly.GetTypes())
                {
                    // CoreScript itself passes this test, so a plain base instance is created too;
                    // each type needs a public parameterless constructor for Activator.
                    if (type.IsClass && !type.IsAbstract && !type.IsNotPublic && typeof(CoreScript).IsAssignableFrom(type))
                    {
                        Debug.Log("Loading EVTARIA Mod : " + type);
                        list.Add(Activator.CreateInstance(type) as CoreScript);
                    }
                }
            }
            
            scriptInstances = list.ToArray();
        }

        private void CoreTick(object sender, EventArgs e)
        {
            debug.Write();
            menu.Update();

            if (scriptInstances != null)
            {
                float frameTime = Game.LastFrameTime;

                int objectCount = scriptInstances.Length;
                for (int i = 0; i < objectCount; i++)
                {
                    // Active defaults to false, so a script does nothing until something switches
                    // it on.
                    if (scriptInstances[i].Active)
                    {
                        scriptInstances[i].Update(frameTime);
                    }
                }
            }
        }
    }
}
