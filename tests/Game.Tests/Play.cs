using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the player does: its prefabs and scenes, from the start scene on.</summary>
public static class Play
{
    // No request leaves the machine: a proxy on a closed local port, unless a test starts the rank server.
    static readonly IWebProxy NoServer = new WebProxy("http://127.0.0.1:9");
    static Play()
    {
        HttpClient.DefaultProxy = NoServer;
        Player.Scenes.Register();
        Load(Player.Scenes.Start);
        Engine.Run(0.1f);
    }

    /// <summary>A new install: no saved prefs, time running.</summary>
    public static void Fresh()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioManager.Instance.toplistLowestScore = 56;
    }

    public static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    public static T Find<T>(string name) where T : class => Engine.FindAny(name).GetComponent<T>();

    /// <summary>Starts a rank server stand-in with nothing stored, reached as the proxy until disposed.</summary>
    public static IDisposable RankServer()
    {
        var app = global::RankServer.Server.Build(0);
        app.StartAsync().Wait();
        HttpClient.DefaultProxy = new WebProxy(app.Urls.First());
        return new Stop(() => { HttpClient.DefaultProxy = NoServer; app.StopAsync().Wait(); });
    }

    sealed class Stop : IDisposable
    {
        readonly Action stop;
        public Stop(Action stop) { this.stop = stop; }
        public void Dispose() => stop();
    }
}
