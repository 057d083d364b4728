/*
 * Loads the credits on click, but only once the one-second cooldownTimer, counted down in Update,
 * has run out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VictoryController : MonoBehaviour
{
    public float cooldownTimer = 1;
    private void Start()
    {
        
    }

    private void Update()
    {
        cooldownTimer -= Time.deltaTime;
    }
    public void OnVictoryScreenClick()
    {
        if(cooldownTimer <= 0)
        {
            SceneManager.LoadScene("Credits");
        }
    }
}
