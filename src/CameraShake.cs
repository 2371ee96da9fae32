/*
 * Shakes a Cinemachine virtual camera by setting its Perlin noise amplitude. Camerashake sets the
 * amplitude and a duration. Update counts that duration down in scaled time and sets the amplitude
 * to zero when it runs out. Instance holds whichever object ran Awake last.
 */
using UnityEngine;
using Cinemachine;
using static UnityEngine.EventSystems.EventTrigger;

public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance { get; private set; }
    private CinemachineVirtualCamera cam;
    private float ShakeTimer;
    private void Awake()
    {
        Instance = this;
        cam = GetComponent<CinemachineVirtualCamera>();
    }
    public void Camerashake(float intensity, float time)
    {
        cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = intensity;
        ShakeTimer = time;
    }
    private void Update()
    {
        if (ShakeTimer > 0)
        {
            ShakeTimer -= Time.deltaTime;
            if (ShakeTimer <= 0)
            {
                cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0;
            }
        }
    }

}
