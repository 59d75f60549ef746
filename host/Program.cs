// The start: `dotnet run --project host`, commands one a line on standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        // A command-line flag wins over the environment variable, which wins over the default, and
        // the flag may stand at any argument position.
        string resources = Setting(args, "--resources", "DUNGEON_RESOURCES", "src/Resources");
        string prefs = Setting(args, "--prefs", "DUNGEON_PREFS", "playerprefs.txt");
        var host = new GameHost(resources, prefs);
        host.RunFor(GameHost.Stretch);
        Console.Write(host.Screen());
        string line;
        // Input ends at the end of the stream or when the game quits. Blank lines are neither
        // echoed nor run.
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Console.Write(host.Run(line));
        }
        if (host.Quit) Console.WriteLine("(the game quit)");
        return 0;
    }

    static string Setting(string[] args, string flag, string env, string fallback)
    {
        int i = Array.IndexOf(args, flag);
        // A flag given last, with no value after it, is ignored.
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        return Environment.GetEnvironmentVariable(env) ?? fallback;
    }
}
