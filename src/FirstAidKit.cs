/*
 * Spins a health pickup and pulses its Light2D between minIntensity and maxIntensity each frame,
 * and heals a nearby player who presses E. The two trigger callbacks track whether a collider
 * tagged Player is inside the kit's trigger, and PickUpType_01 reads that flag every frame.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class FirstAidKit : MonoBehaviour
{
    public float RotationSpeed = 10f;
    public Light2D lightComponent;
    public float fadeSpeed = 1f;
    public float minIntensity = 0.5f;
    public float maxIntensity = 3f;
    private bool isFadingIn = true;



    private bool IsInForPicking;

    void Update()
    {
        transform.Rotate(Vector3.forward * RotationSpeed * Time.deltaTime);

        // With fadeSpeed 1, one sweep from 0.5 to 3 takes 2.5 seconds.
        float targetIntensity = isFadingIn ? maxIntensity : minIntensity;
        // Steps toward the target by fadeSpeed * deltaTime. The fade reverses once it reaches the
        // target.
        float currentIntensity = Mathf.MoveTowards(lightComponent.intensity, targetIntensity, fadeSpeed * Time.deltaTime);
        lightComponent.intensity = currentIntensity;

        if (Mathf.Approximately(currentIntensity, targetIntensity))
        {
            isFadingIn = !isFadingIn;
        }

        PickUpType_01();

    }

    private void PickUpType_01()
    {
        if (IsInForPicking && Input.GetKeyDown(KeyCode.E))
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            // Healing happens only below 100. A player at 80 reaches 130 here, which Player.Update
            // then caps at 100.
            if (player.GetComponent<Player>().health < 100)
            {
                Debug.Log(gameObject.name);
                player.GetComponent<Player>().health += 50;
                Destroy(gameObject);
            }


        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            IsInForPicking = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            IsInForPicking = false;
        }
    }
}
