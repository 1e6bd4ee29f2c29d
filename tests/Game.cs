using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as example/ does, with a fresh save folder unless one is given.
/// </summary>
public abstract class GameTest
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.output = TextWriter.Null;
    }

    protected void StartGame(float seconds = 0.5f)
    {
        Host.Start(data);
        Host.Run(seconds);
    }

    protected static PlayerManager Player => GameManager.i.playerManager;
    protected static LevelManager Level(string name) => GameManager.i.levelManagers[name];
}
