/*
 * Drives the player on each unpaused frame. It updates the ammo and health texts, caps health at
 * 100, faces the mouse, fires bullets toward it on left click, moves on raw axis input, toggles
 * the flashlight with F, and keeps the Shoot animation on for a while after firing. Health and
 * ammo come from PlayerPrefs in Start. TakeDamage deactivates the object at zero health, and
 * LightsYellow watches for that to restart the level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Player : MonoBehaviour
{
    public float health = 100;
    private float Back_To_IDEL_Timer;
    public float PlayerWalkSpeed = 4f;
    public float BulletForce = 50f;
    public int Ammo = 10;
    public float Before_Back_To_IDEL = 5f;
    private bool IsShooting;
    private bool IsFlashLightOn = true;

    public TMP_Text AmmoDisplay;
    public TMP_Text displayHealth;
    public Transform Shoot_Point;

    public GameObject Bullet;
    private GameObject newbullet;

    public Animator OutOfAmmo;
    public Animator fireEffect;
    public AudioSource GunShotSFX;

    public Light2D FlashLight;

    private Vector3 MousePos;
    private float distance;

    private Animator playerAnimator;

    private void Awake()
    {
        AmmoDisplay.text = Ammo.ToString();
        MousePos = Input.mousePosition;
        MousePos = Camera.main.ScreenToWorldPoint(MousePos);
    }

    private void Start()
    {
        playerAnimator = GetComponent<Animator>();

        // Saved values overwrite inspector defaults. A missing key keeps the inspector value.
        health = PlayerPrefs.GetFloat("health", health);
        Ammo = PlayerPrefs.GetInt("Ammo", Ammo);
    }



    void Update()
    {
        if (PauseMenu.gameIsPaused)
        {
            return;
        }

        AmmoDisplay.text = Ammo.ToString();
        displayHealth.text = health.ToString();

        if(health >100)
        {
            health = 100;
            // The saved value is capped as well, so it stays in step with health.
            PlayerPrefs.SetFloat("health", 100);
        }

        if(Ammo <= 0 )
        {
            OutOfAmmo.SetBool("OutOfAmmo", true);
        }
        else
        {
            OutOfAmmo.SetBool("OutOfAmmo", false);
        }


        PlayerRotation();
        PlayerShoot();
        PlayerMove();
        FlashLightToggle();
        PlayerIsAlert();
    }

    private void PlayerRotation()
    {
        MousePos = Input.mousePosition;
        MousePos = Camera.main.ScreenToWorldPoint(MousePos);
        Vector2 Motion_On_Screen = new Vector2(MousePos.x - transform.position.x, MousePos.y - transform.position.y);
        // Setting transform.up to the cursor offset turns the sprite's up side toward the mouse.
        transform.up = Motion_On_Screen;
    }

    private void PlayerShoot()
    {
        if (Input.GetMouseButtonDown(0))
        {
            IsShooting = true;
            // Any click, even with no ammo, restarts the Shoot animation's idle countdown.
            Back_To_IDEL_Timer = 0;

            if (Ammo >= 1)
            {
                if (Ammo > 0)
                {
                    CameraShake.Instance.Camerashake(5, 0.1f);
                    newbullet = Instantiate(Bullet, Shoot_Point.position, Shoot_Point.rotation);
                    Vector3 MousePos = Input.mousePosition;
                    MousePos = Camera.main.ScreenToWorldPoint(MousePos);
                    // The direction is measured from the player's center, not from Shoot_Point. It
                    // is normalized so that BulletForce alone sets the speed.
                    Vector2 Mouse_Move_On_Screen = new Vector2(MousePos.x - transform.position.x, MousePos.y - transform.position.y).normalized;

                    newbullet.GetComponent<Rigidbody2D>().velocity = Mouse_Move_On_Screen * BulletForce;
                    GunShotSFX.Play();
                    fireEffect.SetTrigger("FireEffect");
                    OutOfAmmo.SetBool("OutOfAmmo", false);
                    Ammo--;
                }
            }
        }
    }


    private void PlayerMove()
    {
        float Horizontal = Input.GetAxisRaw("Horizontal");
        float Vertical = Input.GetAxisRaw("Vertical");

        // The raw axes are not normalized, so diagonal speed is about 1.41 times PlayerWalkSpeed,
        // or 5.66 at the default of 4.
        transform.position += new Vector3(Horizontal, Vertical, 0) * PlayerWalkSpeed * Time.deltaTime;
        if (Horizontal > 0 || Vertical > 0 || Horizontal < 0 || Vertical < 0)
        {
            playerAnimator.SetBool("Walk", true);
        }
        else
        {
            playerAnimator.SetBool("Walk", false);
        }
    }

    private void FlashLightToggle()
    {
        if(Input.GetKeyDown(KeyCode.F))
        {
            if(!IsFlashLightOn)
            {
                // Each toggle on restores 1.44 as the intensity, whatever value the light started
                // with.
                FlashLight.intensity = 1.44f;
                IsFlashLightOn = true;
            }
            else if(IsFlashLightOn)
            {
                FlashLight.intensity = 0f;
                IsFlashLightOn = false;
            }
        }
    }

    private void PlayerIsAlert()
    {
        if (IsShooting)
        {
            Back_To_IDEL_Timer = Back_To_IDEL_Timer + Time.deltaTime;
            playerAnimator.SetBool("Shoot", true);
        }
        else if (!IsShooting)
        {
            playerAnimator.SetBool("Shoot", false);
        }

        // The timer grows only while IsShooting is set and resets on every click. So Shoot stays
        // on until Before_Back_To_IDEL seconds after the last click, which is 5 by default.
        if (Back_To_IDEL_Timer >= Before_Back_To_IDEL)
        {
            IsShooting = false;
        }
    }

    public void TakeDamage(float Damage)
    {
        health -= Damage;

        // Health may go negative. At or below zero the object is deactivated, which stops its
        // Update and is what LightsYellow.CheckPlayerDead looks for.
        if (health <= 0)
        {
            gameObject.SetActive(false);
            this.enabled = false;
        }
    }
}
