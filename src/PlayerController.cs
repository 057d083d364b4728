/*
 * Controls one player body. Input System messages store movement, mouse position, jump and shoot
 * requests. Update turns the body toward the mouse hit point and refreshes stats and power-up
 * flags, and FixedUpdate applies movement and jump forces. The code branches on which of player1
 * and player2 is active: player2 moves faster, deals half bullet damage and takes double contact
 * damage. PlayerSwitcherController copies health and modifier timers between the bodies and sets
 * switchTimer to freeze the new body briefly.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    private Rigidbody rb;
    private float movementX;
    private float movementY;
    private float movementSpeed = 25f;
    public GameObject bullet;
    public float jumpHeight = 300f;
    private bool jumpStatus;
    public Transform playerBulletSpawn;
    private AudioSource audioSource;
    public float health;
    public float playerRecoil = 2f;
    public AudioClip[] shootingSound;
    public AudioClip[] powerupSound;
    private Vector2 mousePosition;
    private Camera mainCamera;
    private Ray ray;
    private Quaternion targetRotation;
    private bool playerDamageIncrease;
    private bool playerSpeedIncrease;
    public float damageModifierTimer;
    public float speedModifierTimer;
    private float maxSpeed = 9;
    private float hitTimer;
    private float healingTimer;
    private bool touchingFloor;
    /// <summary>
    /// A window, reset to 0.1 s by OnJumping, during which a jump request is honoured.
    /// </summary>
    private float jumpTimer = 0.1f;
    public GameObject player1;
    public GameObject player2;
    private float playerDamage;
    public float switchTimer;
    private GameObject variables;
    private float increasedMaxSpeed;
    private float currentMaxSpeed;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        mainCamera = Camera.main;

        variables = GameObject.FindGameObjectWithTag("Variables");

        // Every instance writes into player1's health, so player2's value arrives only when the
        // switcher copies it over.
        player1.GetComponent<PlayerController>().health = variables.GetComponent<Variables>().health;
    }

    private void Update()
    {
        damageModifierTimer -= Time.deltaTime;
        speedModifierTimer -= Time.deltaTime;
        hitTimer -= Time.deltaTime;
        healingTimer -= Time.deltaTime;
        jumpTimer -= Time.deltaTime;
        switchTimer -= Time.deltaTime;

        // Death
        if (health <= 0)
        {
            // Once this body is destroyed, the level controllers see their player reference as
            // null and show the death screen.
            Destroy(gameObject);
        }

        // Rotation
        ray = mainCamera.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit))
        {
            Vector3 mouseDirection = hit.point - transform.position;
            mouseDirection.y = 0;
            targetRotation = Quaternion.LookRotation(mouseDirection);
            // Quaternion.Lerp clamps its factor at 1, so at frame times of 10 ms or more the turn
            // is immediate.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 100 * Time.deltaTime);
        }

        // Player stat change
        if (player1.activeInHierarchy == true)
        {
            movementSpeed = 25f;
            increasedMaxSpeed = 18f;
            maxSpeed = 9f;
        }
        else if (player2.activeInHierarchy == true)
        {
            movementSpeed = 50f;
            increasedMaxSpeed = 36f;
            maxSpeed = 18f;
        }

        DamageModifier();
        SpeedModifier();
    }

    private void FixedUpdate()
    {
        if(switchTimer <= 0)
        {
            // Movement
            if (rb.velocity.magnitude <= currentMaxSpeed && playerSpeedIncrease == false)
            {
                rb.AddForce(new Vector3(movementX, 0, movementY) * movementSpeed);
            }
            {
                if (rb.velocity.magnitude <= currentMaxSpeed && playerSpeedIncrease == true)
                {
                    rb.AddForce(new Vector3(movementX, 0, movementY) * (movementSpeed * 1.5f));
                }
            }

            //Jumping
            if (jumpStatus && touchingFloor && jumpTimer > 0)
            {
                rb.AddForce(new Vector3(0, jumpHeight, 0));
                jumpStatus = false;
                touchingFloor = false;
            }
        }
        else
        {
            rb.velocity = new Vector3(0, 0, 0);
            movementX = 0;
            movementY = 0;
        }  
    }

    /// <summary>
    /// Sets the flag OnShooting reads: true while damageModifierTimer, which a damage pickup sets
    /// to 5, is positive.
    /// </summary>
    private void DamageModifier()
    {
        if (damageModifierTimer <= 0)
        {
            playerDamageIncrease = false;
        }
        else
        {
            playerDamageIncrease = true;
        }
    }
    /// <summary>
    /// Also chooses the speed cap that FixedUpdate uses, so it must run after the per-body stats
    /// are set.
    /// </summary>
    private void SpeedModifier()
    {
        if (speedModifierTimer <= 0)
        {
            playerSpeedIncrease = false;
            currentMaxSpeed = maxSpeed;
        }
        else
        {
            playerSpeedIncrease = true;
            currentMaxSpeed = increasedMaxSpeed;
        }
    }

    // Input behaviours
    public void OnMovement(InputValue movementValue)
    {
        movementX = movementValue.Get<Vector2>().x;
        movementY = movementValue.Get<Vector2>().y;
    }

    public void OnJumping()
    {
        jumpStatus = true;
        jumpTimer = 0.1f;
    }

    public void OnShooting()
    {
        GameObject tempBullet;
        tempBullet = Instantiate(bullet, playerBulletSpawn.transform.position, Quaternion.identity);

        // Applies an impulse of 20 along the body's current facing, which Update keeps turned
        // toward the mouse.
        tempBullet.GetComponent<Rigidbody>().AddForce(transform.forward * 20f, ForceMode.Impulse);
        if(player2.activeInHierarchy == true)
        {
            tempBullet.transform.localScale = tempBullet.transform.localScale / 2;
        }

        audioSource.PlayOneShot(shootingSound[UnityEngine.Random.Range(0, shootingSound.Length)]);

        // Different bullet damage settings
        if (player1.activeInHierarchy == true)
        {
            playerDamage = 25f;
        }
        else if (player2.activeInHierarchy == true)
        {
            playerDamage = 12.5f;
        }

        // Damage is 25 for player1 and 12.5 for player2, times 1.5 under the damage boost, giving
        // 37.5 or 18.75.
        if (playerDamageIncrease == false)
        {
            tempBullet.GetComponent<BulletController>().bulletDamage = playerDamage;
        }
        else
        {
            tempBullet.GetComponent<BulletController>().bulletDamage = playerDamage * 1.5f;
        }
    }

    // Mouse position
    public void OnMouse(InputValue mousePos)
    {
        mousePosition = mousePos.Get<Vector2>();
    }

    // Damage taken and pickups
    public void OnCollisionEnter(Collision collision)
    {
        if(collision.transform.tag == "Enemy" && hitTimer <= 0)
        {
            // Gives 0.4 s of immunity, shared by the enemy and boss contact checks; bullets ignore
            // it.
            hitTimer = 0.4f;
            rb.velocity = collision.contacts[0].normal * playerRecoil;

            if(player1.activeInHierarchy == true)
            {
                health = health - 25;
            }
            else if(player2.activeInHierarchy == true)
            {
                health = health - 50;
            }
        }

        if(collision.transform.tag == "Bullet")
        {
            health = health - 25;
        }

        if(collision.transform.tag == "Damage pickup")
        {
            // Indexes 0, 1 and 2 of powerupSound map to speed, damage and health, so the array
            // needs at least three clips.
            audioSource.PlayOneShot(powerupSound[1]);
            damageModifierTimer = 5;
            Destroy(collision.gameObject);
        }
        if(collision.transform.tag == "Speed pickup")
        {
            audioSource.PlayOneShot(powerupSound[0]);
            speedModifierTimer = 5;
            Destroy(collision.gameObject);
        }

        if(collision.transform.tag == "Health pack" && healingTimer <= 0)
        {
            audioSource.PlayOneShot(powerupSound[2]);
            // Destroy is deferred, so this short timer blocks a second heal from the same pack
            // before it disappears.
            healingTimer = 0.1f;
            Destroy(collision.gameObject);
            health = health + 25;
        }

        if (touchingFloor == false && collision.transform.tag == "Floor")
        {
            touchingFloor = true;
        }

        if(collision.transform.tag == "Boss" && hitTimer <= 0)
        {
            hitTimer = 0.4f;
            rb.velocity = collision.contacts[0].normal * playerRecoil;

            if (player1.activeInHierarchy == true)
            {
                // Uses the boss's current damage, 25 normally or 50 when berserk; player2 takes
                // double, up to 100.
                health = health - collision.gameObject.GetComponent<BossController>().damage;
            }
            else if (player2.activeInHierarchy == true)
            {
                health = health - collision.gameObject.GetComponent<BossController>().damage * 2;
            }
        }
    }
}
