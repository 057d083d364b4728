/*
 * Builds each of the five scenes by name when Engine, through SceneManager.builder, calls Build at
 * the end of the frame in which a load was asked for, after it has removed every object of the
 * previous scene that was not kept. Every GameObject joins the running scene as it is constructed,
 * so the order of the Make calls is the order in which Find and FindGameObjectWithTag search.
 * Objects meant as originals for Instantiate are handed to Engine.Prefab, which takes them out of
 * the scene again. The parts of a level are tied together only by setting public fields on the
 * controllers, and the names and tags given here are the ones the host looks up later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The engine's host part: builds the five scenes that the engine would load from scene files,
/// with blank placeholders for art and sound.
/// </summary>
public static class Scenes
{
    public static void Build(string name)
    {
        // A name not listed builds nothing, so the new scene stays empty, because the old objects
        // are already gone when this runs.
        switch (name)
        {
            case "Menu":
                Menu();
                break;
            case "Survival Level":
                SurvivalLevel();
                break;
            case "Boss Level":
                BossLevel();
                break;
            case "Victory Screen":
                VictoryScreen();
                break;
            case "Credits":
                Credits();
                break;
        }
    }

    public static void Menu()
    {
        // Each load of the menu makes another one; one from an earlier load survives the scene
        // change only if DontDestroyOnLoad marked it kept.
        Make("Variables", "Variables").AddComponent<Variables>();
        Make("Canvas").AddComponent<MenuController>();
    }

    public static void SurvivalLevel()
    {
        // Made first and shared by both players and every enemy; as a prefab it is out of the
        // scene and never gets Start or Update itself.
        GameObject bullet = Bullet();
        GameObject environment = Make("Environment", "Environment");
        EnvironmentController level = environment.AddComponent<EnvironmentController>();
        environment.AddComponent<AudioSource>();
        // Player 1 is full size and active, Player 2 is half size and starts inactive, so
        // FindGameObjectWithTag("Player") returns whichever form is active.
        GameObject[] players = Players(bullet);
        level.player1 = players[0];
        level.player2 = players[1];
        level.playerSwitcher = Switcher(players, environment);
        level.healthText = HealthText();
        level.deathScreen = DeathScreen();
        level.playerDeathSound = Clips("player death")[0];
        level.enemyDeathSound = Clips("enemy death 1", "enemy death 2");
        // Four corners of a 16 by 16 square at y 0.5; these stay in the scene as plain objects,
        // each named "Spawn Point".
        level.enemySpawner = new[] { Point(-8, 8), Point(8, 8), Point(-8, -8), Point(8, -8) };
        level.healthSpawner = new[] { Point(3, 3), Point(-3, 3), Point(0, -3) };
        // Only instantiated copies of this prefab enter the scene, and they carry the "Health
        // pack" tag the host searches for.
        level.healthPack = Pickup("Health Pack", "Health pack");

        GameObject speedPowerup = Pickup("Speed Powerup", "Speed pickup");
        GameObject damagePowerup = Pickup("Damage Powerup", "Damage pickup");
        // The pickups exist before the enemies so each enemy prefab can hold them; Instantiate
        // keeps such references pointing at the prefabs.
        level.meleeEnemy = Enemy("Melee Enemy", "melee", bullet, speedPowerup, damagePowerup);
        level.rangedEnemy = Enemy("Ranged Enemy", "ranged", bullet, speedPowerup, damagePowerup);
        level.splittingEnemy = Enemy("Splitting Enemy", "splitting", bullet, speedPowerup, damagePowerup);
        // Filled in after all three exist, since the splitting enemy prefab does not exist while
        // the first two are made.
        foreach (GameObject enemy in new[] { level.meleeEnemy, level.rangedEnemy, level.splittingEnemy })
        {
            enemy.GetComponent<EnemyController>().splittingEnemy = level.splittingEnemy;
        }

        // The follow camera is given Player 1 only.
        CameraController follow = MainCamera().AddComponent<CameraController>();
        follow.player = players[0];
        follow.environment = environment;
        // A box 1 high centred at y -0.5, so its top is at y 0, where the players and spawn points
        // rest.
        Floor();
    }

    public static void BossLevel()
    {
        GameObject bullet = Bullet();
        GameObject environment = Make("Environment", "Environment");
        BossLevelController level = environment.AddComponent<BossLevelController>();
        environment.AddComponent<AudioSource>();
        GameObject[] players = Players(bullet);
        level.player1 = players[0];
        level.player2 = players[1];
        // The switcher is made but not stored on the boss level's controller.
        Switcher(players, environment);
        level.healthText = HealthText();
        level.deathScreen = DeathScreen();
        level.playerDeathSound = Clips("player death")[0];
        level.bossDeathSound = Clips("boss death")[0];

        // Tagged "Boss", which the host's shooting loop looks for until the boss is destroyed.
        GameObject boss = Make("Boss", "Boss");
        boss.transform.position = new Vector3(0, 1, 15);
        boss.transform.localScale = new Vector3(2, 2, 2);
        boss.AddComponent<BossController>().environment = environment;
        boss.AddComponent<NavMeshAgent>();
        boss.AddComponent<Animator>();
        boss.AddComponent<Rigidbody>();
        boss.AddComponent<BoxCollider>();

        // No CameraController here, so this camera stays where MainCamera puts it.
        MainCamera();
        Floor();
    }

    public static void VictoryScreen()
    {
        Make("Canvas").AddComponent<VictoryController>();
    }

    public static void Credits()
    {
        // Gets a MenuController too, so the host can call OnReturnToMenuClick on this Canvas.
        Make("Canvas").AddComponent<MenuController>();
    }

    // The first object of that name in the running scene.
    public static GameObject Find(string name)
    {
        // Searches only the running scene in creation order, so prefabs are never found, and null
        // comes back when nothing has the name.
        return Engine.objects.Find(o => o.name == name);
    }

    private static GameObject Make(string name, string tag = "Untagged")
    {
        // The GameObject constructor already adds it to Engine.objects.
        return new GameObject(name) { tag = tag };
    }

    private static AudioClip[] Clips(params string[] names)
    {
        // Blank clips that carry only a name.
        return names.Select(name => new AudioClip { name = name }).ToArray();
    }

    private static GameObject Point(float x, float z)
    {
        GameObject point = Make("Spawn Point");
        point.transform.position = new Vector3(x, 0.5f, z);
        return point;
    }

    private static GameObject[] Players(GameObject bullet)
    {
        GameObject[] players = { Make("Player 1", "Player"), Make("Player 2", "Player") };
        players[0].transform.position = new Vector3(0, 0.5f, 0);
        // Half the height of Player 1, so at y 0.25 its bottom also sits on the floor top at y 0.
        players[1].transform.position = new Vector3(0, 0.25f, 0);
        players[1].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        players[1].SetActive(false);
        foreach (GameObject player in players)
        {
            PlayerController form = player.AddComponent<PlayerController>();
            player.AddComponent<Rigidbody>();
            player.AddComponent<AudioSource>();
            player.AddComponent<BoxCollider>();
            form.bullet = bullet;
            // Bullets start at the player's own position.
            form.playerBulletSpawn = player.transform;
            form.shootingSound = Clips("player shot 1", "player shot 2");
            form.powerupSound = Clips("speed powerup", "damage powerup", "health powerup");
            // Both forms hold both players, so either one can refer to the other.
            form.player1 = players[0];
            form.player2 = players[1];
        }
        return players;
    }

    private static GameObject Switcher(GameObject[] players, GameObject environment)
    {
        GameObject switcher = Make("Player Switcher");
        PlayerSwitcherController controller = switcher.AddComponent<PlayerSwitcherController>();
        controller.player1 = players[0];
        controller.player2 = players[1];
        controller.environment = environment;
        return switcher;
    }

    private static Text HealthText()
    {
        return Make("Health Text").AddComponent<Text>();
    }

    private static GameObject DeathScreen()
    {
        GameObject deathScreen = Make("Death Screen");
        // Starts inactive.
        deathScreen.SetActive(false);
        return deathScreen;
    }

    // Its centre meets the floor at the player's start.
    private static GameObject MainCamera()
    {
        GameObject camera = Make("Main Camera", "MainCamera");
        // Worked check: tilted 55 degrees down from 10 units up, the view centre drops 10 over 10
        // / tan 55°, about 7 forward, which reaches z 0; the MainCamera tag lets Camera.main find
        // it.
        camera.transform.position = new Vector3(0, 10, -7);
        camera.transform.rotation = Quaternion.Euler(55, 0, 0);
        camera.AddComponent<Camera>();
        return camera;
    }

    private static void Floor()
    {
        GameObject floor = Make("Floor", "Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.transform.localScale = new Vector3(60, 1, 60);
        floor.AddComponent<BoxCollider>();
    }

    private static GameObject Bullet()
    {
        GameObject bullet = Make("Bullet", "Bullet");
        // With the host's overlap test, a bullet touches a unit-size enemy when the centres are
        // within (0.2 + 1) / 2 = 0.6 on every axis.
        bullet.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        bullet.AddComponent<BulletController>();
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<BoxCollider>();
        return Engine.Prefab(bullet);
    }

    private static GameObject Pickup(string name, string tag)
    {
        GameObject pickup = Make(name, tag);
        // A pickup has only a collider and no script.
        pickup.AddComponent<BoxCollider>();
        return Engine.Prefab(pickup);
    }

    private static GameObject Enemy(string name, string enemyType, GameObject bullet, GameObject speedPowerup, GameObject damagePowerup)
    {
        GameObject enemy = Make(name, "Enemy");
        EnemyController controller = enemy.AddComponent<EnemyController>();
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<BoxCollider>();
        // The type string is the only field set here that differs between the three enemy prefabs.
        controller.enemyType = enemyType;
        controller.bullet = bullet;
        // On Instantiate, a reference to a component of the original is mapped to the component at
        // the same index in the copy, so each copy fires from its own transform.
        controller.enemyBulletSpawn = enemy.transform;
        controller.speedPowerup = speedPowerup;
        controller.damagePowerup = damagePowerup;
        controller.shootingSound = Clips("enemy shot");
        return Engine.Prefab(enemy);
    }
}
