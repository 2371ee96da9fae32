using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, with the game's static state as a new process would have it.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        foreach (Type t in typeof(SceneChanger).Assembly.GetTypes())
            t.TypeInitializer?.Invoke(null, null);
        FirstScene.Register();
    }

    /// <summary>Opens FirstScene as Unity does and lets it load its first level.</summary>
    protected static SceneChanger StartGame()
    {
        SceneManager.LoadScene(SceneChanger.nameSceneChanger);
        FirstScene.RunWhileLoading();
        return SceneChanger.Get();
    }

    protected static bool IsOpen(string scene) => Engine.OpenScenes.Contains(scene);
}
