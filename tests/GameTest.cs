using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The engine stand-in keeps global state (scene, time, PlayerPrefs): the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from nothing (no objects, no preferences, nobody signed in, fresh folders) with
/// the example's scenes registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Host.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Environment.SetEnvironmentVariable("PLAYGAMES_SAVES", Path.Combine(folder, "saves"));
        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", null);
        Scenes.Register();
    }

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>Signs in to Play Games as GameStart does.</summary>
    protected static void SignIn()
    {
        Environment.SetEnvironmentVariable("PLAYGAMES_PLAYER", "Tester");
        PlayGamesPlatform.InitializeInstance(null);
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success => { });
    }

    /// <summary>What the stand-ins write while the action runs: the Android bridge, the vibration, the services' screens.</summary>
    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
