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
        AudioManager.Instance.openMusic = 1;
        AudioManager.Instance.openAd = 1;
        GameManager.currGameMode = GAME_MODE.ENDLESS;
    }

    public static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>An endless game left at a row, with its board as SaveData writes it (number or -1/-2, x, y).</summary>
    public static void SavedGame(int row, string board, int balls = 1)
    {
        PlayerPrefs.SetInt("ProgressRow", row);
        PlayerPrefs.SetString("ProgressStr", board);
        PlayerPrefs.SetInt("ProgressBall", balls);
        PlayerPrefs.SetString("ProgressBallPosition", "0,-3.58");
    }

    public static string Run(string command) => Player.Program.Run(command);

    public static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;

    public static GameObject[] With<T>() where T : class =>
        Engine.Objects.Where(o => o.GetComponent<T>() != null).ToArray();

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
