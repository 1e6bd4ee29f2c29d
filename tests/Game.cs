using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as example/ does, with a save folder of its own; a callback that throws fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly List<string> exceptions = new List<string>();

    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.output = TextWriter.Null;
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Exception) exceptions.Add(message + "\n" + stack);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Assert.Empty(exceptions);
    }

    protected void StartGame(float seconds = 0.5f)
    {
        Host.Start(data);
        Host.Run(seconds);
    }

    protected static PlayerManager Player => GameManager.i.playerManager;
    protected static LevelManager Level(string name) => GameManager.i.levelManagers[name];

    /// <summary>
    /// Stands at the room's first front door, presses Confirm and waits for the jump in.
    /// </summary>
    protected static LevelManager Enter(string name)
    {
        var level = Level(name);
        Player.SetPosition(level.frontDoors[0].doorOutside);
        Host.Run(0.1f);
        Host.Press(MappedButton.Confirm);
        Host.Run(1.1f);
        return level;
    }
}
