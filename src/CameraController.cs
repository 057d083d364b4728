/*
 * Keeps the camera at its own height and seven units behind on z, above the current player taken
 * from EnvironmentController. It stops following once its player reference is null.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject player;
    public GameObject environment;
    private EnvironmentController environmentController;


    private void Start()
    {
        environmentController = environment.GetComponent<EnvironmentController>();
    }

    private void Update()
    {
        if (player != null)
        {
            player = environmentController.player;
            
            transform.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z - 7);
        }
        
    }
}
