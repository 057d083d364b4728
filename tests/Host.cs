using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's host part for the tests: the example's scenes on a reset engine.
/// </summary>
internal static class Host
{
    public static void Open(string scene, int seed = 0)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        SceneManager.builder = Scenes.Build;
        SceneManager.LoadScene(scene);
        Engine.Run(0.04f);
    }

    // Play on the menu, as a player starts a run.
    public static void Play(int seed = 0)
    {
        Open("Menu", seed);
        Find<MenuController>("Canvas").OnPlayClick();
        Engine.Run(0.04f);
    }

    public static T Find<T>(string name) where T : Component
    {
        return Scenes.Find(name).GetComponent<T>();
    }

    public static string HealthText => Find<Text>("Health Text").text;

    // The active form, which takes the input.
    public static PlayerController Form => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
}
