using UnityEngine;
using Cinemachine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

/// <summary>
/// A spinning, pulsing ammo pickup worth 12, collected with E while the player overlaps it.
/// </summary>
public class BulletDropRed : MonoBehaviour
{
    public Light2D lightComponent; // Ссылка на компонент Light2D
    public float RotationSpeed = 50f; // Скорость вращения (градусы в секунду)
    public float fadeSpeed = 1f; // Скорость изменения интенсивности (постоянно)
    public float minIntensity = 0.5f; // Минимальная интенсивность света
    public float maxIntensity = 3f; // Максимальная интенсивность света
    private bool isFadingIn = true; // Флаг для отслеживания направления изменения интенсивности
    private bool IsInForPicking;
    void Update()
    {
        // Вращение патронов
        transform.Rotate(Vector3.forward, RotationSpeed * Time.deltaTime);

        // Изменение интенсивности Light2D
        float targetIntensity = isFadingIn ? maxIntensity : minIntensity;
        // Steps toward the target by fadeSpeed per second and stops on it.
        float currentIntensity = Mathf.MoveTowards(lightComponent.intensity, targetIntensity, fadeSpeed * Time.deltaTime);
        lightComponent.intensity = currentIntensity;
        // The direction flips once the value reaches the target.
        if (Mathf.Approximately(currentIntensity, targetIntensity))
        {
            isFadingIn = !isFadingIn;
        }

        PickUpType_02();
    }
    void PickUpType_02()
    {
        // Pickup needs the player inside the trigger, and leaving it clears the flag.
        if (IsInForPicking == true)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                Debug.Log(gameObject.name);
                // Adds 12 to the first object tagged Player.
                GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().Ammo += 12;
                Destroy(gameObject);
            }
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            IsInForPicking = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            IsInForPicking = false;
        }
    }
}
