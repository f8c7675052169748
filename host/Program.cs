// Host (Unity's part, engine not rebuilt): `host [--seed N] [--data DIR] [script]` starts the game and feeds it typed commands.
using System;
using System.IO;

/// <summary>Parses the arguments and feeds the commands, one a line, from the script or standard input to HostRunner.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int? seed = null;
        string data = null, script = null;
        for (int i = 0; i < args.Length; i++)
        {
            int value;
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out value)) { seed = value; i++; }
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (!args[i].StartsWith("--") && script == null) script = args[i];
            else
            {
                Console.Error.WriteLine("usage: host [--seed N] [--data DIR] [script]");
                return 2;
            }
        }
        if (script != null && !File.Exists(script))
        {
            Console.Error.WriteLine("host: no script " + script);
            return 2;
        }

        HostRunner runner = HostRunner.Start(seed, data);
        Console.Write(runner.StartOutput);
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        bool echo = script != null || Console.IsInputRedirected;
        string line;
        while (!runner.Quit && (line = input.ReadLine()) != null)
        {
            if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            Console.Write(runner.Execute(line));
        }
        return 0;
    }
}
