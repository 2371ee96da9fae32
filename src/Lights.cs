/*
 * Runs a flicker loop for a target light. The light is dark and cannot be hit for off_speed
 * seconds, then appears at a random spot within the Min/Max spawn bounds and can be hit for
 * on_speed seconds, and the cycle repeats while the light is not destroyed. Bullet hits lower
 * health and raise OnGetDamage. At zero health the light raises OnLightDestroyed, plays its glass
 * sound, may drop a bullets item, and removes itself after AudioLength seconds. Subclasses
 * override Update and OnTriggerEnter2D and share the protected coroutine flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

public class Lights : MonoBehaviour
{
    public float health = 1;
    public float on_speed = 1f;
    public float off_speed = 0.5f;
    public float AudioLength = 1f;
    protected float intensity = 1f;

    public UnityEvent<Lights> OnLightDestroyed = new UnityEvent<Lights>();
    public UnityEvent OnGetDamage= new UnityEvent();


    public Light2D mylight;

    public float MaxLightSpawnX;
    public float MinLightSpawnX;
    public float MaxLightSpawnY;
    public float MinLightSpawnY;

    public AudioSource Gun_Shot_Hit_Glass_SFX;

    public Player player;

    public GameObject dropBullets;
    public bool IsCanDropItem = true;

    protected bool IsCoroutineRuning;
    protected IEnumerator flickerCycle;
   protected bool IsDestroyed;

    protected virtual void Update()
    {
        // A new cycle starts only after the previous one clears IsCoroutineRuning, so at most one
        // cycle runs from here. flickerCycle keeps the handle so a subclass can stop the cycle.
        if(!IsCoroutineRuning && !IsDestroyed)
        StartCoroutine(flickerCycle = LightOnAndoff());
    }

    protected IEnumerator LightOnAndoff()
    {
        IsCoroutineRuning = true;

        mylight.intensity = 0;
        GetComponent<Collider2D>().enabled = false;

        yield return new WaitForSeconds(off_speed);

        changePosition();
        mylight.intensity = intensity;
        GetComponent<Collider2D>().enabled = true;

        yield return new WaitForSeconds(on_speed);

        mylight.intensity = 0;
        GetComponent<Collider2D>().enabled = false;

        IsCoroutineRuning = false;
    }

    private void changePosition()
    {
        // When min and max are equal on an axis, the light returns to the same coordinate on every
        // cycle.
        Vector2 position = new Vector2(Random.Range(MinLightSpawnX, MaxLightSpawnX), Random.Range(MinLightSpawnY, MaxLightSpawnY));

        transform.position = position;
    }


    private IEnumerator DestroyLight()
    {
        OnLightDestroyed.Invoke(this);
        IsDestroyed = true;
        Gun_Shot_Hit_Glass_SFX.Play();
        mylight.intensity = 0;

        if(IsCanDropItem)
        {
            Instantiate(dropBullets, transform.position, transform.rotation);
        }

        yield return new WaitForSeconds(AudioLength);
        Destroy(gameObject);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
       if(collision.CompareTag("Bullet"))
        {
            health = health - 1;
            OnGetDamage.Invoke();

            // A light already destroyed is not destroyed again during its AudioLength wait.
            if(health <= 0 && !IsDestroyed)
            {
                StartCoroutine(DestroyLight());
            }
        }
    }
}
