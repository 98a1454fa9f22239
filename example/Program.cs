using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Does what Unity does to start the game: the server stand-in listens on 127.0.0.1, the first
/// scene's object with Launch wakes, and the player loop runs frame by frame, 30 to a second of
/// game time, until the given number of frames or Application.Quit. The game's log goes to the
/// console.
/// </summary>
public static class Program
{
    const int ServerPort = 47100;

    public static int Main(string[] _args)
    {
        int frames = _args.Length > 0 ? int.Parse(_args[0]) : 300;

        // The game's web requests go to the stand-in's web port.
        Environment.SetEnvironmentVariable("GAME_WEB_URL", string.Format("http://127.0.0.1:{0}/", ServerPort + 1));
        GameServer.Server.Start(ServerPort, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));

        // The developer's saved editor setting: assets are read from the project's Assets folder.
        PlayerPrefs.SetInt("Load_LocalAsset", 1);

        new GameObject("Launch").AddComponent<Launch>();
        for (int i = 0; i < frames && !PlayerLoop.quitRequested; i++)
        {
            PlayerLoop.RunFrame();
        }
        return 0;
    }
}
