/*
 * Each physics step, copies orthographic mode and size, sensor size and clip planes from
 * copyCamera onto the camera on this object. If copyCamera is empty, Start fills it with an active
 * camera found in the loaded scenes.
 */
using UnityEngine;

public class CopyCameraProperties : MonoBehaviour
{
    public Camera copyCamera;
    private Camera pasteCamera;
    // Start is called before the first frame update
    void Start()
    {
        if(copyCamera == null)
        {
            copyCamera = Object.FindObjectOfType<Camera>();
        }

        pasteCamera = GetComponent<Camera>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        pasteParams();
    }

    void pasteParams()
    {
        pasteCamera.orthographic = copyCamera.orthographic;
        pasteCamera.orthographicSize = copyCamera.orthographicSize;
        pasteCamera.sensorSize = copyCamera.sensorSize;
        pasteCamera.farClipPlane = copyCamera.farClipPlane;
        pasteCamera.nearClipPlane = copyCamera.nearClipPlane;


    }
}
