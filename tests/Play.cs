using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a new stand-in engine, the way the example starts the game.</summary>
static class Play
{
    /// <summary>MainScene as the example builds it, after its first frame (every Start has run).</summary>
    public static GameObject MainScene()
    {
        Open("MainScene");
        return GameObject.Find("Player");
    }

    /// <summary>A scene of the example's, after its first frame.</summary>
    public static void Open(string scene)
    {
        Engine.Reset();
        Engine.Output = null;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>What the engine says from now on.</summary>
    public static List<string> Log()
    {
        var log = new List<string>();
        Engine.Output = log.Add;
        return log;
    }

    public static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>A copy of the spawner's monster type (0 regular, 1 strong) at x, y.</summary>
    public static Transform Place(int type, float x, float y) =>
        UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<MonsterSpawner>().monsterTypes[type], new Vector3(x, y, 0), Quaternion.identity);

    /// <summary>A scene of the test's own, after its first frame.</summary>
    public static void Build(Action build)
    {
        Engine.Reset();
        Engine.Output = null;
        Engine.Scene("Test", build);
        SceneManager.LoadScene("Test");
        Engine.Frame();
    }
}
