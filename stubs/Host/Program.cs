// The console start of the stand-in host: commands come from the file named as the argument, or
// else from standard input.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new ScriptHost(ScriptHost.DefaultScriptsFolder, Console.Out);
            using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
            {
                host.Run(input);
            }
        }
    }
}
