/*
 * Swaps the active player body on the switch input. The inactive body is moved to the active one's
 * spot, given its health and power-up timers, and activated while the other is deactivated.
 * Afterward the level controller is told to re-pick its player reference: EnvironmentController in
 * the survival scene, BossLevelController otherwise.
 */
using UnityEngine;

public class PlayerSwitcherController : MonoBehaviour
{
    public GameObject player1;
    public GameObject player2;
    public GameObject environment;
    private EnvironmentController environmentController;
    private PlayerController player1Controller;
    private PlayerController player2Controller;

    private void Start()
    {
        environmentController = environment.GetComponent<EnvironmentController>();

        player1Controller = player1.GetComponent<PlayerController>();
        player2Controller = player2.GetComponent<PlayerController>();
    }

    private void Update()
    {
        
    }

    public void OnSwitch()
    {
        if(player1 != null && player1.activeInHierarchy)
        {
            // Height is halved when moving to player2 and doubled when moving back to player1.
            player2.transform.position = new Vector3(player1.transform.position.x, player1.transform.position.y / 2, player1.transform.position.z);

            player2Controller.health = player1Controller.health;
            player2Controller.damageModifierTimer = player1Controller.damageModifierTimer;
            player2Controller.speedModifierTimer = player1Controller.speedModifierTimer;

            player1.SetActive(false);
            player2.SetActive(true);

            // Freezes the new body for 0.1 s through its FixedUpdate.
            player2Controller.switchTimer = 0.1f;
        }
        else if (player2 != null && player2.activeInHierarchy)
        {
            player1.transform.position = new Vector3(player2.transform.position.x, player2.transform.position.y * 2, player2.transform.position.z);

            player1Controller.health = player2Controller.health;
            player1Controller.damageModifierTimer = player2Controller.damageModifierTimer;
            player1Controller.speedModifierTimer = player2Controller.speedModifierTimer;

            player2.SetActive(false);
            player1.SetActive(true);

            player1Controller.switchTimer = 0.1f;
        }

        // Must run after SetActive, since both Switch methods choose whichever body is active in
        // the hierarchy. A null controller from Start means the current scene is the boss level.
        if(environmentController != null)
        {
            environmentController.Switch();
        }
        else
        {
            environment = GameObject.FindGameObjectWithTag("Environment");
            environment.GetComponent<BossLevelController>().Switch();
        }
    }
}
