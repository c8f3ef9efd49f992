using System.IO;
using System.Linq;
using GTA;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the three parts the way the host does (the stand-in's ScriptDomain, then
    /// CalbeTra.Core) and plays typed commands against them.
    /// </summary>
    public sealed class Play
    {
        private readonly StringWriter output = new StringWriter();
        private readonly ScriptHost host;

        public Play(params string[] lines)
        {
            host = new ScriptHost(ScriptHost.DefaultScriptsFolder, output);
            Run(lines);
        }

        /// <summary>
        /// Runs the commands and returns what they printed.
        /// </summary>
        public string Run(params string[] lines)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string line in lines) host.Run(line);
            string printed = output.ToString().Substring(start);
            Assert.DoesNotContain("error:", printed);
            return printed;
        }

        /// <summary>
        /// The text drawn in the last frame, one line each, "> " before the selected item.
        /// </summary>
        public string[] Screen()
        {
            return Run("screen").Split('\n').Skip(1).Where(l => l.Length > 0).ToArray();
        }

        public string Selected()
        {
            return Screen().FirstOrDefault(l => l.StartsWith("> "))?.Substring(2);
        }

        /// <summary>
        /// Moves the selection down to the first item whose caption starts with this text.
        /// </summary>
        public void Select(string caption)
        {
            for (int i = 0; i < 60 && !(Selected() ?? "").StartsWith(caption); i++) Run("tap 187");
            Assert.StartsWith(caption, Selected());
        }

        /// <summary>
        /// Opens the mod menu if it is closed, then selects and activates each caption in turn.
        /// </summary>
        public Play Menu(params string[] path)
        {
            if (Selected() == null) Run("tap 79", "frames 1");
            foreach (string caption in path)
            {
                Select(caption);
                Run("tap 176", "frames 1");
            }
            return this;
        }

        /// <summary>
        /// Hides the menu, so that the controls it blocks reach the mods again.
        /// </summary>
        public Play Close()
        {
            Run("tap 79", "frames 1");
            Assert.Null(Selected());
            return this;
        }

        /// <summary>
        /// The calls the scripts made in the last frame.
        /// </summary>
        public static string Calls => string.Join("\n", Sim.Calls);

        public string Output => output.ToString();

        public static Ped Player => Sim.PlayerPed;

        public static T[] All<T>() where T : Entity => Sim.Entities.Values.OfType<T>().Where(e => e != Player).ToArray();
    }
}
