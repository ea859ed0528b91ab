using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh on an empty save folder of its own.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "truck-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
        Host.Reset();
        PlayerData.missionLevel = PlayerData.missionPack = PlayerData.missionSubpack = PlayerData.steeringType = 0;
        PlayerData.isLoadedFromGame = false;
        PlayerData.OnGoldChanged = null;
        GMHZ_Show.IncentivizedAvailable = true;
        Scenes.RegisterAll();
    }

    /// <summary>Loads the first level as the game does, and runs its first frame.</summary>
    protected static GameManager StartLevel(string scene = "Forest")
    {
        Loading.LoadLevel(scene);
        Host.Step();
        return GameManager.instance;
    }

    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " expected, not " + actual);

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }
}
