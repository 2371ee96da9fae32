/*
 * On start, resets the saved health to 100 and ammo to 10, then loads the bunker level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToLevelBunker : MonoBehaviour
{
    void Start()
    {
        PlayerPrefs.SetFloat("health", 100f);
        PlayerPrefs.SetInt("Ammo", 10);
        SceneChanger.lLevelBuncker.Load();
    }
}
