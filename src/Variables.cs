/*
 * Holds the player health, carried between scenes by DontDestroyOnLoad.
 */
using UnityEngine;

public class Variables : MonoBehaviour
{
    public float health = 100;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
