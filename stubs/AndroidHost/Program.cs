// Stand-in for the Android platform: the host's console. Reads actions from stdin, one a line, and prints the screen after each.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string home = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--home" && i + 1 < args.Length) home = args[++i];
            using var session = HostSession.Start(home);
            Console.Write(session.Screen());
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                Console.Write(session.Act(line));
            }
            return 0;
        }
    }
}
