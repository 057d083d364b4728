/*
 * Controls one enemy. While free to move, it chases the current player from EnvironmentController
 * with a NavMeshAgent and turns toward it, and ranged enemies also fire at a randomized interval.
 * Touching the player knocks it back and suspends pathing until its rigidbody comes to rest.
 * Player bullets reduce its health; on death it may drop power-ups, may split into two smaller
 * copies, and notifies the environment so a death sound plays.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    private NavMeshAgent enemyAgent;
    public GameObject player;
    private Rigidbody rb;
    private float health = 100;
    /// <summary>
    /// Only "ranged" and "splitting" change behaviour; any other value gives a plain chasing enemy.
    /// </summary>
    public string enemyType = "melee";
    private bool movingStatus = true;
    public float enemyRecoil = 1f;
    public GameObject bullet;
    /// <summary>
    /// Counts down every frame, so the first ranged shot comes one second after spawning.
    /// </summary>
    private float bulletTimer = 1f;
    public Transform enemyBulletSpawn;
    private float healthLoss;
    public GameObject speedPowerup;
    public GameObject damagePowerup;
    private float speedPowerUpSpawnChance;
    private float damagePowerUpSpawnChance;
    private float startHealth = 100;
    public GameObject splittingEnemy;
    public float splitCounter;
    private Animator animator;
    private Quaternion targetRotation;
    public EnvironmentController environmentContoller;
    private AudioSource audioSource;
    public AudioClip[] shootingSound;
    private float randomShootTime;

    private void Start()
    {
        enemyAgent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        environmentContoller = GameObject.FindGameObjectWithTag("Environment").GetComponent<EnvironmentController>();
        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        bulletTimer -= Time.deltaTime;

        player = environmentContoller.player;

        // Navmesh and rotation
        if (player != null && movingStatus == true)
        {
            enemyAgent.SetDestination(player.transform.position);

            targetRotation = Quaternion.LookRotation(-(player.transform.position - transform.position));
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 10f * Time.deltaTime);
        }

        // Check if enemy can move again
        if (rb.velocity == new Vector3(0, 0, 0))
        {
            movingStatus = true;
            enemyAgent.enabled = true;
        }

        // Death
        if (health <= 0)
        {
            environmentContoller.OnEnemyDeath();

            // Spawn chance for speed power up pick up
            speedPowerUpSpawnChance = Random.Range(0,10);
            // Integer Random.Range draws 0 to 9 and only 0 passes, giving a one-in-ten chance. The
            // roll is made separately for each power-up, so both can drop.
            if(speedPowerUpSpawnChance < 1)
            {
                Instantiate(speedPowerup, new Vector3(transform.position.x, transform.position.y + 0.57f, transform.position.z), Quaternion.Euler(90f, 0f, 90f));
            }

            // Spawn chance for damage power up pick up
            damagePowerUpSpawnChance = Random.Range(0, 10);
            if(damagePowerUpSpawnChance < 1)
            {
                Instantiate(damagePowerup, new Vector3(transform.position.x, transform.position.y + 0.57f, transform.position.z), Quaternion.Euler(90f, 0f, 90f));
            }

            // Cloning of splitting enemies when they die
            if (enemyType == "splitting" && splitCounter < 1)
            {
                // Runs for i = -1 and i = 1, giving two clones offset diagonally by one unit on
                // either side.
                for (int i = -1; i < 2; i = i + 2)
                {
                    GameObject clone = Instantiate(splittingEnemy, new Vector3(transform.position.x + i, transform.position.y, transform.position.z + i), Quaternion.identity);

                    // Increase difficulty
                    clone.GetComponent<EnemyController>().startHealth = startHealth / 2;
                    clone.GetComponent<EnemyController>().health = clone.GetComponent<EnemyController>().startHealth;
                    clone.GetComponent<EnemyController>().splitCounter = clone.GetComponent<EnemyController>().splitCounter + 1;
                    clone.transform.localScale = clone.transform.localScale / 2;
                }
            }
            Destroy(gameObject);
        }

        // Ranged enemy type shoot
        if(player != null)
        {
            if (enemyType == "ranged" && bulletTimer <= 0)
            {
                Shooting();
                randomShootTime = Random.Range(-10, 11);
                // A draw from -10 to 10 gives an interval from 1.0 to 3.0 seconds; for example, 4
                // gives 2.4.
                bulletTimer = 2f + (randomShootTime / 10f);
            }
        }
    }

    private void Shooting()
    {
        GameObject tempBullet;
        tempBullet = Instantiate(bullet, enemyBulletSpawn.transform.position, Quaternion.identity);

        Vector3 bulletForward;
        // Normalized so the 5-unit impulse is the same at any distance.
        bulletForward = Vector3.Normalize(player.transform.position - enemyBulletSpawn.transform.position);

        tempBullet.GetComponent<Rigidbody>().AddForce(bulletForward * 5f, ForceMode.Impulse);

        // Shooting animation and sound
        animator.SetTrigger("Shoot");
        // Picks a random clip, so shootingSound must not be empty.
        audioSource.PlayOneShot(shootingSound[Random.Range(0, shootingSound.Length)]);
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Knockback and freeze movement for player
        if (collision.transform.tag == "Player")
        {
            movingStatus = false;
            enemyAgent.enabled = false;
            // Pushes the enemy along the first contact normal, scaled by enemyRecoil. The agent
            // stays disabled until Update sees zero velocity.
            rb.velocity = collision.contacts[0].normal * enemyRecoil;
        }

        // Decrease health from player bullet
        if (collision.transform.tag == "Bullet" && collision.gameObject.GetComponent<BulletController>().hasHit == false)
        {
            healthLoss = collision.gameObject.GetComponent<BulletController>().bulletDamage;
            collision.gameObject.GetComponent<BulletController>().hasHit = true;
            health -= healthLoss;
            if (gameObject != null)
            {
                rb.AddForce(new Vector3(0, 0, 0));
            }
        }
    }
}
