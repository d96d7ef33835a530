// Starts the app: dotnet run --project example -- [--server] [--port N] [--replay FILE]
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        bool server = false;
        int port = 6688;
        string replay = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--server") server = true;
            else if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--replay") replay = System.IO.Path.GetFullPath(args[++i]);
        }
        Player.Reset();
        // Replay runs before the scene exists; Player.Run's int becomes the exit code.
        if (replay != null) MainScene.Replay(replay);
        MainScene.Build(server, port);
        return Player.Run(Console.In);
    }
}
