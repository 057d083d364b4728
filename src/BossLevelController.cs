/*
 * Runs the boss scene. It tracks which player body is current, copies that body's health into the
 * UI text, and shows the death screen once the player is gone. It loads the victory scene shortly
 * after the boss reports its death. The boss reads the player field every frame and calls
 * OnBossDeath, and the player switcher calls Switch after toggling bodies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BossLevelController : MonoBehaviour
{
    public GameObject player1;
    public GameObject player2;
    public GameObject player;
    private bool deathSoundPlayed;
    private AudioSource audioSource;
    public AudioClip playerDeathSound;
    public AudioClip bossDeathSound;
    public GameObject deathScreen;
    /// <summary>
    /// Starts far too large to reach zero during play; OnBossDeath resets it to 0.5 so the victory
    /// scene loads half a second after the boss dies.
    /// </summary>
    private float transitionTimer = 9000000000000000;
    public Text healthText;
    private GameObject variables;

    private void Start()
    {
        player = player1;

        audioSource = GetComponent<AudioSource>();

        variables = GameObject.FindGameObjectWithTag("Variables");
        // Health above one million marks a god-mode run, and the text then stays "Infinity"
        // because Update only rewrites it below that bound.
        if(variables.GetComponent<Variables>().health > 1000000)
        {
            healthText.text = "Infinity";
        }
    }

    private void Update()
    {
        transitionTimer -= Time.deltaTime;

        // Text userinterface health update
        if (player != null)
        {
            if (player.GetComponent<PlayerController>().health < 1000000)
            {
                healthText.text = player.GetComponent<PlayerController>().health.ToString();
            }
        }

        // Boss death, transition timer
        if (transitionTimer <= 0)
        {
            SceneManager.LoadScene("Victory Screen");
        }

        // End screen display
        if (player == null && !deathSoundPlayed)
        {
            audioSource.PlayOneShot(playerDeathSound);
            deathSoundPlayed = true;
            deathScreen.SetActive(true);
        }

        // Player is not allowed to go under the floor if the player switcher is used
        if(player != null)
        {
            // A body below 0.15 is lifted back to 0.5. Switching to player2 halves the height,
            // which can leave it below that bound.
            if(player.transform.position.y < 0.15f)
            {
                player.transform.position = new Vector3(player.transform.position.x, 0.5f, player.transform.position.z);
            }
        }
    }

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

    public void OnBossDeath()
    {
        audioSource.PlayOneShot(bossDeathSound);

        transitionTimer = 0.5f;
    }
}
