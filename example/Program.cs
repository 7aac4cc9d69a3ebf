// The host's part: plays Unity's role for the game's scripts. It registers the scenes, starts the
// game server stand-in, loads the first scene, runs frames and reads typed commands.
using System;
using GameServer;
using Peldenor.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.RealTime = true;

        AppSettings settings = Resources.Load<AppSettings>("AppSettings");
        using var server = new AnalyticsServer(settings.ServerUrl);
        try { server.Start(); }
        catch (Exception e) { Console.WriteLine("The game server stand-in did not start: " + e.Message); }

        bool quit = false;
        Application.quitting += () => quit = true;
        SceneManager.LoadSceneAsync("Menu");
        Host.Run(0.5f);
        Console.WriteLine("Commands: scene NAME, click OBJECT, key KEYCODE, drag OBJECT ONTO, wait SECONDS, show, quit");

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try { Host.Execute(line); }
            catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
        }
        // Closing the input closes the game, as closing its window would.
        if (!quit) Application.Quit();
    }
}
