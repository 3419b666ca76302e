// Test helper: one fresh app a test — its own persistentDataPath and content server, the scene
// builders registered, the player reset, and the console output captured.
using System;
using System.IO;
using System.Linq;
using ConstantValue;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory("app").FullName;
    public readonly WebApplication Server;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public App(bool offline = false, string key = ContentServer.DefaultKey)
    {
        Server = ContentServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--key", key });
        Server.Start();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("UNITY_WWW_MAP", "https://learning.example/=" + Server.Urls.First() + "/");
        Offline = offline;
        Microphone.devices = new[] { "Built-in Microphone" };
        Constant.Instant = null;
        Player.Reset();
        Scenes.Register();
        Console.SetOut(output);
    }

    public bool Offline { set { Environment.SetEnvironmentVariable("UNITY_OFFLINE", value ? "1" : null); } }

    public string Output { get { return output.ToString(); } }

    public string Local(string path) { return Path.Combine(Data, "Synotix Local Data", path); }

    public ContentServer.Store Store { get { return (ContentServer.Store)Server.Services.GetService(typeof(ContentServer.Store)); } }

    /// <summary>Starts the program at Splash and runs until Home has started.</summary>
    public void Home()
    {
        Player.Load("Splash");
        Scene("Home");
    }

    /// <summary>Ends the program and starts it again on the same data.</summary>
    public void Restart()
    {
        Assert.Empty(Player.Errors);
        Player.Reset();
        Constant.Instant = null;
        Home();
    }

    /// <summary>Selects a course and class on Home, as the learner does.</summary>
    public void Choose(string course, string klass)
    {
        Do("select selectedCourseDD " + course);
        Do("select selectedClassDD " + klass);
    }

    /// <summary>Runs until that scene is loaded and started.</summary>
    public void Scene(string name)
    {
        Until(() => Player.ActiveScene == name);
        Player.Frame();
    }

    /// <summary>The text of the last speech.</summary>
    public string Spoken { get { return Output.Replace("\r", "").Split('\n').Last(l => l.StartsWith("Speak: ")).Substring(7); } }

    public void Until(Func<bool> condition, double seconds = 20)
    {
        Assert.True(Player.RunUntil(condition, seconds), "timed out; output:\n" + Output);
    }

    public void Do(string command)
    {
        Player.Frame(() => Host.Execute(command));
    }

    public T Find<T>(string name, int n = 1)
    {
        return Host.Named<T>(name).ElementAtOrDefault(n - 1);
    }

    public static bool Shown(string name) { return GameObject.Find(name) != null; }

    public int Count(string name) { return Player.LiveObjects().Count(go => go.name == name); }

    public void Dispose()
    {
        Exception[] errors = Player.Errors.ToArray();
        Player.Reset();
        Console.SetOut(console);
        Offline = false;
        Server.StopAsync().Wait();
        Directory.Delete(Data, true);
        Assert.Empty(errors);
    }
}
