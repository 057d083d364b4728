using System;
using System.Linq;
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

    public static void Boss()
    {
        Play();
        SceneManager.LoadScene("Boss Level");
        Engine.Run(0.04f);
    }

    // The first seed whose draws the test wants; the stand-in draws as System.Random does.
    public static int SeedFor(Func<System.Random, bool> wanted)
    {
        return Enumerable.Range(0, 10000).First(seed => wanted(new System.Random(seed)));
    }

    // Runs frame by frame until the condition holds, for at most 10 s.
    public static void Until(Func<bool> condition)
    {
        for (int frame = 0; frame < 500 && !condition(); frame++)
        {
            Engine.Run(0.02f);
        }
    }

    public static T Find<T>(string name) where T : Component
    {
        return Scenes.Find(name).GetComponent<T>();
    }

    public static GameObject Tag(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag);
    }

    public static string HealthText => Find<Text>("Health Text").text;

    // The active form, which takes the input.
    public static PlayerController Form => Tag("Player").GetComponent<PlayerController>();

    public static void Switch()
    {
        Find<PlayerSwitcherController>("Player Switcher").OnSwitch();
    }

    // The bullet that the active form fires.
    public static GameObject Shoot()
    {
        Form.OnShooting();
        return Engine.objects[Engine.objects.Count - 1];
    }

    public static void Hit(GameObject target, int bullets)
    {
        for (int i = 0; i < bullets; i++)
        {
            Engine.Contact(Shoot(), target);
        }
    }

    // A pick-up such as an enemy drops.
    public static GameObject Drop(string tag)
    {
        EnemyController enemy = Find<EnvironmentController>("Environment").meleeEnemy.GetComponent<EnemyController>();
        return UnityEngine.Object.Instantiate(tag == "Speed pickup" ? enemy.speedPowerup : enemy.damagePowerup, new Vector3(0, 1, 0), Quaternion.identity);
    }
}
