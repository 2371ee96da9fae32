/*
 * While SceneChanger.isLoading is true, this script checks every frame and shows the loading
 * camera only when no other camera is enabled. isCoroutineRunning stops a second check loop from
 * starting.
 */
using System.Collections;
using UnityEngine;

public class CameraForLoading : MonoBehaviour
{
    public Camera cameraLoading;
    int myCameras = 0;
    bool isCoroutineRunning = false;
    void Start()
    {
        SceneChanger.OnStartChangeLevel.AddListener(CheckInactiveCameras);
        StartCoroutine(ICheckInactiveCameras());
    }

    void CheckInactiveCameras()
    {
        if (isCoroutineRunning)
            return;

        StartCoroutine(ICheckInactiveCameras());
    }

    IEnumerator ICheckInactiveCameras()
    {
        isCoroutineRunning = true;
        while (SceneChanger.isLoading)
        {
            Debug.Log("camera count" + Camera.allCamerasCount);
            // myCameras counts the loading camera itself. With it on and no other camera, 1 < 2
            // keeps it on. When a level camera appears the count becomes 2, which is not below 2,
            // so the loading camera turns off.
            if (Camera.allCamerasCount < 1 + myCameras)
            {
                cameraLoading.gameObject.SetActive(true);
                myCameras = 1;
            }
            else
            {
                cameraLoading.gameObject.SetActive(false);
                myCameras = 0;
            }

            yield return null;
        }

        isCoroutineRunning = false;
    }
}
