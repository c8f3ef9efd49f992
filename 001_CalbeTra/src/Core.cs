/*
 * Finds every public, non-abstract class that is or derives from CoreScript in the assemblies
 * loaded into the script domain, and creates one instance of each at startup. On each tick it
 * calls Update with the last frame time on the instances whose Active is true, then flushes the
 * Debug log buffer.
 */
using GTA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

public class Core : Script
{
	private CoreScript[] scriptInstances;

	private Debug debug = new Debug();

	private static float timeScale;

	public static float TimeScale
	{
		get
		{
			return timeScale;
		}
		set
		{
			timeScale = value;
			Game.TimeScale = timeScale;
		}
	}

	public Core()
	{
		Assembly assembly = Assembly.GetAssembly(typeof(Script));
		Type type = assembly.GetType("GTA.ScriptDomain");
		PropertyInfo propertyInfo = type.GetProperty("CurrentDomain", BindingFlags.Static | BindingFlags.Public);
		object value = propertyInfo.GetValue(null, null);
		// Reflection reaches the AppDomain that ScriptHookVDotNet loads scripts into, so classes
		// from other loaded script assemblies are found too.
		AppDomain appDomain = (AppDomain)value.GetType().GetProperty("AppDomain").GetValue(value, null);
		List<CoreScript> list = new List<CoreScript>();
		Assembly[] assemblies = appDomain.GetAssemblies();
		foreach (Assembly assembly2 in assemblies)
		{
			Type[] types = assembly2.GetTypes();
			foreach (Type type2 in types)
			{
				if (type2.IsClass && !type2.IsAbstract && !type2.IsNotPublic && typeof(CoreScript).IsAssignableFrom(type2))
				{
					// CoreScript itself matches as well. Active starts false, so an instance gets
					// Update calls only once something sets it.
					list.Add(Activator.CreateInstance(type2) as CoreScript);
				}
			}
		}
		scriptInstances = list.ToArray();
		timeScale = 1f;
		base.Interval = 0;
		base.Tick += CoreTick;
	}

	private void CoreTick(object sender, EventArgs e)
	{
		float lastFrameTime = Game.LastFrameTime;
		for (int i = 0; i < scriptInstances.Length; i++)
		{
			if (scriptInstances[i].Active)
			{
				scriptInstances[i].Update(lastFrameTime);
			}
		}
		debug.Write();
	}
}
