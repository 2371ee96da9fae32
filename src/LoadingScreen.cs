/*
 * Fades a loading overlay in and out around SceneChanger level changes. Hide runs on
 * OnStartChangeLevel: it raises the canvas alpha from 0 to 1 in unscaled time, then sets the
 * static isScreenHided, which SceneChanger waits for before unloading. UnHide runs on
 * OnULevelsLoaded: it turns cameraM off and fades the overlay from 1 to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class LoadingScreen : MonoBehaviour
{
    public bool screenIsBlack = true;
    public float speedHide = 1f;
    public GameObject loadingGroup;
    public CanvasGroup loadingCanvasGroup;
    public Camera cameraM;
    public static bool isScreenHided = false;

    void Start()
    {
        SceneChanger.OnStartChangeLevel.AddListener(Hide);
        SceneChanger.OnULevelsLoaded.AddListener(UnHide);
    }

    void Update()
    {

    }

    void ActivateCamera()
    {
        cameraM.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (isScreenHided)
            return;

        StartCoroutine(IHide());
    }

    /// <summary>
    /// If the fade-in has not finished, alpha and the group are reset first. IUnhide then still
    /// shows the overlay at full alpha and fades it out.
    /// </summary>
    public void UnHide()
    {
        if (!isScreenHided)
        {
            loadingCanvasGroup.alpha = 0;
            loadingGroup.SetActive(false);
        }

        StartCoroutine(IUnhide());
    }

    IEnumerator IHide()
    {
        loadingGroup.SetActive(true);

        loadingCanvasGroup.alpha = 0;
        // With speedHide 1 the fade takes about one second. Unscaled time keeps it running when
        // timeScale is 0.
        while (loadingCanvasGroup.alpha < 1)
        {
            loadingCanvasGroup.alpha += speedHide * Time.unscaledDeltaTime;
            yield return null;
        }
        isScreenHided = true;
    }

    IEnumerator IUnhide()
    {
        cameraM.gameObject.SetActive(false);
        loadingGroup.SetActive(true);

        loadingCanvasGroup.alpha = 1;
        // Cleared before the fade-out starts, so a new Hide can begin while the overlay is still
        // fading out.
        isScreenHided = false;
        while (loadingCanvasGroup.alpha > 0)
        {
            loadingCanvasGroup.alpha -= speedHide * Time.unscaledDeltaTime;
            yield return null;
        }
        loadingGroup.SetActive(false);
    }

    IEnumerator ICameraAndSoundLoading()
    {
        while (SceneChanger.isLoading)
        {
            if(Camera.allCamerasCount > 1)
            {
                cameraM.gameObject.SetActive(false);
                break;
            }

            yield return null;
        }
    }
}
