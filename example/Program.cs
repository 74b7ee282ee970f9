// Starts the game and reads typed commands from standard input, one a line, until quit or the end of input.
using System;
using System.Globalization;

public static class Program
{
    /// <summary>
    /// Returns 2 after printing usage for an unknown argument, and 0 after a normal end.
    /// </summary>
    public static int Main(string[] args)
    {
        GameHost.Options o = new GameHost.Options();
        for (int i = 0; i < args.Length; i++)
        {
            // Null when the flag is the last argument; each flag that takes a value moves i past
            // it.
            string next = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--data": o.data = next; i++; break;
                case "--seed": o.seed = int.Parse(next, CultureInfo.InvariantCulture); i++; break;
                case "--offline": o.offline = true; break;
                case "--lang": o.lang = next; i++; break;
                case "--gift": o.gift = double.Parse(next, CultureInfo.InvariantCulture); i++; break;
                default:
                    Console.Error.WriteLine("usage: dotnet run --project example -- [--data DIR] [--seed N] [--offline] [--lang English|Spanish] [--gift SECONDS]");
                    return 2;
            }
        }
        GameHost host = new GameHost(o);
        Console.WriteLine("Game started: data " + UnityEngine.Application.persistentDataPath + ", seed " + o.seed + ", server " + host.server.url);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo, so command
            // scripts can hold comments.
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // The line is echoed before this check, so "quit" still shows in the transcript.
            if (line == "quit") break;
            host.Run(line);
        }
        // Reached on quit or at the end of input, and stops the server.
        host.Stop();
        return 0;
    }
}
