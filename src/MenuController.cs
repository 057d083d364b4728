/*
 * Handles the menu buttons. The two play buttons set the starting health on the tagged Variables
 * object, keep it alive across scene loads and start the survival level; the other buttons load
 * the credits or the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public GameObject variables;

    private void Start()
    {
        variables = GameObject.FindGameObjectWithTag("Variables");
    }

    private void Update()
    {
        
    }

    // All of the button behaviours
    public void OnPlayClick()
    {
        variables.GetComponent<Variables>().health = 100;
        DontDestroyOnLoad(variables);
        SceneManager.LoadScene("Survival Level");
    }

    public void OnGodModeClick()
    {
        // Far above the one-million bound that the level controllers use to show "Infinity".
        variables.GetComponent<Variables>().health = 9000000000000000;
        DontDestroyOnLoad(variables);
        SceneManager.LoadScene("Survival Level");
    }

    public void OnCreditsClick()
    {
        SceneManager.LoadScene("Credits");
    }

    public void OnReturnToMenuClick()
    {
        SceneManager.LoadScene("Menu");
    }
}
