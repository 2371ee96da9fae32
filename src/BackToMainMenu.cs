/*
 * On start, asks SceneChanger, found through Get(this), to load the main menu.
 */
using UnityEngine;

public class BackToMainMenu : MonoBehaviour
{
    void Start()
    {
        SceneChanger.Get(this).LoadMainMenu();
    }
}
