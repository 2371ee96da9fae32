/*
 * Extends Lights into a light that hunts the player. An instance whose random draw from 0 to 9 is
 * 0 or 1 scans for the player every frame from the start. The others flicker like a plain Lights
 * until their first bullet hit, which makes them follow after 1.5 seconds instead of dealing
 * damage. While following, the light chases the player with rising speed and a sideways sway.
 * Inside radiusAggression it charges an attack whose light radius and sound grow together before
 * damage is dealt. When the player object is deactivated, it resets saved health and ammo and
 * reloads CurrentLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightsYellow : Lights
{
    public string CurrentLevel;

    public float lightMoveSpeed = 4f;
    public bool isFollowing = false;
    [HideInInspector] public Player playerFounded;
    private Vector3 directionMove = Vector3.zero;
    public UnityEngine.Rendering.Universal.Light2D lightAttack;
    public float currentTimeAttack;
    public float timeDelay;
    public bool isAttaking = false;
    public float speedAttack = 2f;
    public float radiusAttack = 3f;
    public float timeDelayBetweenAttack = 1f;

    public AudioSource audioAttack;
    private float timeAudio;

    //Acceleration
    public float accelerationSpeed = 0.2f;
    public float currentSpeed;

    private float magnitude = 1.1f;

    //Damage
    public float damage = 30;

    public float radiusFindPlayer = 5f;
    public float radiusAggression = 3.5f;

    private float swayTime = 0;
    private float playOnce = 0;

    private int randomNumber;
    private bool isLevelRestarting;

    private void Start()
    {
        OnGetDamage.AddListener(GettingDamage);
       

        if(player == null)
        {
            player = GameObject.FindObjectOfType<Player>();
        }

        randomNumber = Random.Range(0, 10);
        Debug.Log(randomNumber);
    }

    protected override void Update()
    {

        if (PauseMenu.gameIsPaused)
        {
            audioAttack.Stop();
            return;
        }

        if (randomNumber <= 1 || isFollowing)
        {
            RadiusCheck();
            CheckPlayerDead();
        }
        
        if (!isFollowing)
        {
            base.Update();
        }

        if (isFollowing && !IsDestroyed)
        {
            LightMove();
        }

        LightAttackAnimation();
    }

    public void CheckPlayerDead()
    {
        if (!player.gameObject.activeSelf && !isLevelRestarting)
        {
            isFollowing = false;
            // Started once, although a light that always scans checks this every frame.
            isLevelRestarting = true;
            StartCoroutine(RestLevel());
        }
    }

    private IEnumerator RestLevel()
    {
        // The 3.5 second wait lets the death play out before PlayerPrefs is reset to full health
        // and 10 ammo, values that Player.Start reads in the reloaded scene.
        yield return new WaitForSeconds(3.5f);

        PlayerPrefs.SetFloat("health", 100);
        PlayerPrefs.SetInt("Ammo", 10);

        SceneChanger.Load(CurrentLevel);
    }

    public void RadiusCheck()
    {
        if (!player.gameObject.activeSelf)
        {
            return;
        }

        float distance = Vector2.Distance(transform.position, player.transform.position);
        if (distance <= radiusFindPlayer)
        {
            PlayerFinded(player);
        }
        if (distance <= radiusAggression)
        {
            AttackPlayer(player);
        }
    }

    public void PlayerFinded(Player player)
    {
        if (!isFollowing)
        {
            // Speed resets only on the first find, so acceleration built up while already
            // following is kept.
            currentSpeed = lightMoveSpeed;
        }
        isFollowing = true;
        playerFounded = player;

        // A running flicker cycle is stopped, so it cannot move or darken the light it follows.
        if (IsCoroutineRuning)
        {
            StopCoroutine(flickerCycle);
            IsCoroutineRuning = false;
        }

    }

    public void AttackPlayer(Player player)
    {
        isAttaking = true;
    }

    private void LightMove()
    {
        
        GetComponent<Collider2D>().enabled = true;
        mylight.intensity = intensity;
        currentSpeed += accelerationSpeed * Time.deltaTime;

        directionMove = playerFounded.transform.position - transform.position;

        swayTime = swayTime + (Time.deltaTime * 3f);

        // The sway is perpendicular to the player direction and scaled by distance and magnitude.
        // At distance 2 with magnitude 1.1 and a sine of 1, it adds 2.2 against the unit forward
        // step, so the weave narrows as the light closes in. swayTime grows by 3 per second, which
        // gives a full sway about every 2.1 seconds.
        Vector3 angle = Vector3.Cross(directionMove, Vector3.forward).normalized * Mathf.Sin(swayTime) * Vector3.Distance(transform.position, playerFounded.transform.position) * magnitude;
        directionMove = directionMove.normalized;

        transform.position = transform.position + (directionMove + angle) * currentSpeed * Time.deltaTime;
    }

    private void LightAttackAnimation()
    {
       
        if (IsDestroyed)
        {
            return;
        }

        // timeDelay is the cooldown between attacks. While it is not below zero, the attack light
        // stays collapsed and no charge advances.
        if (timeDelay >= 0)
        {
            timeDelay = timeDelay - Time.deltaTime;
            lightAttack.pointLightOuterRadius = 0.0f;
            return;
        }

        if (isAttaking)
        {
            if (audioAttack.time == 0)
            {
                audioAttack.Play();
            }
            // currentTimeAttack runs from 0 to 1 at speedAttack per second, so with speedAttack 2
            // a charge lasts 0.5 seconds. The sound playhead and the attack radius both follow
            // this fraction.
            currentTimeAttack += speedAttack * Time.deltaTime;

            timeAudio = Mathf.Lerp(0, audioAttack.clip.length, currentTimeAttack);
            if (timeAudio >= audioAttack.clip.length)
            {
                // When the fraction reaches the end, this keeps the playhead 0.01 seconds inside
                // the clip.
                timeAudio = audioAttack.clip.length - 0.01f;
            }
            audioAttack.time = timeAudio;
            lightAttack.pointLightOuterRadius = Mathf.Lerp(0f, radiusAttack, currentTimeAttack);

            if (currentTimeAttack >= 1.0f)
            {
                audioAttack.time = 0;
                audioAttack.Stop();
                MakeDamage();
                currentTimeAttack = 0f;
                isAttaking = false;
                timeDelay = timeDelayBetweenAttack;
            }

        }

        else
        {
            lightAttack.pointLightOuterRadius = 0.0f;
        }

    }

    private void MakeDamage()
    {
        // This relies on playerFounded. RadiusCheck sets it before AttackPlayer whenever
        // radiusAggression does not exceed radiusFindPlayer. The hit lands only if the player is
        // still within radiusAttack when the charge completes.
        if (Vector2.Distance(transform.position, playerFounded.transform.position) <= radiusAttack)
        {
            player.TakeDamage(damage);
        }
    }


    private void GettingDamage()
    {
        currentSpeed = lightMoveSpeed;
        // Each hit restarts acceleration from lightMoveSpeed and halves the sway, from 1.1 to 0.55
        // to 0.275.
        magnitude = magnitude / 2;
    }

    private IEnumerator Alert()
    {
        yield return new WaitForSeconds(1.5f);
        playerFounded = player;

        isFollowing = true;

    }


    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Bullet"))
        {
            // The first bullet only alerts the light. Damage applies from the second bullet on.
            if (playOnce == 0)
            {
                StartCoroutine(Alert());
                playOnce++;
            }
            else
            {
                base.OnTriggerEnter2D(other);
            }
        }
    }
}
