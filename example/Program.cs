using System;
using UnityEngine;

// The host's part: builds the scenes, starts the game at TitleScene and reads a player's taps as
// typed commands, one a line (see README.md).
public static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = null;
        var online = false;
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                dataDir = args[++i];
            }
            else if (args[i] == "--online")
            {
                online = true;
            }
        }
        if (dataDir == null)
        {
            Console.Error.WriteLine("usage: example --data DIR [--online]");
            return 2;
        }

        Host.Start(dataDir, online);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line, Console.Out))
            {
                return 0;
            }
        }
        Host.Execute("quit", Console.Out);
        return 0;
    }
}
