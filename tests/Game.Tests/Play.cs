using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the player does: its prefabs and scenes, from the start scene on.</summary>
public static class Play
{
    static Play()
    {
        // No request leaves the machine: a proxy on a closed local port, unless a test points it at the rank server.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        Player.Scenes.Register();
        Load(Player.Scenes.Start);
        Engine.Run(0.1f);
    }

    /// <summary>A new install: no saved prefs, time running.</summary>
    public static void Fresh()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
    }

    public static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    public static T Find<T>(string name) where T : class => Engine.FindAny(name).GetComponent<T>();
}
