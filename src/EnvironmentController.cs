/*
 * Runs the survival scene. It counts down a 60-second game clock, spawns enemies at random
 * spawners on a shrinking interval, and cycles health packs through fixed spawn points. It keeps
 * the health text and death screen in step with the current player body. When the clock runs out
 * and the player is still alive, it stores that player's health on the persistent Variables object
 * and loads the boss level, where PlayerController.Start reads it back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnvironmentController : MonoBehaviour
{
    /// <summary>
    /// The first enemy appears four seconds in; later intervals come from 2 - timerDecrease.
    /// </summary>
    private float spawnTimer = 4;
    public GameObject meleeEnemy;
    public GameObject rangedEnemy;
    public GameObject splittingEnemy;
    public GameObject[] enemySpawner;
    private float timerDecrease;
    private float spawnChance;
    private float gameTimer = 60;
    private GameObject enemyType;
    public GameObject player1;
    public GameObject player2;
    public GameObject player;
    private GameObject newEnemy;
    private float healthPackTimer = 10;
    public GameObject[] healthSpawner;
    public GameObject healthPack;
    private int healthPackPositionIndex;
    public GameObject playerSwitcher;
    public Text healthText;
    public GameObject variables;
    private AudioSource audioSource;
    public AudioClip playerDeathSound;
    private bool deathSoundPlayed;
    public AudioClip[] enemyDeathSound;
    public GameObject deathScreen;

    private void Start()
    {
        player = player1;

        variables = GameObject.FindGameObjectWithTag("Variables");

        // Above one million means god mode. Update stops rewriting the text at that bound, so
        // "Infinity" stays.
        if (variables.GetComponent<Variables>().health > 1000000)
        {
            healthText.text = "Infinity";
        }

        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        spawnTimer -= Time.deltaTime;
        gameTimer -= Time.deltaTime;
        healthPackTimer -= Time.deltaTime;

        // Text userinterface health update
        if (player != null)
        {
            if (player.GetComponent<PlayerController>().health < 1000000)
            {
                healthText.text = player.GetComponent<PlayerController>().health.ToString();
            }
        }

        // End screen display
        if(player == null && !deathSoundPlayed)
        {
            audioSource.PlayOneShot(playerDeathSound);
            deathSoundPlayed = true;
            deathScreen.SetActive(true);
        }

        // Enemy spawn
        if (spawnTimer <= 0)
        {
            // Spawn chances
            spawnChance = Random.Range(0, 10);
            // A draw of 0 to 2 gives ranged (3 in 10), 3 to 5 splitting (3 in 10), and 6 to 9
            // melee (4 in 10).
            if(spawnChance <= 2)
            {
                enemyType = rangedEnemy;
            }
            else if (spawnChance <= 5)
            {
                enemyType = splittingEnemy;
            }
            else
            {
                enemyType = meleeEnemy;
            }
            newEnemy = Instantiate(enemyType, enemySpawner[Random.Range(0, enemySpawner.Length)].transform.position, Quaternion.identity);
            // Hands each spawned enemy this controller as its source for the current player and
            // for death sounds.
            newEnemy.GetComponent<EnemyController>().environmentContoller = this;

            // Uses the decrease from the previous spawn, so each new interval takes effect one
            // spawn late. Intervals are 2 s while the clock is above 40, then 1.5 s, then 1 s once
            // it is at or below 20.
            spawnTimer = 2 - timerDecrease;

            // Increase enemy spawn speed according to current amount of time left on the clock
            if (gameTimer <= 40f && gameTimer > 20f)
            {
                timerDecrease = 0.5f;
            }

            if (gameTimer <= 20f)
            {
                timerDecrease = 1f;
            }

            // Boss level switch  
            if (gameTimer <= 0f && player != null)
            {
                DontDestroyOnLoad(variables);
                variables.GetComponent<Variables>().health = player.GetComponent<PlayerController>().health;


                SceneManager.LoadScene("Boss Level");
            }
        }


        // Spawn health pack at one of the marked positions every 10s
        if (healthPackTimer <= 0)
        {
            // Visits the spawn points in order and wraps back to index 0 after the last one.
            Instantiate(healthPack, healthSpawner[healthPackPositionIndex].transform.position, Quaternion.identity);
            healthPackTimer = 10;

            if (healthPackPositionIndex == healthSpawner.Length - 1)
            {
                healthPackPositionIndex = 0;
            }
            else
            {
                healthPackPositionIndex++;
            }
        }
    }

    /// <summary>
    /// Called after the switcher toggles bodies. It prefers player1 when active and leaves the
    /// reference unchanged if neither body is active.
    /// </summary>
    public void Switch()
    {
        if (player1 != null && player1.activeInHierarchy)
        {
            player = player1;
        }
        else if (player2 != null && player2.activeInHierarchy)
        {
            player = player2;
        }
    }

    public void OnEnemyDeath()
    {
        audioSource.PlayOneShot(enemyDeathSound[Random.Range(0, enemyDeathSound.Length)]);
    }
}
