/*
 * Deactivates its own game object in its first Start.
 */
using UnityEngine;


public class OffCameraAfterStart : MonoBehaviour
{
    void Start()
    {
        this.gameObject.SetActive(false);
    }
}
