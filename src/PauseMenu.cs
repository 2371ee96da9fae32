/*
 * Shows a pause overlay when Escape is pressed during the Game section, freezing time with
 * Time.timeScale 0 and setting it back to 1 on resume. A static flag and two static events let
 * other code check or react to pausing. Start chooses the first state from that flag. A listener
 * closes the menu after every level load, and OnDestroy removes that listener.
 */
using UnityEngine;
using UnityEngine.Events;

public class PauseMenu : MonoBehaviour
{

    public static UnityEvent OnGamePaused = new UnityEvent();
    public static UnityEvent OnGameUnpaused = new UnityEvent();

    /// <summary>
    /// Static, so the value outlives this component, and Start uses it to show or hide the menu.
    /// </summary>
    public static bool gameIsPaused = false;



    public Canvas canvasPauseMenu;

    public GameObject optionsGroup, mainGroup;

    public SceneChanger sceneChanger;

    bool clicked = false;

    void Start()
    {
        if (sceneChanger == null)
        {
            sceneChanger = SceneChanger.Get(this);

        }
        
        if (!gameIsPaused)
        {
            DisablePauseMenu();
        }
        else
        {
            EnablePauseMenu();
        }

        SceneChanger.OnULevelsLoaded.AddListener(DisablePauseMenu);
    }

    void OnDestroy()
    {
        // A menu unloaded with its level stops listening, so later loads never reach it.
        SceneChanger.OnULevelsLoaded.RemoveListener(DisablePauseMenu);
    }

    void Update()
    {
        if (SceneChanger.currentLevelSection == TypeLevelSection.Game)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (gameIsPaused)
                {
                    DisablePauseMenu();
                }
                else
                {
                    EnablePauseMenu();
                }
            }
        }
            
    }

    public void EnablePauseMenu()
    {
        // Listeners run before the flag is set, so they still read gameIsPaused as false.
        OnGamePaused?.Invoke();
        canvasPauseMenu.gameObject.SetActive(true);
        Time.timeScale = 0f;
        gameIsPaused = true;
    }

    public void DisablePauseMenu()
    {
        OnGameUnpaused?.Invoke();
        // The next pause then opens on the main group instead of the options page.
        CloseOptions();
        canvasPauseMenu.gameObject.SetActive(false);
        Time.timeScale = 1f;
        gameIsPaused = false;
    }
    
    public void OpenOptions()
    {
        mainGroup.SetActive(false);
        optionsGroup.SetActive(true);
    }

    public void CloseOptions()
    {
        mainGroup.SetActive(true);
        optionsGroup.SetActive(false);
    }
    

    public void GoToMainMenu()
    {
        // Time.timeScale carries over between scenes, so without this the main menu would load
        // frozen at 0.
        Time.timeScale = 1f;
        SceneChanger.Get(null).LoadMainMenu();
    }

}
