/*
 * Destroys the bullet on its first collision. Destroy is deferred, so the struck object's handler
 * can still read bulletDamage and hasHit.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public float bulletDamage = 25f;
    public bool hasHit;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        Destroy(gameObject);
    }
}
