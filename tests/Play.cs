using System.IO;
using GTA;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the three parts the way the host does and plays typed commands against them.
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
        /// Opens the mod menu and walks to the item with this caption by pressing MenuDown.
        /// </summary>
        public string Select(string caption)
        {
            for (int i = 0; i < 60; i++)
            {
                string screen = Run("screen");
                if (screen.Contains("\n> " + caption)) return screen;
                Run("tap 187");
            }
            throw new Xunit.Sdk.XunitException(caption + " not found in\n" + Run("screen"));
        }

        public string All => output.ToString();

        public static Ped Player => Sim.PlayerPed;
    }
}
