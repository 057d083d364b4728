/*
 * Runs the boss. Each frame it takes the current player from BossLevelController, paths toward it,
 * eases its rotation toward a look rotation built from the player offset, and picks attack
 * animations from distance and health. Bullets lower its health, and at zero or below it calls
 * OnBossDeath and destroys itself. PlayerController reads damage when the boss touches the player.
 */
using UnityEngine;
using UnityEngine.AI;

public class BossController : MonoBehaviour
{
    private GameObject player;
    public GameObject environment;
    private BossLevelController bossLevelController;
    private NavMeshAgent bossAgent;
    private Quaternion targetRotation;
    public float health = 1000;
    public float damage = 25;
    private Animator animator;
    private float attackAnimationCounter;
    
    private void Start()
    {
        bossLevelController = environment.GetComponent<BossLevelController>();
        bossAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        // Re-read every frame because a body switch changes this reference; a destroyed player
        // reads as null and the chase stops.
        player = bossLevelController.player;

        if (player != null)
        {
            bossAgent.SetDestination(player.transform.position);

            // Rotation
            targetRotation = Quaternion.LookRotation(-(player.transform.position - transform.position));
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 2f * Time.deltaTime);
        }

        // Death
        if(health <= 0)
        {
            // Called before Destroy, which only takes effect at the end of the frame, so the rest
            // of Update still runs this frame.
            bossLevelController.OnBossDeath();
            Destroy(gameObject);
        }

        if(player != null)
        {
            // Attack animations
            if(Vector3.Distance(transform.position, player.transform.position) < 6 && health<= 400)
            {
                animator.SetTrigger("Bezerk");
                damage = 50;
            }
            else if(Vector3.Distance(transform.position, player.transform.position) < 5)
            {
                damage = 25;
                // Integer Random.Range excludes the maximum, so this returns 0 or 1 with equal
                // odds; the other trigger is reset so only one attack is queued.
                attackAnimationCounter = Random.Range(0, 2);
                
                if(attackAnimationCounter == 0)
                {
                    animator.SetTrigger("Regular attack 1");
                    animator.ResetTrigger("Regular attack 2");
                }
                if(attackAnimationCounter == 1)
                {
                    animator.SetTrigger("Regular attack 2");
                    animator.ResetTrigger("Regular attack 1");
                }
            }
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Health loss
        if(collision.transform.tag == "Bullet")
        {
            health = health - collision.gameObject.GetComponent<BulletController>().bulletDamage;
        }
    }
}
