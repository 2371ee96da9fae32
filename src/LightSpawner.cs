/*
 * Spawns copies of a Lights template at positionSpawn, either on a repeating timer when loop is
 * set or on demand through Spawn, and reports each new light through OnLightSpawned. Start must
 * run first, because it replaces the lightToSpawn reference with an inactive child clone, and
 * later spawns copy that clone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LightSpawner : MonoBehaviour
{
    public Vector2 positionSpawn = new Vector2(3000, 3000);

    public UnityEvent<Lights> OnLightSpawned = new UnityEvent<Lights>();

    public Lights lightToSpawn;

    public float spawnDelay = 3;
    public float currentTimer = 3;
    public bool loop;


    private void Start()
    {
        // Cloning into an inactive child keeps the template out of play. Copies made from it start
        // inactive and are activated only after they have been placed.
        lightToSpawn = Instantiate(lightToSpawn, transform);

        lightToSpawn.gameObject.name = "forCopy";

        lightToSpawn.gameObject.SetActive(false);
    }

    private void Update()
    {
        if(loop)
        {
            // With loop on, Timer spawns once every spawnDelay seconds.
            Timer();
        }
    }

    private void Timer()
    {
        if (currentTimer <= 0)
        {
            currentTimer = spawnDelay;
            Spawn();
        }
        currentTimer -= Time.deltaTime;
    }

    public void Spawn(float delay = 0)
    {
        StartCoroutine(ISpawn(delay));
    }

    private IEnumerator ISpawn(float delay)
    {
        yield return new WaitForSeconds(delay);

        Lights light = Instantiate(lightToSpawn, transform);

        light.transform.position = positionSpawn;

        light.gameObject.name = "spawnedLight";

        light.gameObject.SetActive(true);

        OnLightSpawned.Invoke(light);
    }
}
