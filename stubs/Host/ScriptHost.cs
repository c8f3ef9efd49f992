// Stand-in for the game's script host: loads the parts from a scripts folder into a fresh load
// context, creates their Script subclasses, runs 60 frames a second and plays typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using GTA;
using GTA.Math;

namespace Host
{
    public sealed class ScriptHost
    {
        private readonly TextWriter output;
        private HashSet<string> lastCalls = new HashSet<string>();

        /// <summary>
        /// Every start gets fresh static state, as the real host's fresh script domain gives.
        /// </summary>
        public ScriptHost(string scriptsFolder, TextWriter output)
        {
            this.output = output;
            Sim.Reset();
            Sim.Output = output.WriteLine;
            ScriptDomain.CurrentDomain = new ScriptDomain();

            var context = new ScriptsContext(scriptsFolder);
            // Only compiled .dll files are loaded here, sorted by ordinal file name.
            // ScriptHookVDotNet also compiles .cs and .vb script files it finds in its scripts
            // folder.
            foreach (string path in Directory.GetFiles(scriptsFolder, "*.dll").OrderBy(p => p, StringComparer.Ordinal))
            {
                context.Load(Path.GetFileNameWithoutExtension(path));
            }
            foreach (Assembly assembly in context.Assemblies.ToArray())
            {
                foreach (Type type in assembly.GetTypes().Where(t => typeof(Script).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    try
                    {
                        Activator.CreateInstance(type);
                    }
                    catch (TargetInvocationException e)
                    {
                        // A script whose constructor throws is reported on the host's output and
                        // skipped, and the other scripts still start. ScriptHookVDotNet writes
                        // such failures to its own log file.
                        output.WriteLine("error: " + type.FullName + " failed to start: " + e.InnerException);
                    }
                }
            }
        }

        public static string DefaultScriptsFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "scripts"); }
        }

        /// <summary>
        /// Runs frames, printing after each one the calls the scripts made that were not made the
        /// frame before, so a call repeated every frame shows once.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Sim.Frame();
                foreach (string call in Sim.Calls.Where(c => !lastCalls.Contains(c)))
                {
                    output.WriteLine("[" + (Sim.Time / 1000.0).ToString("0.000", CultureInfo.InvariantCulture) + "s] " + call);
                }
                lastCalls = new HashSet<string>(Sim.Calls);
            }
        }

        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Run(line);
            }
        }

        public void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            output.WriteLine("> " + line);
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Command(words[0].ToLowerInvariant(), words.Skip(1).ToArray());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException)
            {
                output.WriteLine("error: " + e.Message);
            }
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        static Vector3 Position(string[] words, int start)
        {
            return new Vector3(Number(words[start]), Number(words[start + 1]), Number(words[start + 2]));
        }

        static bool On(string[] words)
        {
            return words.Length == 0 || words[0] == "on";
        }

        static Entity Handle(string text)
        {
            Entity entity = Sim.EntityOf(int.Parse(text.TrimStart('#').Split('#').Last(), CultureInfo.InvariantCulture));
            if (entity == null) throw new ArgumentException("no entity " + text);
            return entity;
        }

        private void Command(string name, string[] words)
        {
            Ped player = Sim.PlayerPed;
            switch (name)
            {
                case "press":
                    Sim.Pressed[int.Parse(words[0], CultureInfo.InvariantCulture)] = words.Length > 1 ? Number(words[1]) : 1f;
                    break;
                case "release":
                    Sim.Pressed.Remove(int.Parse(words[0], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Command("press", words);
                    Frames(1);
                    Command("release", words);
                    Frames(1);
                    break;
                case "frames":
                    Frames(int.Parse(words[0], CultureInfo.InvariantCulture));
                    break;
                case "seconds":
                    Frames((int)System.Math.Round(Number(words[0]) * 60f));
                    break;
                case "player":
                    Sim.Leave(player);
                    player.position = Position(words, 0);
                    player.velocity = new Vector3();
                    break;
                case "heading":
                    player.rotation.Z = Number(words[0]);
                    break;
                case "ped":
                case "vehicle":
                {
                    Model model = Model(name, words[0]);
                    Entity entity = Sim.Spawn(model, Position(words, 1), words.Length > 4 ? Number(words[4]) : 0f);
                    output.WriteLine(entity + " " + entity.Model);
                    break;
                }
                case "enter":
                    Sim.Enter(words.Length > 2 ? (Ped)Handle(words[2]) : player, (Vehicle)Handle(words[0]), words.Length > 1 ? (VehicleSeat)Enum.Parse(typeof(VehicleSeat), words[1], true) : VehicleSeat.Driver);
                    break;
                case "exit":
                    Sim.Leave(player);
                    break;
                case "waypoint":
                    Sim.WaypointPosition = words[0] == "clear" ? (Vector3?)null : new Vector3(Number(words[0]), Number(words[1]), 0f);
                    break;
                case "ground":
                    Sim.GroundZ = words[0] == "none" ? (float?)null : Number(words[0]);
                    break;
                case "ceiling":
                    Sim.CeilingZ = words[0] == "none" ? (float?)null : Number(words[0]);
                    break;
                case "aim":
                    Sim.Aiming = On(words);
                    break;
                case "shoot":
                    Sim.Shooting = On(words);
                    break;
                case "combat":
                    Sim.Combat = On(words);
                    break;
                case "target":
                    Sim.Target = words[0] == "none" ? null : Handle(words[0]);
                    break;
                case "ragdoll":
                    if (On(words)) Sim.Ragdoll(player, int.MaxValue);
                    else player.ragdollUntil = player.gettingUpUntil = -1;
                    break;
                case "die":
                    player.health = 0;
                    break;
                case "arrest":
                    Sim.Arrested = true;
                    break;
                case "screen":
                    Screen();
                    break;
                case "world":
                    World();
                    break;
                default:
                    throw new ArgumentException("unknown command " + name);
            }
        }

        static Model Model(string kind, string name)
        {
            Type type = kind == "ped" ? typeof(PedHash) : typeof(VehicleHash);
            return new Model((int)Convert.ToUInt32(Enum.Parse(type, name, true)));
        }

        private void Screen()
        {
            if (Sim.LastScreen.Count == 0) output.WriteLine("(nothing drawn)");
            foreach (ScreenText text in Sim.LastScreen)
            {
                output.WriteLine((text.Selected ? "> " : "  ") + (text.Text ?? "").Replace("\n", "\n  "));
            }
            if (Sim.Subtitle != null && Sim.GameTime < Sim.SubtitleUntil) output.WriteLine("subtitle: " + Sim.Subtitle);
        }

        static string Flags(Entity entity)
        {
            return string.Join(", ", entity.Flags.Select(f => f.Key + "=" + (f.Value as string ?? Sim.Format(f.Value))));
        }

        private void World()
        {
            Ped player = Sim.PlayerPed;
            output.WriteLine("player " + player + " " + player.Model + " at " + player.Position + " heading " + Sim.Format(player.Heading)
                + " health " + player.Health + "/" + player.MaxHealth + " armour " + player.Armor + " money " + Sim.Money
                + " wanted " + Sim.WantedLevel + (player.vehicle == null ? " on foot" : " in " + player.vehicle + " " + player.seat)
                + " invincible " + Sim.Format(player.IsInvincible));
            output.WriteLine("  weapons: " + player.Weapons.Current.Hash + " in hand; " + string.Join(", ", player.Weapons.Present.Select(w => w.Hash + " " + w.Ammo + "/" + w.AmmoInClip)));
            output.WriteLine("clock " + Sim.Clock.ToString("HH:mm dd MMM yyyy", CultureInfo.InvariantCulture) + " weather " + Sim.Weather + " time scale " + Sim.Format(Sim.TimeScale));
            int cam = Sim.RenderingCam;
            output.WriteLine(cam < 0 ? "camera: gameplay" : "camera: camera#" + cam + " at " + Sim.Cameras[cam].Position + " rotation " + Sim.Cameras[cam].Rotation + " fov " + Sim.Format(Sim.Cameras[cam].FieldOfView));
            if (Sim.Settings.Count > 0) output.WriteLine("settings: " + string.Join("; ", Sim.Settings.Select(s => s.Key + " " + s.Value)));
            if (Sim.LastFrameEffects.Count > 0) output.WriteLine("this frame: " + string.Join(", ", Sim.LastFrameEffects.OrderBy(e => e)));
            foreach (Entity entity in Sim.Entities.Values)
            {
                if (entity == player) output.WriteLine("  " + Details(entity));
                else output.WriteLine(entity + " " + entity.Model + " at " + entity.Position + " heading " + Sim.Format(entity.Heading) + " " + Details(entity));
            }
        }

        static string Details(Entity entity)
        {
            Ped ped = entity as Ped;
            Vehicle vehicle = entity as Vehicle;
            string line = "";
            if (entity.velocity.Length() > 0.01f) line += " velocity " + entity.velocity;
            if (ped != null)
            {
                if (ped.vehicle != null && ped != Sim.PlayerPed) line += " in " + ped.vehicle + " " + ped.seat;
                if (ped.task.Length > 0) line += " task " + ped.task;
                if (ped.animDict != null) line += " anim " + ped.animDict + "/" + ped.animClip;
                if (ped.IsRagdoll) line += " ragdoll";
                if (ped.Weapons.Current.Hash != WeaponHash.Unarmed) line += " armed " + ped.Weapons.Current.Hash;
            }
            if (vehicle != null && vehicle.seats.Count > 0) line += " seats " + string.Join(" ", vehicle.seats.Select(s => s.Key + "=" + s.Value));
            if (entity.Flags.Count > 0) line += " [" + Flags(entity) + "]";
            return line.Trim();
        }

        /// <summary>
        /// Loads the parts from the scripts folder; the stand-in API resolves to the host's own copy.
        /// </summary>
        private sealed class ScriptsContext : AssemblyLoadContext
        {
            private readonly string folder;

            public ScriptsContext(string folder) : base("scripts", true)
            {
                this.folder = folder;
            }

            public Assembly Load(string name)
            {
                return Load(new AssemblyName(name));
            }

            protected override Assembly Load(AssemblyName name)
            {
                Assembly loaded = Assemblies.FirstOrDefault(a => a.GetName().Name == name.Name);
                if (loaded != null) return loaded;
                string path = Path.Combine(folder, name.Name + ".dll");
                if (name.Name == typeof(Script).Assembly.GetName().Name || !File.Exists(path)) return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}
