using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Numerics = System.Numerics;

/// <summary>
/// The start: plays the engine's host part for one short run, from the menu to the credits and
/// back, with a player's input and the contacts that physics would report.
/// </summary>
public static class Program
{
    private static readonly List<GameObject> shots = new List<GameObject>();
    private static string shownScene;
    private static string shownHealth;

    private static void Main()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        SceneManager.builder = Scenes.Build;
        SceneManager.LoadScene("Menu");
        Run(0.1f);
        Scenes.Find("Canvas").GetComponent<MenuController>().OnPlayClick();
        Run(0.1f);

        // The heavy form lands, moves, and shoots the first enemy once it comes.
        Engine.Contact(Form().gameObject, Scenes.Find("Floor"));
        Form().OnMovement(new InputValue(new Vector2(1, 0)));
        Run(0.5f);
        Form().OnMovement(new InputValue(new Vector2(0, 0)));
        Run(3.5f);
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        Shoot(enemy);
        Run(1);
        Form().OnJumping();
        Run(0.5f);
        Say($"Jumped to a height of {Form().transform.position.y:0.0}");

        // To the fast form and back, then to the first health pack.
        Switch();
        Run(0.2f);
        Switch();
        Run(4.5f);
        Engine.Contact(Form().gameObject, GameObject.FindGameObjectWithTag("Health pack"));
        Run(51);

        GameObject boss = GameObject.FindGameObjectWithTag("Boss");
        while (boss != null)
        {
            Shoot(boss);
            Run(0.1f);
        }
        Say("The boss falls");
        // The victory screen opens 0.5 s after the boss falls and takes clicks after its first second.
        Run(1.7f);
        Scenes.Find("Canvas").GetComponent<VictoryController>().OnVictoryScreenClick();
        Run(0.1f);
        Scenes.Find("Canvas").GetComponent<MenuController>().OnReturnToMenuClick();
        Run(0.1f);
    }

    // Input goes to the active form.
    private static PlayerController Form()
    {
        return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    private static void Switch()
    {
        Scenes.Find("Player Switcher").GetComponent<PlayerSwitcherController>().OnSwitch();
        Say("Switched forms");
    }

    // Points the mouse at the target as the player sees it, and fires.
    private static void Shoot(GameObject target)
    {
        Transform camera = Camera.main.transform;
        Quaternion turn = camera.rotation;
        Vector3 offset = target.transform.position - camera.position;
        Numerics.Vector3 seen = Numerics.Vector3.Transform(new Numerics.Vector3(offset.x, offset.y, offset.z),
            Numerics.Quaternion.Inverse(new Numerics.Quaternion(turn.x, turn.y, turn.z, turn.w)));
        float scale = (float)Math.Tan(Math.PI / 6) * seen.Z;
        Form().OnMouse(new InputValue(new Vector2(960 + 540 * seen.X / scale, 540 + 540 * seen.Y / scale)));
        Run(0.02f);
        Form().OnShooting();
        shots.Add(Engine.objects[Engine.objects.Count - 1]);
    }

    // Runs frame by frame, reporting each shot that meets an enemy or the boss, as physics would.
    private static void Run(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
        {
            Engine.Run(Time.deltaTime);
            shots.RemoveAll(shot => shot == null);
            foreach (GameObject shot in shots)
            {
                GameObject target = Engine.objects.Find(o => (o.tag == "Enemy" || o.tag == "Boss") && Overlap(o, shot));
                if (target != null)
                {
                    Engine.Contact(shot, target);
                    if (target.tag == "Enemy")
                    {
                        Say($"A bullet hits the {target.name}");
                    }
                }
            }
            Show();
        }
    }

    private static bool Overlap(GameObject a, GameObject b)
    {
        Vector3 gap = a.transform.position - b.transform.position;
        Vector3 reach = (a.transform.localScale + b.transform.localScale) / 2;
        return Math.Abs(gap.x) <= reach.x && Math.Abs(gap.y) <= reach.y && Math.Abs(gap.z) <= reach.z;
    }

    private static void Show()
    {
        if (SceneManager.activeScene != shownScene)
        {
            shownScene = SceneManager.activeScene;
            shownHealth = null;
            Say($"Scene: {shownScene}");
        }
        GameObject healthText = Scenes.Find("Health Text");
        if (healthText != null && healthText.GetComponent<Text>().text != shownHealth)
        {
            shownHealth = healthText.GetComponent<Text>().text;
            Say($"Health: {shownHealth}");
        }
    }

    private static void Say(string line)
    {
        Console.WriteLine(line);
    }
}
